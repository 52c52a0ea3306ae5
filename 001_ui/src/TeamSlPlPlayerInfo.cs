/*
 * Fills a player panel from a partner data record: avatar icon, type sprite, the user's name and
 * the leader card. The avatar texture loads asynchronously. The card icon prefab is created on
 * first use; the card id and level are stored first, so the creation callback can apply them once
 * the icon exists. m_card_loading stops a second create request while one is pending, and
 * OnDestroy destroys any created icon.
 */
using System;
using UnityEngine;

public class TeamSlPlPlayerInfo : UI_InOutObject
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UITexture m_arthur;
    [SerializeField]
    private UISprite m_arthur_type_spr;
    private ARTHUR_TYPE m_arthur_type;

    private TeamSlPl.PartnerData m_partner_info;

    [SerializeField]
    private GameObject m_card_link;  // カードの挿入位置
    private ui.common.CardIcon20_00 m_card_icon;
    /// <summary>
    /// -1 means no card has been requested yet; OnCardCreate2D applies card data only when this
    /// holds another value.
    /// </summary>
    private int m_cardid = -1;
    private int m_cardlv = -1;
    private bool m_card_loading = false;

    public ARTHUR_TYPE arthurType {
        get {
            return m_arthur_type;
        }
    }

    public TeamSlPl.PartnerData partnerInfo {
        get {
            return m_partner_info;
        }
    }

    protected override void OnDestroy()
    {
        if (m_card_icon != null)
        {
            UnityEngine.Object.Destroy(m_card_icon.gameObject);
            m_card_icon = null;
        }

        base.OnDestroy();
    }

    // アルトゥール・名前のみの変更
    // デッキ構成の変更がない場合
    public void SetInfo(TeamSlPl.PartnerData data)
    {
        // Without a deck nothing changes, and partnerInfo keeps its previous value.
        if (data.deck == null)
        {
            return;
        }

        SetArthur((ARTHUR_TYPE)data.deck.arthur_type, data.costume_id);
        // The name shown is always the local user's name from GameMgr, not a value from data.
        SetName(TSingleton<GameMgr>.instance.userInfo.name);
        SetCard(data.leader_card);

        m_partner_info = data;
    }  // SetInfo 終了

    private void SetName(string player_name)
    {
        m_name.text = player_name;
    }

    private void SetArthur(ARTHUR_TYPE type, int costume_id)
    {
        m_arthur_type = type;

        // Image type 30 with the type number as picture id is used, unless the costume container
        // has a record for costume_id; then image type 70 and that record's pict_id are used.
        int image_type = 30;
        int pict_id = (int)m_arthur_type;

        if (TSingleton<CostumeContainer>.instance != null)
        {
            CostumeCsvData data = TSingleton<CostumeContainer>.instance.getData(costume_id);
            if (data != null)
            {
                image_type = 70;
                pict_id = data.pict_id;
            }
        }

        TextureMgr.loadAvatarIconAsync(80, image_type, pict_id, 0, -1,
            delegate(Texture2D tex)
            {
                m_arthur.mainTexture = tex;
                return;
            }, this);

        // Type は現在表示中のTypeを格納しておく
        string spr_name = m_arthur_type_spr.spriteName;
        // Replaces the last two characters of the current sprite name with the type number padded
        // to two digits, so a name ending in 03 with type 5 ends in 05. The current name must be
        // at least two characters long.
        m_arthur_type_spr.spriteName = string.Format("{0}{1:D2}", spr_name.Substring(0, spr_name.Length - 2), (int)m_arthur_type);
    }  // SetArthur 終了

    private void SetCard(int cardid, int cardlv)
    {
        m_cardid = cardid;
        m_cardlv = cardlv;

        // カード作成
        if (m_card_icon == null)
        {
            // While a create is pending, only the stored id and level are updated, and the pending
            // callback applies them.
            if (!m_card_loading)
            {
                m_card_loading = true;
                UIMgr.create2DAsync("Card/Card20_00", m_card_link.transform,
                    OnCardCreate2D, this);
            }
            return;
        }

        OnSetCard();
    }

    private void OnCardCreate2D(GameObject obj)
    {
        m_card_loading = false;
        if (obj == null)
        {
            return;
        }

        BoxCollider card_collider = obj.GetComponent<BoxCollider>();
        // The card's collider is disabled, so the icon no longer catches raycasts.
        card_collider.enabled = false;

        m_card_icon = obj.GetComponent<ui.common.CardIcon20_00>();

        // If the prefab lacks the icon component, the object is discarded and m_card_icon stays
        // null, so a later SetCard starts a new create.
        if (m_card_icon == null)
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }

        if (m_cardid != -1)
        {
            OnSetCard();
        }
    }

    private void OnSetCard()
    {
        SetCardHide(false);
        m_card_icon.setDataFromID(m_cardid);
        m_card_icon.setLevel(m_cardlv);
        m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.Level;
    }

    private void SetCard(proto.PartnerCardInfo card)
    {
        if (card == null)
        {
            // A null card hides an existing icon but leaves the stored id and level as they were.
            SetCardHide(true);
            return;
        }

        SetCard(card.cardid, card.lv);
    }

    private void SetCard(proto.CardInfo card)
    {
        if (card == null)
        {
            SetCardHide(true);
            return;
        }

        SetCard(card.cardid, card.lv);
    }

    private void SetCardHide(bool hide)
    {
        if (m_card_icon != null)
        {
            m_card_icon.gameObject.SetActive(!hide);
        }
    }
} // 終了
