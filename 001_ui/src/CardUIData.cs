/*
 * A Unity NGUI card widget that shows one card's stats, name, frame, rarity, attribute icons and
 * artwork, plus optional mode, leader and new markers. Awake binds the child display parts by
 * name, and SetParam then fills them either from the master CSV record for a card ID or from a
 * CardInfo record. The CardInfo path also drives the exp bar and labels. The CSV record looked up
 * by SetParam is kept in m_card_data, and the artwork and love label read it afterwards, so
 * SetParam must run before them. SetBaseParam runs last and hides every marker, so callers set
 * markers after SetParam returns.
 */
using UnityEngine;

public class CardUIData : INSMonoBehaviour {

    /// <summary>
    /// Chooses which overlay setModeState puts on Dmy_mode; DEFAULT hides it, and each other value
    /// shows it with its own sprite.
    /// </summary>
    public enum MODE_STATE {
        DEFAULT,    // プロテクトでもユースでもないときのデフォルトの状態
        PROTECT,    // プロテクト状態
        USAGE,      // ユーズ状態
        SELECT,     // 選択状態
    }

    /// <summary>
    /// Picks which optional overlay SetViewSetting toggles; the explicit values run from 0 to 3.
    /// </summary>
    public enum ViewSetting
    {
        MODE    = 0,    // PROTECT,USAGE
        LEADER  = 1,    // leader.
        NEW_UP  = 2,    // new setting top
        NEW_DW  = 3,    // new setting bottom
    }

    private const string mCARD_MODE10_SPRT_SELECT  = "mode10_000_0";
    private const string mCARD_MODE10_SPRT_USAGE   = "mode10_001_0";
    private const string mCARD_MODE10_SPRT_PROTECT = "mode10_002_0";

    #region UI

    public GameObject       Atk         = null;
    public GameObject       Cost        = null;
    public GameObject       HP          = null;
    public GameObject       Lv          = null;
    public UITexture        Dmy_chr     = null;             
    public UISprite         Dmy_emblem  = null;           
    public UISprite         Dmy_frame   = null;            
    public UISprite         Dmy_leader  = null;           
    public UISprite         Dmy_mode    = null;             
    public UISprite         Dmy_rarity  = null;           
    public UISprite         Dmy_type    = null;             
    public UILabel          Label_NameA = null;       
    public UILabel          Label_NameBa = null;      
    public UILabel          Label_NameBb = null;      
    public UISprite         new_dw      = null;             
    public UISprite         new_up      = null;             

    #endregion

    #region For BasePlate

    public GameObject       ExpBar = null;
    public UILabel          Label_limitover = null;
    public UILabel          Label_Lv = null;
    public UILabel          Label_Love = null;      

    #endregion

    /// <summary>
    /// Both are set by SetParam and read later by setCardImage(CardInfo) and setLabelParam;
    /// m_card_info is only replaced by the CardInfo overload.
    /// </summary>
    protected proto.CardInfo m_card_info  = null;
    protected CardCsvData    m_card_data  = null;

    private int              m_cardID     = 0;
    /// <summary>
    /// This widget owns this Material; it exists only after a cloned image load and is destroyed on
    /// replacement or in OnDestroy.
    /// </summary>
    private Material         m_mat        = null;

    /// <summary>
    /// These three are virtual so a subclass can point the mode overlay at other sprite names while
    /// setModeState stays unchanged.
    /// </summary>
    protected virtual string SpriteNameSelect
    {
        get { return mCARD_MODE10_SPRT_SELECT; }
    }

    protected virtual string SpriteNameUsage
    {
        get { return mCARD_MODE10_SPRT_USAGE; }
    }

    protected virtual string SpriteNameProtect
    {
        get { return mCARD_MODE10_SPRT_PROTECT; }
    }

    // Window表示用カードID
    public int CardID
    {
        get { return m_cardID; }
        set { m_cardID = value; }
    }

    protected virtual void Awake()
    {
        // When the object is inactive in the hierarchy, nothing is bound, and every field keeps
        // whatever the Inspector gave it.
        if (!gameObject.activeInHierarchy)
        {
            Dbg.Log("This gameObject is Not Activate !!");
            return;
        }

        // Atk.
        Transform t_Atk = transform.Find("Anm_NumAtk");
        if (t_Atk)
        {
            Atk = t_Atk.gameObject;
        }

        // Cost.
        Transform t_Cost = transform.Find("Anm_NumCost");
        if (t_Cost)
        {
            Cost = t_Cost.gameObject;
        }

        // Hp.
        Transform t_Hp = transform.Find("Anm_NumHp");
        if (t_Hp)
        {
            HP = t_Hp.gameObject;
        }

        // Lv.
        Transform t_Lv = transform.Find("Anm_NumLv");
        if (t_Lv)
        {
            Lv = t_Lv.gameObject;
        }

        // Dmy_chr.
        Transform t_Dmy_chr = transform.Find("Dmy_chr");
        if (t_Dmy_chr)
        {
            Dmy_chr = t_Dmy_chr.GetComponent<UITexture>();
        }

        // Dmy_emblem.
        Transform t_Dmy_emblem = transform.Find("Dmy_emblem");
        if (t_Dmy_emblem)
        {
            Dmy_emblem = t_Dmy_emblem.GetComponent<UISprite>();
        }

        // Dmy_frame.
        Transform t_Dmy_frame = transform.Find("Dmy_frame");
        if (t_Dmy_frame)
        {
            Dmy_frame = t_Dmy_frame.GetComponent<UISprite>();
        }

        // Dmy_leader.
        Transform t_Dmy_leader = transform.Find("Dmy_leader");
        if (t_Dmy_leader)
        {
            Dmy_leader = t_Dmy_leader.GetComponent<UISprite>();
        }

        // Dmy_mode.
        Transform t_Dmy_mode = transform.Find("Dmy_mode");
        if (t_Dmy_mode)
        {
            Dmy_mode = t_Dmy_mode.GetComponent<UISprite>();
        }

        // Dmy_rarity.
        Transform t_Dmy_rarity = transform.Find("Dmy_rarity");
        if (t_Dmy_rarity)
        {
            Dmy_rarity = t_Dmy_rarity.GetComponent<UISprite>();
        }

        // Dmy_type.
        Transform t_Dmy_type = transform.Find("Dmy_type");
        if (t_Dmy_type)
        {
            Dmy_type = t_Dmy_type.GetComponent<UISprite>();
        }

        // Label_NameA.
        Transform t_Label_NameA = transform.Find("Label_NameA");
        if (t_Label_NameA)
        {
            Label_NameA = t_Label_NameA.GetComponent<UILabel>();
        }

        // Label_NameBa.
        Transform t_Label_NameBa = transform.Find("Label_NameBa");
        if (t_Label_NameBa)
        {
            Label_NameBa = t_Label_NameBa.GetComponent<UILabel>();
        }

        // Label_NameBb.
        Transform t_Label_NameBb = transform.Find("Label_NameBb");
        if (t_Label_NameBb)
        {
            Label_NameBb = t_Label_NameBb.GetComponent<UILabel>();
        }

        // new_dw.
        Transform t_new_dw = transform.Find("new_dw");
        if (t_new_dw)
        {
            new_dw = t_new_dw.GetComponent<UISprite>();
        }

        // new_up.
        Transform t_new_up = transform.Find("new_up");
        if (t_new_up)
        {
            new_up = t_new_up.GetComponent<UISprite>();
        }
    }

    protected override void OnDestroy()
    {
        // Destroying the widget does not free a Material made with new Material, so the copy made
        // for cloned images is released here before the base cleanup runs.
        if (m_mat)
        {
            Destroy(m_mat);
            m_mat = null;
        }
        base.OnDestroy();
    }

    #region View Function

    public void SetViewSetting(ViewSetting setting, bool isActive)
	{
        // A missing target object is skipped, and a value outside the four cases does nothing.
        switch (setting)
        {
            case ViewSetting.MODE:
            {
                if (Dmy_mode)
                {
                    Dmy_mode.gameObject.SetActive(isActive);
                }
            }
            break;

            case ViewSetting.LEADER:
            {
                if (Dmy_leader)
                {
                    Dmy_leader.gameObject.SetActive(isActive);
                }
            }
            break;

            case ViewSetting.NEW_UP:
            {
                if (new_up)
                {
                    new_up.gameObject.SetActive(isActive);
                }
            }
            break;

            case ViewSetting.NEW_DW:
            {
                if (new_dw)
                {
                    new_dw.gameObject.SetActive(isActive);
                }
            }
            break;
        }
	}

    // 設定を行う cardIDで行う
    public virtual bool SetParam(int cardId, bool isClone = false)
    {
        // The ID is stored before the lookup, so a failed lookup leaves m_cardID at the new value
        // while every display keeps its earlier content.
        CardDataContainer t_container = TSingleton<CardDataContainer>.Instance;
        m_cardID    = cardId;
        m_card_data = t_container.getCardCsvData(m_cardID);

        if (m_card_data == null)
        {
            Dbg.LogWarning("Not Found CardID :" + m_cardID);
            return false;
        }

        // ATK HP LV etc...
        if (Atk)
        {
            // Without a CardInfo the base stats come from the CSV initial parameters and the level
            // is always shown as 1; the exp bar and plate labels are left untouched.
            int t_atk = m_card_data.param_init.atkp;
            setNumberTip(Atk,  t_atk);
        }

        if (Cost)
        {
            int t_cost = m_card_data.cost;
            setNumberTip(Cost,  t_cost);
        }

        if (HP)
        {
            int t_hp = m_card_data.param_init.hp;
            setNumberTip(HP, t_hp);
        }

        if (Lv)
        {
            setNumberTip(Lv, 1);
        }

        setCardImage(m_cardID, isClone);

        SetBaseParam(m_card_data);

        return true;
    }

    // Cardを指定します
    public virtual bool SetParam(proto.CardInfo cardInfo, bool isClone = false)
    {
        // A null record returns before any field changes, so the widget keeps its previous card.
        if (cardInfo == null)
        {
            Dbg.LogWarning("Un Expected NullCardInfo !!");
            return false;
        }

        CardDataContainer t_container = TSingleton<CardDataContainer>.Instance;
        m_card_info = cardInfo;
        m_cardID    = m_card_info.cardid;
        m_card_data = t_container.getCardCsvData(m_cardID);

        if (m_card_data == null)
        {
            Dbg.LogWarning("Not Found CardID :" + m_cardID);
            return false;
        }

        // Attack, HP and level come from the record, while cost always comes from the CSV data.
        if (Atk)
        {
            int t_atk = m_card_info.atkp;
            setNumberTip(Atk, t_atk);
        }

        if (Cost)
        {
            int t_cost = m_card_data.cost;
            setNumberTip(Cost,  t_cost);
        }

        if (HP)
        {
            int t_hp = m_card_info.hp;
            setNumberTip(HP, t_hp);
        }

        if (Lv)
        {
            int t_lv = m_card_info.lv;
            setNumberTip(Lv, t_lv);
        }

        // These three calls come after m_card_data is set, because setLabelParam reads love_max
        // from it and setCardImage uses it for the max-love check.
        setExpBar(cardInfo);
        setLabelParam(cardInfo);
        setCardImage(m_card_info, isClone);

        // This runs last because it hides the name B labels and all four markers; any marker shown
        // before this call is turned off again.
        SetBaseParam(m_card_data);

        return true;
    }

    // Cardを指定します
    public bool SetParamExp(proto.CardInfo cardInfo, bool isClone = false)
    {
        // The call goes through the virtual SetParam, so a subclass override of it also applies
        // here.
        return SetParam(cardInfo, isClone);
    }

    // 共通情報部分のSetter
    public void SetBaseParam(CardCsvData cardData)
    {
        // cardData must not be null because it is used directly; when no skill is found for the
        // normal skill ID, ATTR.NULL is passed, which gives the emblem and type icons for that
        // attribute.
        SkillCsvData t_skill = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(cardData.skill_id.normal_skillid);
        setEmblemAndType((t_skill != null) ? (int)t_skill.attr : (int)ATTR.NULL);
        setCardframe(cardData.rarity);
        setRarity(cardData.rarity, cardData.rarity_plus);

        if (Label_NameA)
        {
            Label_NameA.text = cardData.name;
        }

        if (Label_NameBa)
        {
            Label_NameBa.gameObject.SetActive(false);
        }

        if (Label_NameBb)
        {
            Label_NameBb.gameObject.SetActive(false);
        }

        SetViewSetting(ViewSetting.MODE,   false);
        SetViewSetting(ViewSetting.LEADER, false);
        SetViewSetting(ViewSetting.NEW_UP, false);
        SetViewSetting(ViewSetting.NEW_DW, false);
    }

    // numberTipUpdate
    private void setNumberTip(GameObject obj, int num)
    {
        // Only an object that carries a NumberTipSpriteLong is updated; any other object is passed
        // over silently.
        if (obj)
        {
            ui.common.NumberTipSpriteLong t_long_number_tip = obj.GetComponent<ui.common.NumberTipSpriteLong>();
            if (t_long_number_tip)
            {
                t_long_number_tip.updateNumber(num);
            }
        }
    }

    // カードイメージ設定
    public void setCardImage(int cardId, bool isClone = false)
    {
        // A bare ID never asks for the max-level, max-love artwork.
        SetCardImgeCore(id: cardId, is_maxlvmaxlove: false, is_clone: isClone);
    }

    public void setCardImage(proto.CardInfo cardInfo, bool isClone = false)
    {
        bool is_maxlvmaxlove = false;
        // The special artwork is requested only when the level and the love are both at their
        // maximum; the love check reads m_card_data, so SetParam has to set it first.
        if (CardMgr.isLvMax(cardInfo) && CardMgr.isLoveMax(cardInfo, m_card_data))
        {
            is_maxlvmaxlove = true;
        }

        SetCardImgeCore(cardInfo.cardid, is_maxlvmaxlove, is_clone: isClone);
    }

    // カードイメージの設定をおこないます -> Atlasから切り出したイメージを差し込む必要が有る
    private void SetCardImgeCore(int id, bool is_maxlvmaxlove, bool is_clone = false)
    {
        // LoadAsync.
        loadCardIcon(id, 10, is_maxlvmaxlove,
        (Texture2D tex) =>
        {
            // The callback can run after later calls have already changed the card, and a missing
            // texture leaves the current image in place.
            if (tex == null)
            {
                Dbg.LogWarning("Not Found CardID:" + id);
                return;
            }

            // Clone...
            if (is_clone)
            {
                if (Dmy_chr)
                {
                    // A new Material is created on every cloned load and stored in m_mat,
                    // and the earlier one is destroyed once it has been replaced.
                    Material t_old_mat = m_mat;
                    m_mat = new Material(Dmy_chr.material);
                    m_mat.mainTexture = tex;
                    Dmy_chr.material = m_mat;
                    if (t_old_mat)
                    {
                        Destroy(t_old_mat);
                    }
                }
            }
            else
            {
                // Without cloning, the texture is put straight onto the UITexture; after
                // clearUITexture the null Dmy_chr makes both branches skip the update.
                if (Dmy_chr && tex)
                {
                    Dmy_chr.mainTexture = tex;
                }
            }
        } );
    }

    /// <summary>
    /// This is a virtual hook, so a subclass can load the artwork another way; this widget is
    /// passed as the final argument to the texture manager.
    /// </summary>
    protected virtual void loadCardIcon(int cardId, int size, bool isMaxLvMaxLove, System.Action<Texture2D> onLoaded)
    {
        TextureMgr.loadCardIconAsync(cardId, 10, isMaxLvMaxLove, onLoaded, this);
    }

    protected virtual void setEmblemAndType(int attr)
    {
        if (Dmy_emblem)
        {
            // The int coming from SetBaseParam is cast back to ATTR here, and the emblem and type
            // icons use different size arguments.
            Dmy_emblem.spriteName = TextureMgr.getEmblemIconName((ATTR)attr, 10);
        }

        if (Dmy_type)
        {
            Dmy_type.spriteName = TextureMgr.getTypeIconName((ATTR)attr, 1);
        }
    }

    // フレームは共通UIで複数使いまわしの想定っすね
    protected virtual void setCardframe(int rarity)
    {
        if (Dmy_frame)
        {
            // The rarity int is cast to RARITY, and a missing frame sprite is skipped.
            Dmy_frame.spriteName = TextureMgr.getCardFrameIconName((RARITY)rarity, 10, false);
        }
    }

    protected virtual void setRarity(int rarity, int rarityPlus)
    {
        if (Dmy_rarity)
        {
            // Both values come from the card's CSV record and are cast to their enums.
            Dmy_rarity.spriteName = TextureMgr.getCardRarityIconName((RARITY)rarity, (RARITYPLUS)rarityPlus, 10, false);
        }
    }

    /// <summary>
    /// These setters duplicate the matching SetViewSetting cases and default to showing the marker.
    /// </summary>
    public void setLeaderFrame(bool isActive = true)
    {
        if (Dmy_leader)
        {
            Dmy_leader.gameObject.SetActive(isActive);
        }
    }

    public void setNewMarkTop(bool isActive = true)
    {
        if (new_up)
        {
            new_up.gameObject.SetActive(isActive);
        }
    }

    public void setNewMarkBottom(bool isActive = true)
    {
        if (new_dw)
        {
            new_dw.gameObject.SetActive(isActive);
        }
    }

    // モード表示状態の設定
    public void setModeState(MODE_STATE state = MODE_STATE.DEFAULT)
    {
        // A widget without a mode sprite ignores every state.
        if (!Dmy_mode)
        {
            return;
        }

        switch (state)
        {
            // DEFAULT and any value outside the enum both hide the overlay; the other three show
            // it with the sprite from the matching virtual property.
            case MODE_STATE.DEFAULT:
            {
                Dmy_mode.gameObject.SetActive(false);
            }
            break;

            case MODE_STATE.PROTECT:
            {
                Dmy_mode.gameObject.SetActive(true);
                Dmy_mode.spriteName = SpriteNameProtect;
            }
            break;

            case MODE_STATE.USAGE:
            {
                Dmy_mode.gameObject.SetActive(true);
                Dmy_mode.spriteName = SpriteNameUsage;
            }
            break;

            case MODE_STATE.SELECT:
            {
                Dmy_mode.gameObject.SetActive(true);
                Dmy_mode.spriteName = SpriteNameSelect;
            }
            break;

            default:
            {
                Dmy_mode.gameObject.SetActive(false);
            }
            break;
        }
    }

    #endregion
    #region BasePlateParam part

    protected virtual void setExpBar(proto.CardInfo cardInfo)
    {
        if (ExpBar)
        {
            Vector3 t = ExpBar.transform.localScale;
            t.x = 0.0f;

            // The bar width is (exp - now_lv_exp) / (exp + next_lv_exp - now_lv_exp); for example
            // exp 150, now_lv_exp 100 and next_lv_exp 50 give 50 / 100, a scale of 0.5.
            if ((cardInfo.exp + cardInfo.next_lv_exp - cardInfo.now_lv_exp) != 0)
            {
                t.x = (float)(cardInfo.exp - cardInfo.now_lv_exp) / (float)(cardInfo.exp + cardInfo.next_lv_exp - cardInfo.now_lv_exp);
            }
            else
            {
                // When the denominator is zero, a warning is logged and the bar stays empty
                // instead of dividing.
                Dbg.LogWarning("exp_scale ZERO DIVIDE!!");
                t.x = 0.0f;
            }

            ExpBar.transform.localScale = t;
        }

        Dbg.Log("override_ExpParam");
    }

    // 一時的にはここでLabelをセットしておいて、アニメの終盤で正しい値をセットする方針で。
    protected virtual void setLabelParam(proto.CardInfo cardInfo)
    { 
        // Label_Lvの生データは固定?.
        if (Label_Lv)
        {
            // For example, lv 5 and lv_max 40 show "5/40"; the method is virtual, so a subclass
            // can write other text.
            Label_Lv.text = string.Format("{0:d}/{1:d}", cardInfo.lv, cardInfo.lv_max);
        }

        // Label_limitoverの生データは固定?.
        if (Label_limitover)
        {
            // The limit-over label is emptied here, while clearBasePlateParam gives it a fixed
            // placeholder text.
            Label_limitover.text = string.Empty;
        }

        // Label_Loveの生データは固定?.
        if (Label_Love)
        {
            // love_max comes from the CSV record, so this depends on SetParam having set
            // m_card_data; for example, love 3 with love_max 10 shows "3/10".
            Label_Love.text = string.Format("{0:d}/{1:d}", cardInfo.love, m_card_data.love_max);
        }
    }

    // 情報を消去する. BasePlate用.
    public void clearBasePlateParam()
    {
        // This resets the base-plate parts to empty values without changing the card data, the
        // image or the markers.
        if (ExpBar)
        {
            Vector3 t_scale = ExpBar.transform.localScale;
            t_scale.x = 0.0f;
            ExpBar.transform.localScale = t_scale;
        }

        if (Label_Lv)
        {
            Label_Lv.text = "0";
        }

        if (Label_limitover)
        {
            Label_limitover.text = "あと　0回";
        }

        if (Label_Love)
        {
            Label_Love.text = "0";
        } 
    }

    public void clearUITexture()
    {
        // Only the reference is dropped; the texture object and any owned material stay as they
        // are, and later image loads skip Dmy_chr because it is now null.
        Dmy_chr = null;
    }

    #endregion
}
