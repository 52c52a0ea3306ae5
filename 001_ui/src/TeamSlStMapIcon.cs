/*
 * Plays one map icon's state animation from two flags and reads its ids out of the sprite name.
 * Awake parses the ids and starts the first clip. Select and Found change a flag and replay only
 * when the value actually changes. Play ranks selected above found above unopened, and
 * SetVariation rewrites the name's trailing two digits.
 */
using UnityEngine;

/// <summary>
/// マップ画面で使用する評価情報管理クラス.
/// </summary>
public class TeamSlStMapIcon : INSMonoBehaviour
{
    /// <summary>
    /// マップで使用する、アニメーションの種類.
    /// </summary>
    public enum ANIM 
    { 
        /// <summary>
        /// These values are the numbers formatted into ANIM_NAME_FORMAT, so Selection gives
        /// "Map_Color_01".
        /// </summary>
        NotSelection = 0, //! 非選択.
        Selection    = 1, //! 選択
        NotOpen      = 2  //! 未開放.
    }

    /// <summary>
    /// マップで使用する、アニメーション名のフォーマット.
    /// </summary>
    private static string ANIM_NAME_FORMAT = "Map_Color_{0:D2}";

    [SerializeField]
    private UISprite m_icon_sprite;                         //! IDから、画像を作る為の専用スプライト.
    public int m_group_id { get; private set; }             //! IDから、画像を作る為の専用変数. リソースのグループID使用.
    public int m_icon_id { get; private set; }              //! IDから、画像を作る為の専用変数. リソースのアイコンID使用.
    public int m_selectionId { get; private set; }          //! マップ一つ一つにつけられているID.
    public int m_variation { get; private set; }            //! IDから、画像を作る為の専用変数. リソースのバリエーション使用.
    public bool m_is_select { get; private set; }           //! 選択されているか.
    public bool m_is_found { get; private set; }            //! 開放アイコンか.
    public Vector3 m_scaleVec { get { return m_icon_sprite.gameObject.transform.localScale; } } //!啓城をスケールを取得。
    

    /// <summary> awake. プライベート変数を初期化. </summary>
    protected void Awake() 
    {
        // 文字列に変換してから、パース.
        string spriteName = m_icon_sprite.spriteName.Substring(4, 7);
        // Splits the seven characters taken from index 4. Example: "abcd0102_05" gives "0102_05",
        // so group 102, icon 1, selection 2 and variation 5; group and icon read the same leading
        // digits. int.Parse throws when a part isn't numeric.
        m_group_id = int.Parse(spriteName.Substring(0, 4));
        m_icon_id = int.Parse(spriteName.Substring(0, 2));
        m_selectionId = int.Parse(spriteName.Substring(2, 2));
        m_variation = int.Parse(spriteName.Substring(5, 2));

        // 未選択状態、未開放状態、アニメーション状態の初期化.
        m_is_select = false;
        m_is_found = false;
        // Both flags are false at this point, so the first clip is the unopened one.
        Play();
    }

    /// <summary> 状態を外部から切替. </summary>
    /// <param name="isSelect"> 選択フラグ. </param>
    public void Select(bool isSelect)
    {
        // An unchanged value returns without replaying the animation.
        if (m_is_select == isSelect) return;
        m_is_select = isSelect;
        Play();
    }

    /// <summary> 状態を外部から切替. </summary>
    /// <param name="isFound"> 開放フラグ. </param>
    public void Found(bool isFound)
    {
        if (m_is_found == isFound) return;
        m_is_found = isFound;
        Play();
    }

    /// <summary> バリエーションをセット. </summary>
    /// <param name="variation"> バリエーション. </param>
    public void SetVariation(int variation)
    {
        // Values outside 0 to 99 are ignored, so the result always fits two digits.
        if (variation < 0 || 99 < variation) 
        {
            return;
        }
        string spriteName = m_icon_sprite.spriteName;
        // Replaces the last two characters, so a name ending in 03 with variation 7 ends in 07.
        m_icon_sprite.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), variation);
        m_variation = variation;
    }

    /// <summary> 状態で発生できるアニメーションを切り替える. </summary>
    public void Play()
    {
        string anim_name = string.Empty;
        // Selection wins even when the icon isn't found; a found but unselected icon uses
        // NotSelection.
        if (m_is_select) 
        {
            anim_name = string.Format(ANIM_NAME_FORMAT, (int)ANIM.Selection);
        }
        else if (m_is_found) 
        {
            anim_name = string.Format(ANIM_NAME_FORMAT, (int)ANIM.NotSelection);
        }
        else 
        {
            anim_name = string.Format(ANIM_NAME_FORMAT, (int)ANIM.NotOpen);
        }

        // 設定されているアニメーションを生成.
        gameObject.GetComponent<Animation>().Play(anim_name);         
    }
}
