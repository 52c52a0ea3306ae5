/*
 * A side button that shows the home or back sprite and, when clicked, tells the TeamSlSt scene to
 * go back. SetBtnSprite skips NONE and any repeat of the current type. Because m_type starts as
 * NONE, the first HOME call from Start always sets the sprite. SetType currently always picks
 * HOME.
 */
using UnityEngine;

public class TeamSlStBackBtn : UI_InOutObject
{
    public enum TYPE
    {
        NONE,   // 死文字
        HOME,   // ホーム
        BACK,   // 戻る
    }

    [SerializeField]
    private UISprite m_btn_sprite;
    private TYPE m_type;

#region Monobehaviour functions

    protected void Start()
    {
        SetBtnSprite(TYPE.HOME);
    }

#endregion

    public void SetType()
    {
        SetBtnSprite(TYPE.HOME);
    }

    public void SetBtnSprite(TYPE type)
    {
        if (type == TYPE.NONE)
        {
            return;
        }

        if (m_type == type)
        {
            return;
        }

        string spr_name = string.Empty;
        switch (type)
        {
            case TYPE.HOME:
                spr_name = "SideBtn_Home_00";
                break;  // HOME 終了

            case TYPE.BACK:
                spr_name = "SideBtn_Back_00";
                break;  // BACK 終了
        }

        m_btn_sprite.spriteName = spr_name;

        m_type = type;
    }


#region Callback

    private void OnClick()
    {
        TSceneBaseBehaviourSingleton<TeamSlSt>.instance.notifyBack();
    }

#endregion
} // 終了
