/*
 * Icon that shows which Arthur a deck slot is restricted to: SetArthur records the type and
 * retargets the sprite, and Open refuses to show the icon while the recorded type is NONE.
 */
using UnityEngine;

public class DeckSlArthurLimitIcon : UI_InOutObject
{
    [SerializeField]
    private UISprite m_ArthurSprite;             // アーサーアイコン

    private ARTHUR_TYPE m_MyArthur;         // アタシはなんのアーサー？
    public void SetArthur(ARTHUR_TYPE myArthur)
    {
        if (m_MyArthur == myArthur) { return; }         // なんのアーサーか同じなので終了
        m_MyArthur = myArthur;

        if (myArthur == ARTHUR_TYPE.NONE) { return; }       // アーサー無しなので終了

        // 設定
        m_ArthurSprite.spriteName = string.Format("{0}{1:D2}", m_ArthurSprite.spriteName.Substring(0, m_ArthurSprite.spriteName.Length - 2), (int)myArthur);
    }

    //----------------------------------------------------
    // -- 開く
    //----------------------------------------------------
    public override void Open(System.Action finish_callback = null)
    {
        if (m_MyArthur == ARTHUR_TYPE.NONE) { return; }     // なんのアーサーか０ならば終了
        base.Open(finish_callback);                         // 開く
    }
}
