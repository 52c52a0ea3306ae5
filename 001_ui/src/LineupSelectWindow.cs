/*
 * Singleton screen where the user picks exactly user_select_max entries from the current gacha
 * group's lineup. The selection lives in LineupSl.select_ent_lineup. This window and its list
 * items change it through Add, Remove, auto-select and last-time, and updateList redraws both
 * lists and the remaining-count label after each change. open plays the gacha's close animation
 * and slides this window in; close reverses both. The confirm button hands the group to Gacha only
 * when the number selected equals the maximum.
 */
using UnityEngine;

public class LineupSelectWindow : TMonoBehaviourSingleton<LineupSelectWindow>
{
	[SerializeField] UI_InOut[] m_inouts;							//!< 開閉するオブジェクト
	[SerializeField] ui.common.DynamicList m_select_lineup_list;	//!< 選択可能ラインナップリスト
	[SerializeField] ui.common.DynamicList m_confirm_lineup_list;	//!< 確認ラインナップリスト
	[SerializeField] UILabel m_sel_count_lbl;						//!< 選択数ラベル
	/// <summary>
	/// Copied from the group at open and used only to work out the remaining-count label.
	/// </summary>
	int m_user_select_max;											//!< ユーザー選択最大数
	private bool open_;
	public bool isOpen { get { return open_;} private set { open_ = value;} }

	enum ErrorType
	{
		LINEUP_CONFIRM,		//!< ラインナップ確認エラー
		LAST_TIME_LINEUP,	//!< 前回の選択エラー
	}

	#region MonoBehaviour functions
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{	
		base.OnDestroy();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_CardInfo00", "LineupSl_Window/Bg_CardInfo00", this);

		// Both lists start empty and the in/out objects start hidden, so nothing shows until open.
		m_select_lineup_list.setItemCount (0);
		m_select_lineup_list.updateItems ();
		m_confirm_lineup_list.setItemCount (0);
		m_confirm_lineup_list.updateItems ();
		for (int i = 0; i < m_inouts.Length; ++i) {
			m_inouts[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
	}
	#endregion
	
	#region Public
	/// <summary>
	/// Open this window.
	/// </summary>
	public void open(proto.GachaInfo info)
	{
		if(info == null) return;
		// With no selected entry in LineupSl, open does nothing, not even the title or animations.
		if(LineupSl.instance.select_ent == null) return;
		
		m_user_select_max = LineupSl.instance.select_group.user_select_max;
		
		menu.Menu.instance.title.SetTitle (menu.Title.SelectGacha);
		menu.Menu.instance.title.Open ();
		Gacha.instance.PlayCloseAnimation ();

		for (int i = 0; i < m_inouts.Length; ++i) {
			m_inouts[i].ChangeInOut(UI_InOut.ANIMATION.In);
		}
		m_sel_count_lbl.text =StrTable.format(StrTable.MAIN_ID.GACHA, 60, 0, m_user_select_max);
		m_select_lineup_list.setItemIndex(0, false);
		// The select list gets one row per lineup in the entry; the confirm list is reset to zero
		// rows here.
		m_select_lineup_list.setItemCount (LineupSl.instance.select_ent.gacha_lineup_list.Length);
		m_select_lineup_list.updateItems ();
		m_confirm_lineup_list.setItemIndex(0, false);
		m_confirm_lineup_list.setItemCount (0);
		m_confirm_lineup_list.updateItems ();
		this.isOpen = true;
	}
	
	/// <summary>
	/// Close this window.
	/// </summary>
	public void close ()
	{
		menu.Menu.instance.title.Close ();
		Gacha.instance.PlayOpenAnimation ();
		
		for (int i = 0; i < m_inouts.Length; ++i) {
			m_inouts[i].ChangeInOut(UI_InOut.ANIMATION.Out);
		}
		this.isOpen = false;
	}
	
	/// <summary>
	/// Notifies the back button event to this instance.
	/// </summary>
	public void notifyBack()
	{

		// カード詳細画面時
		if(ui.cardinfo.CardInfoWindow.instance.isOpen())
		{
			// Back presses go to the card detail window first, then to the sphr detail, and only
			// then close this window.
			ui.cardinfo.CardInfoWindow.instance.notifyBack();
		}
		// 密玉詳細
		else if(SphrInfoScene.instance != null && SphrInfoScene.instance.isInfoOpen){
				SphrInfoScene.instance.notifyBack();
		}
		else
		{
			OnCloseButton();
		}
	}
	#endregion
	#region Private
	/// <summary>
	/// 表示するカードを更新.
	/// </summary>
	private void updateList()
	{
		int iNum = LineupSl.instance.select_ent_lineup.Count;
		m_confirm_lineup_list.setItemCount(iNum);
		m_confirm_lineup_list.updateItems ();
		m_select_lineup_list.updateItems();
		// The label shows how many picks remain: with a max of 3 and 1 selected it shows 2.
		m_sel_count_lbl.text =StrTable.format(StrTable.MAIN_ID.GACHA, 60, 0, m_user_select_max-iNum);
	}

	/// <summary>
	/// エラーウィンドウを表示.
	/// </summary>
	private void openErrorWindow(ErrorType eType)
	{
		// Local copy that the load callback captures and uses after this method has returned.
		ErrorType error = eType;

		UIMgr.create2DAsync ("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject asset) {
			GameObject ErrorObj = asset;
			if (ErrorObj == null) return;

			ui.cmn.CmnWindow06 error_window = ErrorObj.GetComponent<ui.cmn.CmnWindow06>();
			if(error_window == null) return;
			error_window.SetTitleText( StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
			// The body text is chosen by the enum's position: LINEUP_CONFIRM uses entry 0 and
			// LAST_TIME_LINEUP uses entry 1.
			error_window.SetBodyText( StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 70, (int)error)));
			error_window.SetCenterButtonText( StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
			error_window.notifyBackFunc += () => {
				error_window.Close();
			};
			error_window.onCenterButtonFunc += () => {
				error_window.Close();
			};
			error_window.endedCloseAnimationFunc += () => {
				// However the window is closed, the object is destroyed only after its close
				// animation ends.
				Destroy(ErrorObj);
			};
			error_window.Open();
		}, this );
	}

	/// <summary>
	/// 決定ボタンイベント
	/// </summary>
	public void OnConfirmButton()
	{
		if(LineupSl.instance.select_group != null)
		{
			int iSelectNum = LineupSl.instance.select_ent_lineup.Count;
			int iMaxNum = LineupSl.instance.select_group.user_select_max;
			// 設定数と同じかチェック
			if(iSelectNum < iMaxNum || iSelectNum > iMaxNum)
			{
				openErrorWindow( ErrorType.LINEUP_CONFIRM);
				return;
			}

			Gacha.instance.SelectGachaGroup( LineupSl.instance.select_group);
		}
	}

	/// <summary>
	/// おまかせボタンイベント
	/// </summary>
	public void OnAutoSelButton()
	{
		LineupSl.instance.autoSelect();
		updateList();
	}

	/// <summary>
	/// 前回の選択ボタン.
	/// </summary>
	public void OnLastTimeButton()
	{
		// The selection is changed only in the response callback. Missing data or a missing list
		// shows the error and leaves the current picks. Otherwise the picks are replaced by the
		// server's list, in order, through addCard, with no check against the maximum.
		ServiceLocator<GachaMgr>.instance.GachaSelectedListShowSend (LineupSl.instance.select_group.gachaid, () => {
			proto.GachaSelectedListShowReceiveData data = ServiceLocator<GachaMgr>.instance.GetGachaSelectedList (LineupSl.instance.select_group.gachaid);
			if (data == null || data.gacha_lineup_list == null) {
				openErrorWindow (ErrorType.LAST_TIME_LINEUP);
			} else {
				LineupSl.instance.select_ent_lineup.Clear ();
				foreach (proto.GachaLineupInfo lineup_info in data.gacha_lineup_list) {
					LineupSl.instance.addCard (lineup_info);
				}
				updateList ();
			}
		});
	}

	/// <summary>
	/// 閉じるボタンイベント
	/// </summary>
	public void OnCloseButton()
	{
		close();
	}

	/// <summary>
	/// カードを選択欄に追加、選択の解除
	/// </summary>
	/// <param name="lineup">Lineup.</param>
	public void Add(proto.GachaLineupInfo lineup)
	{
		int iIndex = LineupSl.instance.findSelectLineupIndex(lineup);

		// 既にあった場合は解除
		if(iIndex >= 0 )
		{
			// Pressing an entry that is already selected deselects it, so Add toggles.
			Remove(iIndex);
			return;
		}

		// 設定可能な数を超えていなければ追加
		if(LineupSl.instance.select_group.user_select_max > LineupSl.instance.select_ent_lineup.Count)
		{
			LineupSl.instance.addCard(lineup);
			updateList();
		}
	}
	
	/// <summary>
	/// 引数で指定したインデックスのカードを選択列から解除.
	/// </summary>
	/// <param name="index">Index.</param>
	public void Remove(int index )
	{
		LineupSl.instance.removeCard(index);
		updateList();
	}
	#endregion
}
