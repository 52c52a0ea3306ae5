/*
 * Runs the draw screen as a scene singleton. PreStart creates the selector and executor and sends
 * the draw-list and item-data requests. PretreatScene, started from PostStart, waits for both
 * replies and for the card category request, then wires the menu callbacks, executor events and
 * lists. MoveGachaID picks the category and group to show, and SelectGachaGroup hands a chosen
 * draw to the executor. A received result clears the menu callbacks and pushes the result scene,
 * while any cancel path reopens the menu.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Gacha : TSceneBaseBehaviourSingleton<Gacha>
{
	public GachaSelector				GachaSelector { get; private set; }
	public GachaExecutor				GachaExecutor { get; private set; }
	public GachaSelector.CategoryData	CurrentCategoryData { get; private set; }
	
	/// <summary>
	/// Upper bound for the count label in SetBondsGachaExecutionNum; larger counts are shown as
	/// this value.
	/// </summary>
	public const int BondsGachaExecutionMax = 99;
	
	[SerializeField]
	Animation			homeBackAnimation;
	[SerializeField]
	Animation			backBtnAnimation;
	[SerializeField]
	Animation			moneyAnimation;
	[SerializeField]
	GachaMoneyDispUpdater moneyUpdater;
	[SerializeField]
	GameObject			bondsPlayPossibleIconObject;
	[SerializeField]
	UILabel				bondsPlayPossibleNumLabel;
	[SerializeField]
	ui.gacha.GachaKindList	kindList;
	[SerializeField]
	ui.gacha.GachaLineupList	lineupList;
	
	menu.Menu			mainMenu;
	/// <summary>
	/// Raised by the ItemCache handler added in PreStart; PretreatScene polls it before building
	/// the lists.
	/// </summary>
	bool				isReceiveItemInfos;
	/// <summary>
	/// Created on the first SelectGachaLineup call and reused after that; destroyed in OnDestroy.
	/// </summary>
	ui.gacha.GachaLineupWindow	m_lineup_window;
	
	protected override void registAddScenes()
	{
		// The four sub-scenes are appended after the base list; PostStart later looks up CardInfo
		// and SphereInfo in it by name.
		base.registAddScenes();
		
		//addSceneを追加
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInfo" , true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("LineupSl" , true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("SphereInfo", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("BuddyInfo", true));
	}
	
	protected override IEnumerator PreStart()
	{
		GachaSelector	= new GachaSelector();
		GachaExecutor	= new GachaExecutor();
		
		// ガチャ情報取得
		ServiceLocator<GachaMgr>.i.GachaShowSend();
		
		// Subscribed before GetItemDataSend so the handler is in place for the reply; it ignores
		// the data and only raises the flag.
		ItemCache.instance.OnGetItemFunc += (item_show) => {
			isReceiveItemInfos = true;
		};
		ItemCache.instance.GetItemDataSend();
		
		yield return null;
	}
	
	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_Gacha00/Bg_Gacha00", this);
		
		// FirstOrDefault yields null for a name that is not registered, and the check then skips
		// the move to z = -50.
		SceneBaseBehaviour.AddScene cardinfoScene = m_addscene_list.FirstOrDefault(scene => scene.name.CompareTo("CardInfo") == 0);
		if(cardinfoScene != null)
		{
			cardinfoScene.connect_obj.transform.localPosition = new Vector3(0,0, -50);
		}
		
		SceneBaseBehaviour.AddScene sphrinfoScene = m_addscene_list.FirstOrDefault(scene => scene.name.CompareTo("SphereInfo") == 0);
		if(sphrinfoScene != null)
		{
			sphrinfoScene.connect_obj.transform.localPosition = new Vector3(0,0, -50);
		}
		
		// PostStart returns at once, and setup continues in PretreatScene over later frames.
		StartCoroutine("PretreatScene");
		yield return null;
	}
	
	IEnumerator PretreatScene()
	{
		//=============================================================
		// ガチャ情報取得待ち
		while(ServiceLocator<GachaMgr>.i.IsBusy)
		{
			yield return null;
		}
		
		// アイテム情報取得待ち
		while(!isReceiveItemInfos)
		{
			yield return null;
		}

		// Sent only after the draw list and item data have arrived; its busy flag is then awaited
		// the same way.
		TSingleton<CardMgr>.i.CardCategoryGetSend();
		while (TSingleton<CardMgr>.i.is_busy)
		{
			yield return true;
		}
		//=============================================================

		//=============================================================
		// 上部メニューに対するボタン追加設定
		mainMenu			= TSceneBaseBehaviourSingleton<menu.Menu>.instance;
		// The money display slides out and in with the top menu unless LineupSelectWindow is open.
		mainMenu.onMenuOpenCallback = () => {
			if (!TMonoBehaviourSingleton<LineupSelectWindow>.it.isOpen)
			{
				moneyAnimation.Play("Cmn_Std_Out03_00");
			}
		};
		mainMenu.onMenuCloseCallback = () => {
			if (!TMonoBehaviourSingleton<LineupSelectWindow>.it.isOpen)
			{
				moneyAnimation.Play("Cmn_Std_In03_00");
			}
		};
		//=============================================================

		GachaSelector.Initialize(ServiceLocator<GachaMgr>.i.m_GachaShow);
		GachaExecutor.Initialize();
		// On a received result both menu callbacks are cleared before the push. The scene-change
		// condition returns false while FileLoader is missing or still loading.
		GachaExecutor.onGachaReceiveFunc += (gacha_play_data) => {
			mainMenu.onMenuOpenCallback = null;
			mainMenu.onMenuCloseCallback = null;
			
			TSingleton<scene.SimpleSceneMgr>.i.pushNowAndChange((int)scene.SCENE_ID.SCENE_GACHARESULT, 0, 0L, 0L,
				scene.SimpleSceneMgr.RENDITION.DEFAULT,
				() => {
					var loader = ServiceLocator<FileLoader>.instance;
					if (loader == null) {
						return false;
					}
					return !loader.isLoading();
				});
		};
		// Cancelling a draw, buying crystals and cancelling a crystal purchase all return the
		// screen to idle through OnCancelGacha.
		GachaExecutor.onCancelGachaFunc += OnCancelGacha;
		GachaExecutor.onBuyCrystalFunc += OnCancelGacha;
		GachaExecutor.onCancelBuyCrystalFunc += OnCancelGacha;
		
		// 絆ガチャ実行回数情報設定
		SetBondsGachaExecutionNum(TSingleton<GameMgr>.i.NotificationInfo.friend_gacha_num);
		
		kindList.Initialize();
		lineupList.Initialize();
		
		// nowPageID is passed as the draw ID, and MoveGachaID maps it to a category and group.
		MoveGachaID(TSingleton<scene.SimpleSceneMgr>.i.nowPageID);
		
		moneyUpdater.UpdateDisp();
		
		PlayOpenAnimation();
		
		// ポップアップウィンドウ表示
		ServiceLocator<PopupMgr>.instance.OpenPopUpWindow();
	}
	
	/// <summary>
	/// The draw with this ID decides the category and group shown. When it is not found, the group
	/// comes from ReceivedGachaInfo, if there is one; otherwise the group stays 0 and the first
	/// category is shown.
	/// </summary>
	public void MoveGachaID(int gachaid)
	{
		GachaMgr mgr = ServiceLocator<GachaMgr>.instance;
		
		int			gaGroupID = 0;	// ガチャグループ
		proto.GachaInfo	gainfo = GachaSelector.FindGachaInfoFromGachaID(gachaid);
		if (gainfo != null)
		{
			gaGroupID = gainfo.groupid;
		}
		else
		{
			// 表示指定のガチャは終了している。
			if (mgr.ReceivedGachaInfo != null)
			{
				gaGroupID = mgr.ReceivedGachaInfo.groupid;
			}
		}
		
		// ガチャラインナップ画面を消す
		if (m_lineup_window != null && m_lineup_window.isOpened)
		{
			m_lineup_window.Close();
		}
		// LineupSelectWindow is checked only when a LineupSl scene instance exists.
		if (TSceneBaseBehaviourSingleton<LineupSl>.instance != null && TMonoBehaviourSingleton<LineupSelectWindow>.it.isOpen)
		{
			TMonoBehaviourSingleton<LineupSelectWindow>.it.close();
		}
		
		// Example: an ID missing from the selector with no ReceivedGachaInfo leaves gaGroupID at
		// 0. The block is skipped and the final SelectGachaCategory(0, 0) runs without an error
		// dialog.
		if (mgr != null)
		{
			if (mgr.ReceivedGachaInfo != null
			||  gaGroupID            != 0)
			{
				int	category_idx = 0;
				int	group_idx = 0;
				// On success GetGroupDataIdx fills both indexes through ref; they start at 0.
				if (GachaSelector.GetGroupDataIdx(gaGroupID, ref category_idx, ref group_idx))
				{
					// 選択位置を確定し、カテゴリボタン/ガチャラインナップボタンを押す
					SelectGachaCategory(category_idx, group_idx);
				}
				else
				{
					// The how-to-get error is shown only when a real group ID was asked for, it is
					// missing from the selector, and no ReceivedGachaInfo is set.
					if (mgr.ReceivedGachaInfo == null && gaGroupID != 0)
					{
						// 該当IDがなかった場合のみ、どこからも誘導できないとするので、
						// 表示する。
						// ユーザ確定してるIDのガチャが見つからなかった場合は、
						// 誘導周りのチェックの段階で引っかかっているはずなので、何もしない。
						TSingleton<GameMgr>.i.OpenHowToGetError(HOW_TO_GET_CARD_TYPE.GACHA);
					}
					// Falls back to the first category and group whether or not the error was
					// shown.
					SelectGachaCategory(0, 0);
				}
				return;
			}
		}
		// 念のため初期表示も入れておく
		SelectGachaCategory(0, 0);
	}
	
	public void PlayOpenAnimation()
	{
		PlayOpenContentsAnimation();
		moneyAnimation.Play("Cmn_Std_In03_00");
	}
	
	public void PlayCloseAnimation()
	{
		PlayCloseContentsAnimation();
		moneyAnimation.Play("Cmn_Std_Out03_00");
	}
	
	public void PlayOpenContentsAnimation()
	{
		// 戻るボタンかホームボタンかはスタック数で判定
		if (TSingleton<scene.SimpleSceneMgr>.i.isStack()) {
			backBtnAnimation.Play("Cmn_Std_In02_00");
		} else {
			homeBackAnimation.Play("Cmn_Std_In02_00");
		}

		kindList   .Open(null);
		lineupList  .Open(null);
	}
	
	public void PlayCloseContentsAnimation()
	{
		if (TSingleton<scene.SimpleSceneMgr>.i.isStack()) {
			backBtnAnimation.Play("Cmn_Std_Out02_00");
		} else {
			homeBackAnimation.Play("Cmn_Std_Out02_00");
		}
		
		kindList   .Close(null);
		lineupList  .Close(null);
	}
	
	public void SetBondsGachaExecutionNum(int num)
	{
		// Zero hides the icon. Any other value, negative included, shows it, and counts above the
		// maximum are clamped, so 150 is shown as "99".
		if (num == 0)
		{
			bondsPlayPossibleIconObject.SetActive(false);
		}
		else
		{
			bondsPlayPossibleIconObject.SetActive(true);
			
			if (num > BondsGachaExecutionMax)
			{
				num = BondsGachaExecutionMax;
			}
			
			bondsPlayPossibleNumLabel.text = num.ToString();
		}
	}
	
	public void SelectGachaCategory(int category_idx, int group_idx)
	{
		// The category data is replaced before the lineup list is told which group to select.
		CurrentCategoryData = GachaSelector.GetCategoryData(category_idx);

		lineupList.SetGachaCategory(group_idx);
	}
	
	public void SelectGachaGroup(proto.GachaInfo gacha_info)
	{
		// When the executor starts a draw, the menu button closes and the money window cannot
		// open. When it does not start one, opening is allowed again.
		bool is_exec = GachaExecutor.ExecGacha(GachaSelector, gacha_info, GachaExecutor.ExecutionType.Normal);
		if (is_exec == true)
		{
			mainMenu.CloseMenuBtn();
			moneyUpdater.SetOpenableWindowFlag(false);
		}
		else
		{
			moneyUpdater.SetOpenableWindowFlag(true);
		}
	}
	
	void OnCancelGacha()
	{
		// With arthurType set, the menu button stays closed; the money window flag is restored
		// either way.
		if( !GachaExecutor.arthurType )
			mainMenu.OpenMenuBtn();
		
		moneyUpdater.SetOpenableWindowFlag(true);
	}
	
	public void SelectGachaLineup(int gachaid, GachaSelector.GroupData gacha_info)
	{
		// The window is created asynchronously. A null object, or one without GachaLineupWindow,
		// is dropped and the field stays null, so the next call tries again.
		if (m_lineup_window == null)
		{
			UIMgr.create2DAsync("Gacha_WindowLineup", Global.ANCHOR.C, Global.LAYER.N,
			(obj)=>{
				if (obj == null)
				{
					return;
				}
				
				m_lineup_window = obj.GetComponent<ui.gacha.GachaLineupWindow>();
				if (m_lineup_window == null)
				{
					Destroy(obj);
					return;
				}
				
				m_lineup_window.Initialize();
				m_lineup_window.OpenAndSetData(gachaid, gacha_info, 0);
			},
			this);
		}
		else
		{
			m_lineup_window.OpenAndSetData(gachaid, gacha_info, 0);
		}
	}
	
	private void OnBackHomeButton(GameObject go)
	{
		// The menu callbacks are cleared first so they no longer play moneyAnimation during the
		// exit.
		mainMenu.onMenuOpenCallback = null;
		mainMenu.onMenuCloseCallback = null;
		PlayCloseAnimation();
		TSingleton<scene.SimpleSceneMgr>.i.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
	}
	
	private void onClickBackButton(GameObject go)
	{
		mainMenu.onMenuOpenCallback = null;
		mainMenu.onMenuCloseCallback = null;
		PlayCloseAnimation();
		// With scenes on the stack the previous one is popped; otherwise the screen goes home.
		// This matches the button chosen in PlayOpenContentsAnimation.
		if (TSingleton<scene.SimpleSceneMgr>.i.isStack()) {
			TSingleton<scene.SimpleSceneMgr>.i.pop(true);
		} else {
			TSingleton<scene.SimpleSceneMgr>.i.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
		}
	}
	
	public override void notifyBack()
	{				
		// An open LineupSelectWindow takes the back action first. Otherwise back always leaves for
		// home, even when the scene stack is not empty.
		if(TMonoBehaviourSingleton<LineupSelectWindow>.it.isOpen)
		{
			TMonoBehaviourSingleton<LineupSelectWindow>.it.notifyBack();
			return;
		}
        
		OnBackHomeButton(null);
	}
	
	protected override void OnDestroy()
	{
		// ガチャ実行情報の破棄
		if (GachaExecutor != null)
		{
			GachaExecutor.Release();
			GachaExecutor = null;
		}
		
		// UI
		if (m_lineup_window != null)
		{
			Destroy(m_lineup_window.gameObject);
			m_lineup_window = null;
		}
		
		// GachaMgr is kept alive only when the next scene is the draw result; on any other exit it
		// is deleted.
		if(TSingleton<scene.SimpleSceneMgr>.i.nextSceneID != (int)scene.SCENE_ID.SCENE_GACHARESULT)
		{
			ServiceLocator<GachaMgr>.delete();
		}
		
		base.OnDestroy();
	}
	
	// 参加条件
	private void OnRegulationButton(GameObject go)
	{
		// The page to open is taken from the WEB string table entry.
		TSingleton<WebMgr>.i.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, /*ガチャ参加条件*/10, 11));
	}
}
