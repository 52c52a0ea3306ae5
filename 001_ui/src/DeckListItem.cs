/*
 * Draws one deck of the selected Arthur in the deck list: a leader icon, equipment icons and a
 * rental toggle, filled from the static infos array at m_index. Awake wires everything once. It
 * loads missing equipment icons asynchronously, and it attaches Deck_Icon click relays and
 * DeckListCardControl press handlers that share the scene's DeckList. updateItem redraws icons and
 * the rental state when the list asks. Update shows the Arthur-match effect only on the centred
 * item while the list is stopped and not pressed. The static infos, view_mode and
 * is_registering_lock apply to every item at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;
using m_deck_sl = TSceneBaseBehaviourSingleton<DeckSl>;

/// <summary>
/// デッキ編成 一覧画面 デッキリストで使用しているUI Item
/// </summary>
public class DeckListItem : ui.common.DynamicListItem {
//	===============================================================
#region メンバ


	[SerializeField]
	private ui.common.DeckLeaderIcon m_leader_equip_icon;  // リーダーカードアイコン
	[SerializeField]
	private DeckListCardControl m_leader_icon_control;	// リーダーカード
	/// <summary>
	/// There is one transform per equipment slot. Its length sets the size of the three per-slot
	/// arrays built in Awake, and each transform must already carry a DeckListCardControl.
	/// </summary>
	[SerializeField]
	private Transform[] m_equip_icon_transforms;	// カードTransform配列
	[SerializeField]
	private UILabel m_label_index;	// デッキインデックス表示
	[SerializeField]
	private ui.common.ToggleBase m_rental_toggle;		// レンタル判定

	/// <summary>
	/// These are the slot GameObjects, recorded in Awake or by the async load callback, and
	/// OnDestroy destroys them.
	/// </summary>
	private GameObject[] m_equip_icon_gameobjects;
	/// <summary>
	/// An entry stays null until its async load finishes, which is why every loop over this array
	/// skips nulls.
	/// </summary>
	private ui.common.CardIcon20_00[] m_equip_icons = null;	// カードアイコン配列
	private DeckListCardControl[] m_equip_icon_controls;
	private ui.common.DeckList m_list;
	/// <summary>
	/// notifyPress sets this flag, and it is cleared by notifyRelease or once InputMgr stops
	/// reporting a press. While it is set, the Arthur-match effect stays off.
	/// </summary>
	private bool m_is_press;

	/// <summary>
	/// 貸出切り替え時のイベント型
	/// 引数：索引番号（今回はUI要素のインデックス要素）
	/// </summary>
	public static event Action<int> OnChangeRentalFunc;

	/// <summary>
	/// レンタルの可否判定に使うデッキ情報
	/// </summary>
	/// <value>The informations.</value>
	public static DeckInfo[] infos
	{
		// Reading is private to this class, and updateItem reads the backing field directly.
		private get { return m_deck_infos; }
		set { m_deck_infos = value; }
	}
	static DeckInfo[] m_deck_infos;
	/// <summary>
	/// レンタル状態の固定
	/// 驚きの登録待ち中状態を作るための装置。
	/// プロトコルとしては驚きの登録待ち中から驚きの登録中に遷移したため、UI的には驚きの登録パラメータ変更はせず、
	/// 次遷移先に変更しないよう固定する。
	/// </summary>
	/// <value><c>true</c> if is registering lock; otherwise, <c>false</c>.</value>
	public static bool is_registering_lock
	{
		get { return m_is_registering_lock; }
		set { m_is_registering_lock = value; }
	}
	/// <summary>
	/// This is static, so one value applies to every item. While it is true, updateItem disables
	/// the toggle of any deck that is not already rented.
	/// </summary>
	static bool m_is_registering_lock;
	/// <summary>
	/// カードの小アイコンの表示モード
	/// </summary>
	/// <value>The view mode.</value>
	public static ui.common.CardIcon20_00.ViewMode view_mode
	{
		get { return m_view_mode; }
		set { m_view_mode = value; }
	}
	/// <summary>
	/// Every item shares this mode, and updateItem applies it to all icons through ChangeViewMode.
	/// </summary>
	static ui.common.CardIcon20_00.ViewMode m_view_mode;

#endregion
//	===============================================================
#region カード情報取得

	/// <summary>
	/// Awake処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// All three arrays share the transforms' indices, so slot i in each array refers to the
		// same transform.
		m_equip_icon_gameobjects = new GameObject[m_equip_icon_transforms.Length];
		m_equip_icons = new ui.common.CardIcon20_00[m_equip_icon_transforms.Length];
		m_equip_icon_controls = new DeckListCardControl[m_equip_icon_transforms.Length];
		// The item and all of its card controls share this one DeckList found in the scene.
		m_list = GameObject.FindObjectOfType<ui.common.DeckList>();

		// The leader's relay gets icon id 0. A Deck_Icon is added if the object lacks one.
		Deck_Icon ldr_ico = m_leader_icon_control.gameObject.GetComponent<Deck_Icon>();
		if (ldr_ico == null) {
			ldr_ico = m_leader_icon_control.gameObject.AddComponent<Deck_Icon>();
		}
		ldr_ico.icon_id = 0;
		ldr_ico.item = this;

		m_leader_icon_control.list = m_list;

		// Select pairs each transform with its index so that the async callback can write into a
		// fixed slot.
		foreach (var idx_tr in m_equip_icon_transforms.Select((tr, i) => new { Index = i, Transform = tr }))
		{
			m_equip_icons[idx_tr.Index] = idx_tr.Transform.GetComponentInChildren<ui.common.CardIcon20_00>();
			if (m_equip_icons[idx_tr.Index] == null) {
				// Copying the index into a local gives the callback this slot's number to capture.
				int index = idx_tr.Index;
				// The callback can run after Awake returns. A null obj leaves the slot's icon
				// null, and later loops skip it.
				UIMgr.create2DAsync("Card/Card20_00", m_equip_icon_transforms[index], (obj) => {
					m_equip_icon_gameobjects[index] = obj;
					if (obj == null) {
						return;
					}

					m_equip_icons[index] = obj.GetComponent<ui.common.CardIcon20_00>();

					// This disables the loaded icon's colour-change scripts and its own colliders.
					foreach (var child_color_change in obj.GetComponentsInChildren<WidgetChildColorChange>()) {
						child_color_change.enabled = false;
					}
					foreach (var collider in obj.GetComponents<Collider>()) {
						collider.enabled = false;
					}


					// Redrawing at once lets a slot that finished loading after the first
					// updateItem show its card.
					updateItem();
				}, this);
			}
			else
			{
				// An icon already placed under the transform is kept and recorded here, so
				// OnDestroy destroys it as well.
				m_equip_icon_gameobjects[idx_tr.Index] = m_equip_icons[idx_tr.Index].gameObject;
			}
			Deck_Icon eqip_ico = m_equip_icon_transforms[idx_tr.Index].gameObject.GetComponent<Deck_Icon>();
			if (eqip_ico == null) {
				eqip_ico = m_equip_icon_transforms[idx_tr.Index].gameObject.AddComponent<Deck_Icon>();
			}

			// Equipment ids start at 1 because 0 belongs to the leader. For example, the transform
			// at index 2 gets id 3.
			eqip_ico.icon_id = idx_tr.Index + 1;
			eqip_ico.item = this;

			// GetComponent does not create the control, so each slot transform must already have
			// one or the next line throws.
			m_equip_icon_controls[idx_tr.Index] = m_equip_icon_transforms[idx_tr.Index].gameObject.GetComponent<DeckListCardControl>();
			m_equip_icon_controls[idx_tr.Index].list = m_list;
		}

		// User changes to the toggle go to OnChangeRental.
		m_rental_toggle.OnStateChangedFunc += OnChangeRental;
	}

	/// <summary>
	/// 項目の更新
	/// </summary>
	protected override bool updateItem()
	{
		// 万が一のガード
		if (m_deck_infos == null) {
			return false;
		}

		// For example, with 3 deck infos an item at m_index 3 returns false without touching its
		// icons.
		if (m_index >= m_deck_infos.Length){
			return false;
		}

		// インデックス表示
		m_label_index.text = StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)m_deck_sl.Instance.Arthur_type - 1, m_index + 1);

		// m_index is in range from here on. A locked Arthur, a null entry or an empty card_uniqid
		// array takes the hidden branch below.
		DeckInfo info = m_deck_infos[m_index];
		// ロックされたアーサーなら操作させないようにする・配列nullチェック
		if (!TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.Arthur_type) || info == null || (info.card_uniqid.Length == 0))
		{
			// ロックされていたらカードを表示しない・カードスロットに無効を与える
			m_leader_equip_icon.gameObject.SetActive(false);
			// Slots that have not loaded are skipped. Their load callback runs updateItem again,
			// which hides them at that point.
			foreach (var slot in m_equip_icons.Where(a=>a!=null))
			{
				slot.gameObject.SetActive(false);
			}
			// Locked or empty decks end here with the toggle disabled and a return value of true.
			m_rental_toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Disable);
			return true;
		}

		// リーダー設定
		long leader_uniqid = info.card_uniqid[info.leader_card_idx];
		// A zero uniqid marks an empty leader slot, so the leader icon is hidden.
		if (leader_uniqid != 0) {
			m_leader_equip_icon.gameObject.SetActive(true);
			m_leader_equip_icon.setDataFromUniqID(leader_uniqid);
		} else {
			m_leader_equip_icon.gameObject.SetActive(false);
		}

		// リーダー以外装備
		List<long> equips = info.card_uniqid.ToList();
		// Removing the leader's position leaves the equipment in slot order. For example, ids
		// [11,22,33,44] with leader_card_idx 1 give [11,33,44] for icons 0, 1 and 2.
		equips.RemoveAt((int)info.leader_card_idx);
		long[] equips_array = equips.ToArray();
		foreach(var icon_info in m_equip_icons.Select((icon, idx) => new { icon, idx }))
		{
			if (icon_info.icon == null)
			{
				continue;
			}
			// Icons past the remaining cards, or with a zero id, are hidden. A deck shorter than
			// the slot count therefore shows empty slots.
			if (icon_info.idx < equips_array.Length && equips_array[icon_info.idx] != 0)
			{
				icon_info.icon.gameObject.SetActive(true);
				icon_info.icon.setDataFromUniqID(equips_array[icon_info.idx]);
				//選択されたインデックス初期化
				icon_info.icon.setSelectIndex(-1);
			} else {
				icon_info.icon.gameObject.SetActive(false);
			}

		}

		// カード表示モード
		ChangeViewMode(view_mode);

		// Only a deck that is not rented is checked. The toggle is disabled and the update ends
		// when is_registering_lock is set, when HasCardOfAll fails, or when IsSameCardIDInCards
		// finds a match.
		if (info.is_rental == 0) {
			// 貸しデッキ設定の可否判定
			if(is_registering_lock || !DeckChecker.HasCardOfAll(info) || DeckChecker.IsSameCardIDInCards(DeckUtility.GetDeckCardInfoArray(info))) {
				m_rental_toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Disable);
				return true;
			}
		}

		// A rented deck shows Selected even while is_registering_lock is set.
		if (info.is_rental != 0) {
			m_rental_toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Selected);
		} else {
			m_rental_toggle.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
		}

		return true;
	}

	/// <summary>
	/// カードの表示形態を変更する
	/// <see cref="CardIcon20_00.ViewMode"/>
	/// </summary>
	/// <param name="mode">設定する表示モード</param>
	public void ChangeViewMode(ui.common.CardIcon20_00.ViewMode mode)
	{
		// The leader uses m_view_mode and the equipment icons use m_mode. Unloaded slots are
		// skipped and pick up the mode on their next updateItem.
		m_leader_equip_icon.m_view_mode = mode;
		foreach (var card in m_equip_icons.Where(a=>a!=null))
		{
			card.m_mode = mode;
		}
	}

    /// <summary>
    /// アイコンタップの有無確認
    /// 変身アーサー用
    /// </summary>
    /// <param name="a"></param>
    public void ActiveIconClick(bool a)
    {
        //リーダー側の検知
        ((UIButtonMessage)m_leader_equip_icon.gameObject.GetComponent<UIButtonMessage>()).enabled = a;

        //装備品側の検知
        foreach (GameObject equip_icon_object in m_equip_icon_gameobjects)
        {
            ((UIButtonMessage)equip_icon_object.GetComponent<UIButtonMessage>()).enabled = a;
        }

    }

    /// <summary>
    /// An attempt to unselect the toggle is reverted to Selected and not reported. Any other state
    /// change is passed to OnChangeRentalFunc with this item's m_index.
    /// </summary>
    public void OnChangeRental(ui.common.ToggleBase toggle_base)
	{
		// 現状では変更不可能なので禁止
		if (toggle_base.m_now_state == ui.common.ToggleState.Unselected) {
			toggle_base.SetSelectedFlagNotEvents(ui.common.ToggleState.Selected);
			return;
		}

		// 変更を通知
		if (OnChangeRentalFunc != null) {
			// The null check avoids invoking the event when it has no subscribers.
			OnChangeRentalFunc(m_index);
		}
	}

	/// <summary>
	/// 各カードのリスナー
	/// Slotは1からDECK_EQUIP_NUM、aka Leaderは0として処理する
	/// </summary>
	/// <param name="_i">アイコン番号</param>
	public void OnClickIcon(int _i)
	{
		// Clicks are ignored while the deck screen or the card-detail balloon is still scrolling,
		// the same checks the long-press path makes.
		if (!m_deck_sl.Instance.is_scroll_finish) {
			return;
		}
		if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_balloon_scroll_finish) {
			return;
		}

		// _i is the Deck_Icon id: 0 for the leader, and 1 upward for the equipment slots.
		m_deck_sl.Instance.OnCardSlotClick(_i);
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
		
	}

	/// <summary>
	/// DecksLoopクラスからのイベント通知
	/// 押されているアイテムだけ動きを反応させるために
	/// </summary>
	/// <param name="new_flag"></param>
	public override void notifyPress(bool new_flag)
    {
        // new_flag is ignored. DeckList sends this to every item, so all items become pressed
        // together.
        m_is_press = true;
    }

	/// <summary>
	/// DecksLoopクラスからのイベント通知
	/// 指を離されて押されてないここ９となるので、反応しなくする
	/// </summary>
	/// <param name="new_flag"></param>
	public override void notifyRelease(bool new_flag)
    {
        // new_flag is ignored, and every item is cleared together.
        m_is_press = false;
    }

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Each frame only the item at m_center_item_index shows the effect, and only while the
		// list is stopped and this item is not pressed.
		if(m_list.isScrollStop() && !m_is_press) {
			if (m_index != m_list.m_center_item_index) {
				SetArthurMatchIcon(false, m_deck_sl.Instance.Arthur_type);
				return;
			}
			SetArthurMatchIcon(true, m_deck_sl.Instance.Arthur_type);
		} else {
			SetArthurMatchIcon(false, m_deck_sl.Instance.Arthur_type);
		}

		// This clears a press whose release never arrived, once InputMgr reports that nothing is
		// pressed.
		if (m_is_press) {
			if (!TSingleton<InputMgr>.Instance.isPress()) {
				m_is_press = false;
			}
		}
	}

	/// <summary>
	/// リストのスクロールを通知
	/// </summary>
	public override void notifyScroll()
	{
        base.notifyScroll();
        // The scroll is passed to the leader control and every slot control, which stops any hold
        // in progress.
        m_leader_icon_control.notifyScroll();

        foreach (DeckListCardControl control in m_equip_icon_controls)
        {
            control.notifyScroll();
        }

    }

	/// <summary>
	/// ヒットしたアイコンからカードデータを取得する
	/// </summary>
	/// <returns>The card info.</returns>
	/// <param name="blitzem_icon">ヒットしたアイコン</param>
	public CardInfo GetCardInfo(ui.common.CardIcon20_00 blitzem_icon)
	{
		// ヒットしたアイコンがどのスロットにあるのかを調べる
		ui.common.CardIcon20_00 hit_icon = blitzem_icon;
		// FindIndex compares references. An icon that is not in m_equip_icons gives -1, and null
		// is returned.
		int index = System.Array.FindIndex (m_equip_icons, (a) => a == hit_icon);
		if (index == -1) {
			// 見つけられなかった
			return null;
		}
		return TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(m_deck_infos[m_index].card_uniqid[index]);
	}


	/// <summary>
	/// アーサーマッチのアイコンを表示設定する
	/// </summary>
	/// <param name="active"> In case of <c>true</c> アイコン画像をONにする. </param>
	private void SetArthurMatchIcon(bool active, ARTHUR_TYPE a_type)
	{
		m_leader_equip_icon.setVisibleArthurMatchEffect(active,a_type);
		foreach (var slot in m_equip_icons.Where(a => a != null))
		{
			slot.setVisibleArthurMatchEffect(active, a_type);
		}
	}

	#endregion

#region UIバリなど時の削除

	/// <summary>
	/// Destroys the equipment icon objects recorded in Awake or by the load callback, then clears
	/// the icon references before the base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		
		if (m_equip_icon_gameobjects != null) {

			for (int i = 0, j = m_equip_icon_gameobjects.Length; i < j; i++) {
				if (m_equip_icon_gameobjects[i] != null) {
					// Icons found under the transforms in Awake are destroyed too, because they
					// were recorded in this array.
					Destroy(m_equip_icon_gameobjects[i]);
					m_equip_icon_gameobjects[i] = null;
				}
			}
		}

		if (m_equip_icons != null) {

			for (int i = 0, j = m_equip_icons.Length; i < j; i++) {
				if (m_equip_icons[i] != null) {
					m_equip_icons[i] = null;
				}
			}
		}


		base.OnDestroy();
	}
	#endregion

}
