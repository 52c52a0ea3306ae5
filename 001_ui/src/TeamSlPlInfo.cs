/*
 * Shows one slot of a member list: name, friend or follow mark, leader card icon, deck rank,
 * play-log turn, background and job sprites. The card icon prefab is loaded asynchronously in
 * Awake. Until it arrives, SetCard and SetCardHide only record the wanted card id and hidden flag,
 * and the load callback applies whichever state was recorded last. SetInfo fills the slot from a
 * partner or from one's own deck, and Clear empties it through SetInfo(null, -1). Click, press and
 * release are passed to the owning TeamSlPlMember window, which may be null.
 */
using UnityEngine;

/// <summary>
/// プレイヤー情報
/// </summary>
public class TeamSlPlInfo : INSMonoBehaviour
{
    [SerializeField]
    private UISprite m_bg;

    [SerializeField]
    private UILabel m_name;

    [SerializeField]
    private UISprite m_arthur;

    [SerializeField]
    private UISprite m_job;

    [SerializeField]
    private GameObject m_card_link;

    [SerializeField]
    private UISprite m_friend_mark;

    [SerializeField]
    private TeamSlPlListItemDeckRank m_deckRank;

	[SerializeField]
	private TeamSlPlListItemPlayLog m_playlog;

    private bool m_player = false;
    public bool isPlayer
    {
        get { return this.m_player; }
        set { this.m_player = value; }
    }

    public TeamSlPlMember m_admin = null;

    // 操作可能か (メンバー窓が開始時に false で初期化する)
    public bool is_interact { get; set; }

    private int m_partner_info_idx = -1;
    private ARTHUR_TYPE m_arthur_type = ARTHUR_TYPE.NULL;
    private TeamSlPl.PartnerData m_partner_info = null;
    /// <summary>
    /// Card id used when the icon finishes loading or is refreshed; SetCard overwrites it.
    /// </summary>
    private int m_cardid = 20000001;
    private ui.common.CardIcon20_00 m_card_icon;
    /// <summary>
    /// Set by SetCard and SetCardHide even before the icon exists, so the load callback knows
    /// whether to show the card.
    /// </summary>
    private bool m_card_hidden = false;

    private int m_idx = -1;

    /// <summary>
    /// 友達状態アイコンのスプライト名
    /// </summary>
    private static readonly string FRIEND_ICON_SPRITE_NAME = "FriendMark";

    /// <summary>
    /// フォロー状態アイコンのスプライト名
    /// </summary>
    private static readonly string FOLLOW_ICON_SPRITE_NAME = "FollowMark";

    /// <summary>
    /// Set only for own-deck entries, and passed to onPressItem when the slot has no partner.
    /// </summary>
    private int m_my_deck_idx = -1; //デッキ表示部で利用、普通にID取らならないデータの為

    public ARTHUR_TYPE arthur_type
    {
        get { return this.m_arthur_type; }
    }

    public TeamSlPl.PartnerData info
    {
        get { return this.m_partner_info; }
    }

    public int info_idx
    {
        get { return this.m_partner_info_idx; }
    }

    public TeamSlPlMember member_window
    {
        get
        {
            return this.m_admin;
        }
        set
        {
            this.m_admin = value;
        }
    }
    public int idx
    {
        get
        {
            return this.m_idx;
        }
        set
        {
            this.m_idx = value;
        }
    }

    /// <summary>
    /// Prefers the current info's flag; when info is null it falls back to the value Clear saved
    /// from the previous info.
    /// </summary>
    public bool is_my_deck
    {
        get
        {
            if(this.info != null)
            {
                return this.info.is_mydeck;
            }
            else
            {
                return this.m_is_my_deck;
            }
        }
    }
    private bool m_is_my_deck = false;

    protected override void OnDestroy()
    {
        // The icon is created under m_card_link by the async load, so it is destroyed here
        // explicitly.
        if(this.m_card_icon != null)
        {
            Destroy(this.m_card_icon.gameObject);
            this.m_card_icon = null;
        }
        base.OnDestroy();
    }

    private void Awake()
    {
        // インスタンス生成直後にはアイコンが画像初期化で表示されないので、下記処理を行う
        this.SetFriendState(FRIEND_STATE.OTHER);
        if (this.m_card_icon == null)
        {
            // The callback can arrive after SetInfo has already run, which is why card state is
            // kept in fields.
            UIMgr.create2DAsync("Card/Card20_00", this.m_card_link.transform, (obj) =>
            {
                if(obj == null)
                {
                    return;
                }
                // If an icon already exists, the newly loaded duplicate is destroyed and the
                // existing icon is used below.
                if (this.m_card_icon != null)
                {
                    Destroy(obj);
                }
                else
                {
                    // The card's BoxCollider is disabled, so the icon itself takes no input.
                    obj.GetComponent<BoxCollider>().enabled = false;
                    this.m_card_icon = obj.GetComponent<ui.common.CardIcon20_00>();
                    if (this.m_card_icon == null)
                    {
                        Destroy(obj);
                        return;
                    }
                    this.m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                    // After each load of card data the object is toggled off and on, the same
                    // refresh OnSetCard performs.
                    this.m_card_icon.notifyLoadEnd += () =>
                    {
                        this.m_card_icon.gameObject.SetActive(false);
                        this.m_card_icon.gameObject.SetActive(true);
                    };
                }
                // Applies the state recorded while loading: hidden, or the card in m_cardid.
                if (this.m_card_hidden)
                {
                    this.SetCardHide(true);
                }
                else
                {
                    this.OnSetCard();
                }
            }, this);
        }
    }

    public void SetInfo(TeamSlPl.PartnerData info, int ix)
    {
        // A partner takes priority over a deck. If info is non-null but has neither, only info and
        // index are stored below, and the display stays as it was.
        if (info != null)
        {
            if (info.partner != null)
            {
                this.SetName(info.partner.name);
                this.SetFriendState((FRIEND_STATE)info.partner.friend_state);
                this.SetCard(info.partner.leader_card);
                this.m_deckRank.SetInfo(info);
				this.m_playlog.SetTurn(info.partner.play_log_turn);
            }
            else if (info.deck != null)
            {
                this.SetName(info.deck.name);
                // The own-deck index is recorded only here; partner entries keep whatever value
                // was set before.
                this.SetMyDeckIndex(ix);
                this.SetFriendState(FRIEND_STATE.MYSELF);
                this.SetCard(info.leader_card);
                this.m_deckRank.SetInfo(info);
				this.m_playlog.SetTurn(0);//Player
            }
        }
        else
        {
            // An empty slot clears the name, hides the mark and card, and shows turn 0.
            this.SetName(string.Empty);
            this.SetFriendState(FRIEND_STATE.OTHER);
            this.SetCardHide(true);
			this.m_playlog.SetTurn(0);//Player
        }
        // Info and index are stored in every case, after the display is updated.
        this.m_partner_info = info;
        this.m_partner_info_idx = ix;        
    }

    public void Clear()
    {
        // Saves is_mydeck before SetInfo(null) drops the info, so is_my_deck still answers for the
        // cleared slot.
        if(this.m_partner_info != null)
        {
            this.m_is_my_deck = this.m_partner_info.is_mydeck;
        }
        this.SetBG(false);
        this.SetInfo(null, -1);
    }

    public void SetBG(bool is_on)
    {
        // Player slots always use one fixed background sprite.
        if (this.isPlayer)
        {
            this.m_bg.spriteName = "TeamSlPl_PlayerBase_00";
        }
        else
        {
            string s = this.m_bg.spriteName;
            // Replaces the last two characters of the current sprite name with 00 or 01; for
            // example 'Base_00' with is_on becomes 'Base_01'. The name must have at least two
            // characters.
            this.m_bg.spriteName = string.Format("{0}{1:D2}", s.Substring(0, s.Length - 2), (is_on ? 1 : 0));
        }
        // The job sprite follows the same flag.
        this.SetJob(is_on);
    }

    public void SetName(string name)
    {
        this.m_name.text = name;
    }

    public void SetMyDeckIndex(int ix)
    {
        this.m_my_deck_idx = ix;
    }
    
    public void SetArthur(ARTHUR_TYPE type)
    {
        if (this.m_arthur_type != type)
        {
            // Changing the type empties the slot first.
            this.Clear();
        }
        this.m_arthur_type = type;
        string s = this.m_arthur.spriteName;
        // Writes the type's number as two digits in place of the name's last two characters; a
        // type whose value is 3 turns 'X_00' into 'X_03'.
        this.m_arthur.spriteName = string.Format("{0}{1:D2}", s.Substring(0, s.Length - 2), (int)type);
        this.SetBG(false);
    }

    private void SetJob(bool is_enemy)
    {
        // The job icon is hidden while the type is NULL.
        this.m_job.enabled = (m_arthur_type != ARTHUR_TYPE.NULL);
        if (this.m_job.enabled)
        {
            string s = this.m_job.spriteName;
            // Replaces the last five characters, digits, underscore, digits, with the type and the
            // flag; type 2 with the flag set gives prefix + '02_01'.
            this.m_job.spriteName = string.Format("{0}{1:D2}_{2:D2}", s.Substring(0, s.Length - 5), (int)m_arthur_type, (is_enemy ? 1 : 0));
        }
    }

    private void SetFriendState(FRIEND_STATE state)
    {
        if (this.m_friend_mark != null)
        {
            // Only FRIEND and FOLLOW show a mark; every other state, MYSELF and OTHER included,
            // hides it. MakePixelPerfect resizes the mark to its sprite's size.
            switch (state)
            {
                case FRIEND_STATE.FRIEND:
                    this.m_friend_mark.gameObject.SetActive(true);
                    this.m_friend_mark.spriteName = FRIEND_ICON_SPRITE_NAME;
                    this.m_friend_mark.MakePixelPerfect();
                    break;
                    
                case FRIEND_STATE.FOLLOW:
                    this.m_friend_mark.gameObject.SetActive(true);
                    this.m_friend_mark.spriteName = FOLLOW_ICON_SPRITE_NAME;
                    this.m_friend_mark.MakePixelPerfect();
                    break;

                default:
                    this.m_friend_mark.gameObject.SetActive(false);
                    break;
            }            
        }
    }

    private void SetCard(int cardid)
    {
        m_cardid = cardid;
        m_card_hidden = false;
        // Applied now only if the icon has loaded; otherwise the Awake callback applies m_cardid.
        if (m_card_icon != null)
        {
            OnSetCard();
        }
    }

    /// <summary>
    /// Needs m_card_icon to be non-null; the off and on toggle refreshes the icon after new data is
    /// set.
    /// </summary>
    private void OnSetCard()
    {
        this.SetCardHide(false);
        m_card_icon.setDataFromID(m_cardid);
        m_card_icon.gameObject.SetActive(false);
        m_card_icon.gameObject.SetActive(true);
    }

    private void SetCard(proto.PartnerCardInfo cardinfo)
    {
        // A missing card hides the icon instead of showing an old one.
        if(cardinfo == null)
        {
            this.SetCardHide(true);
        }
        else
        {
            this.SetCard(cardinfo.cardid);
        }
    }

    private void SetCard(proto.CardInfo cardinfo)
    {
        if (cardinfo == null)
        {
            this.SetCardHide(true);
        }
        else
        {
            this.SetCard(cardinfo.cardid);
        }
    }

    private void SetCardHide(bool is_hide)
    {
        // Before the icon has loaded, only the state is recorded and the deck rank stays untouched too.
        this.m_card_hidden = is_hide;
        if(this.m_card_icon != null)
        {
			this.m_card_icon.gameObject.SetActive(!is_hide);
			m_deckRank.ChangeActive(!is_hide);
        }
    }

    private void onClick()
    {
        // Selects this slot by idx in the owning window, so idx must be set by that window.
        if (this.member_window != null)
        {
            this.member_window.SelectMemeber(this.idx, true);
        }
    }

    private void onPress()
    {
        if (this.m_admin == null || this.m_partner_info == null)
        {
            // 所属ウインドウが無い場合は長押し出来ない表記になる
            return;
        }
        // Partner entries pass the partner; own-deck entries pass the arthur type and the own-deck
        // index.
        if (this.m_partner_info.partner != null)
        {
            this.m_admin.onPressItem(this.m_partner_info.partner);
        }
        else
        {
            this.m_admin.onPressItem(this.m_arthur_type, this.m_my_deck_idx);
        }
    }
    private void onRelease()
    {
        if (this.m_admin == null)
        {
            // 所属ウインドウが無い場合は長押し出来ない表記になる
            return;
        }
        this.m_admin.onReleaseItem();
    }
}
