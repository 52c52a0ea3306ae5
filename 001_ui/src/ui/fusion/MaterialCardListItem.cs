/*
 * Drives one slot of the material list. Awake starts asynchronous loads of a card, a sphere and a
 * buddy icon. updateItem returns false until all three exist. updateItem reads the entry at
 * index_data in the shared CardFusionDataPool selection and shows only the icon that matches that
 * entry's mode, or hides all three when the slot has no entry. Update keeps the fame-up mark in
 * step with the scroll clip and opens the material info after a hold of 0.3 seconds. Mouse-out,
 * release or a drag of 10 units cancels the hold, and a click forwards index_data to ExpFusion.
 */
namespace ui.fusion
{
    using global::fusion;
    using ui.common;
    using UnityEngine;

	/// <summary>
	/// 素材カード用リストアイテム
	/// </summary>
	public class MaterialCardListItem : DynamicListItem
    {
        /// <summary>
        /// 素材カードリンク
        /// </summary>
        [SerializeField] private GameObject m_link_obj;
        
        /// <summary>
        /// 素材バディリンク
        /// </summary>
        [SerializeField] private GameObject m_buddy_link_obj;
        
        /// <summary>
        /// リストの参照
        /// </summary>
        [SerializeField] private DynamicList m_parent_list;

        /// カードアイコン
        private CardIcon20_00 m_card_icon;

        /// スフィアアイコン
        private Sphere20_00 sphrIcon;

        /// バディアイコン
        private BuddyIcon20_00 buddyIcon;

        /// マウスオーバーしているかのフラグ
        private bool m_is_over = false;

        /// 名声UP対象かのフラグ
        private bool m_is_fame_up = false;

        /// 押下座標
        protected Vector3 m_press_pos = Vector3.zero;

        /// 破棄時処理
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// 初期化
        protected override void Awake()
        {
            // カードが作られていないなら作る
            if (m_card_icon == null)
            {
                // The callback runs later. Until it assigns m_card_icon, Update returns early and
                // updateItem returns false. The icon's colliders and color changers are switched
                // off and the icon starts hidden.
                UIMgr.create2DAsync("Card/Card20_00", m_link_obj.transform, delegate (GameObject a)
                {
                    if (a == null) return;

                    m_card_icon = a.GetComponent<CardIcon20_00>();
                    foreach (var c in a.GetComponentsInChildren<Collider>()) c.enabled = false;
                    foreach (var c in a.GetComponentsInChildren<WidgetChildColorChange>()) c.enabled = false;
                    a.SetActive(false);
                }, this);
            }

            // スフィアが作られていないなら作る
            if (sphrIcon == null)
            {
                UIMgr.create2DAsync("Sphere/Sphere20_00", m_link_obj.transform, delegate (GameObject a)
                {
                    if (a == null) return;

                    sphrIcon = a.GetComponent<Sphere20_00>();
                    foreach (var c in a.GetComponentsInChildren<Collider>()) c.enabled = false;
                    foreach (var c in a.GetComponentsInChildren<WidgetChildColorChange>()) c.enabled = false;
                    a.SetActive(false);
                }, this);
            }

            // バディが作られていないなら作る
	        if (buddyIcon == null)
	        {
	            // The buddy icon is attached under m_buddy_link_obj, while the card and sphere
	            // icons share m_link_obj.
	            UIMgr.create2DAsync("Buddy/Buddy20_00", m_buddy_link_obj.transform, delegate (GameObject a)
	            {
	                if (a == null) return;

	                buddyIcon = a.GetComponent<BuddyIcon20_00>();
	                foreach (var c in a.GetComponentsInChildren<Collider>()) c.enabled = false;
	                foreach (var c in a.GetComponentsInChildren<WidgetChildColorChange>()) c.enabled = false;
	                a.SetActive(false);
	            }, this);
            }

            // At this point the three loads have only been started, and any of the icon fields may
            // still be null.
            base.Awake();
        }

        /// 毎フレーム更新
        protected void Update()
        {
            // 未作成チェック
            if (m_card_icon == null) return;

            // カードアイコンが表示してるなら更新する
            if (m_card_icon.gameObject.activeSelf)
            {
                // The fame-up mark shows only while the slot lies inside the panel area and
                // updateItemIcon judged the card a fame-up target.
                var in_clip = onCheckItemInClip();

                m_card_icon.setFameUpIconVisible(
                        in_clip && m_is_fame_up);
            }

            // マウスオーバー中
            if (!m_is_over) return;

            // 押下時間が超えているならビュー開く
            if (TSingleton<InputMgr>.getInstance().getPressTime() >= 0.3f)
            {
                // 押しっぱなしを抑制
                m_is_over = false;

                // m_is_over has already been cleared, so one hold opens the info view at most
                // once. Without an ExpFusion scene, the hold is used up with no effect.
                if (TSceneBaseBehaviourSingleton<ExpFusion>.getInstance() == null) return;

                TSceneBaseBehaviourSingleton<ExpFusion>.getInstance().OpenMaterialInfo(index_data);
            }
        }

        /// アイテムの初期化/更新
        protected override bool updateItem()
        {
            var fusion_pool = TSingleton<CardFusionDataPool>.getInstance();
            // Returns false while the pool or any icon is missing. Once the slot is settled,
            // including when it is left empty, it returns true.
            if (fusion_pool == null) return false;

            // カード未作成なら戻る
            if (m_card_icon == null) return false;

            // スフィア未作成なら戻る
            if (sphrIcon == null) return false;

            // バディ未作成なら戻る
            if (buddyIcon == null) return false;

            // 該当リストがないなら戻る
            if (fusion_pool.select_data_list == null)
            {
                m_card_icon.gameObject.SetActive(false);
                sphrIcon.gameObject.SetActive(false);
                buddyIcon.gameObject.SetActive(false);

                return true;
            }

            // 今回使わない
            if (fusion_pool.select_data_list.Count <= index_data)
            {
                // A slot past the selection is emptied. For example, with 3 entries the slots at
                // index 3 and above hide all icons, which covers the spare slots the list is
                // padded with.
                m_card_icon.gameObject.SetActive(false);
                sphrIcon.gameObject.SetActive(false);
                buddyIcon.gameObject.SetActive(false);

                return true;
            }

            var data = fusion_pool.select_data_list[index_data];
            var target_id = fusion_pool.target_cid;

            // カードモードかスフィアモードかバディモードか
            if (data.isCardMode)
            {
                // カードアイコンの更新
                return updateItemIcon(target_id, data.ID, data.Lv);
            }
            else if (data.isSphereMode)
            {
                // スフィアアイコンの更新
                return updateSphrIcon(target_id, data.ID, data.SphereLv);
            }
            else if (data.isBuddyMode)
            {
                // バディアイコンの更新
                return updateBuddyIcon(target_id, data.ID, data.BuddyLv);
            }

            // An entry in none of the three modes leaves the icons as they were and reports false.
            return false;
        }

        /// アイテムアイコンの更新
        private bool updateItemIcon(long main_uniq_id, long card_id, int card_lv)
        {
            sphrIcon.gameObject.SetActive(false);
            m_card_icon.gameObject.SetActive(true);
            buddyIcon.gameObject.SetActive(false);

            var fusion_pool = TSingleton<CardFusionDataPool>.getInstance();
            m_card_icon.setDataFromID(card_id, card_lv);
            m_card_icon.setSelectIconVisible(false);

            m_is_fame_up = false;
            // Fame-up is checked only when the pool flag is set and the main card's unique ID
            // resolves to a non-zero card ID. The material's level is what is checked.
            if (fusion_pool.is_fame_up)
            {
                // 名声UPのチェックは土台の取得からする
                var base_card_id = CardUtility.GetCardIDFromUniqID(main_uniq_id);
                if (base_card_id != 0)
                {
                    m_is_fame_up = FusionChecker.IsFameUpCard(base_card_id, card_lv);
                }
            }
            m_card_icon.setFameUpIconVisible(m_is_fame_up);

            // Marks the material if CardMgr reports that this card and level are used in a deck.
            m_card_icon.setDeckSelectIconVisible(TSingleton<CardMgr>.getInstance().isUseCard(card_id, card_lv));

            return true;
        }

        /// スフィアアイコンの更新
        private bool updateSphrIcon(long main_uniq_id, long sphr_id, int sphr_lv)
        {
            sphrIcon.gameObject.SetActive(true);
            m_card_icon.gameObject.SetActive(false);
            buddyIcon.gameObject.SetActive(false);

            // The sphere is shown by ID alone; its level matters only for the deck check below.
            sphrIcon.setDataFromUniqID(sphr_id);
            sphrIcon.setVisibleSelect(false);

            sphrIcon.setDeckSelectIconVisible(TSingleton<CardMgr>.getInstance().isUseSphereDeck(sphr_id, sphr_lv));

            return true;
        }

        /// バディアイコンの更新
        private bool updateBuddyIcon(long main_uniq_id, long buddy_id, int buddy_lv)
        {
            sphrIcon.gameObject.SetActive(false);
            m_card_icon.gameObject.SetActive(false);
            buddyIcon.gameObject.SetActive(true);

            buddyIcon.setDataFromUniqID(buddy_id);
            buddyIcon.setVisibleSelect(false);

            buddyIcon.setDeckSelectIconVisible(TSingleton<CardMgr>.getInstance().isUseBuddyDeck(buddy_id, buddy_lv));

            return true;
        }

        /// カードはスクロールビューの範囲内にあるかチェック
        private bool onCheckItemInClip()
        {
            var pos = local_position;
            // The Y axis is flipped so that rows further down become positive. For example, with a
            // panel size of (400, 600), local (100, -250) becomes (100, 250) and is inside, while
            // y -700 becomes 700 and is outside.
            pos.y = -pos.y;

            var pos_max = (Vector3)m_parent_list.designed_panel_size;

            // Only the slot's origin point is tested; its width and height are not taken into
            // account.
            if (pos.x < 0) return false;
            if (pos.x > pos_max.x) return false;
            if (pos.y < 0) return false;
            if (pos.y > pos_max.y) return false;

            return true;
        }

        /// ボタンイベント
        public override void notifyClick(bool click)
        {
            // A release that is not a click is ignored.
            if (click == false) return;

            if (TSceneBaseBehaviourSingleton<ExpFusion>.getInstance() == null) return;

            // ExpFusion handles the selection before the base notification and the sound. Without
            // ExpFusion the method returns before either of them.
            TSceneBaseBehaviourSingleton<ExpFusion>.getInstance().OnMaterialSelectButton(index_data);
            base.notifyClick(click);

            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
        }

        /// マウスオーバー
        public override void notifyMouseOver()
        {
            m_is_over = true;
            // The press position is stored so that notifyScroll can measure how far the pointer
            // has moved since then.
            m_press_pos = TSingleton<InputMgr>.getInstance().getLastPos(0);
        }

        /// マウスアウト
        public override void notifyMouseOut()
        {
            m_is_over = false;
        }

        /// リリース
        public override void notifyRelease(bool is_in)
        {
            m_is_over = false;
        }

        /// スクロール通知
        public override void notifyScroll()
        {
            base.notifyScroll();

            if (m_is_over &&
                !TSingleton<InputMgr>.getInstance().isPush())
            {
                // A squared distance of 100 means the pointer has moved 10 units. For example, a
                // move of (6, 8) reaches 100 and cancels the pending hold.
                if ((TSingleton<InputMgr>.getInstance().getLastPos(0) - m_press_pos).sqrMagnitude >= 100)
                {
                    m_is_over = false;
                }
            }
        }
	}

}
