/*
 * Drives the sub-story selection screen, where the player picks a character, then a section, then
 * a story. PreStart makes sure StoryMgr exists, wires the buttons and caches the panel animators
 * and pickers. PostStart requests story and card data. OnUpdate then waits for the connection to
 * finish and builds the panels once. The user moves from the character list to the story list and
 * back. The retbtn state records how far the user has gone, so the back button knows where to
 * return. Selecting a section loads that section's character picture into the background
 * asynchronously, with a loading indicator shown meanwhile.
 */
using System;
using System.Collections;
using UnityEngine;
using scene;

public class StSubSl : SceneBaseBehaviour
{
	/// <summary>
	/// ストーリー選択画面用パネル
	/// </summary>
	//---------------------------------------------------------
	/// ストーリータイプ別のUIを格納するパネル(キャラ選択)
	public GameObject StSubSlChrList;
	/// ストーリータイプ別のUIを格納するパネル(サブストーリーメインパネル)
	public GameObject StSubSlMainList;
	/// ストーリータイプ別のUIを格納するパネル(サブストーリーサブパネル)
	public GameObject StSubSlSubList;
	/// ストーリータイプ別のUIを格納するパネル(キャラボックス)
	public GameObject StSubSlChr;
	/// (ボタン)
	public GameObject btn_StSubSlHomeBtn;
	/// (ボタン)
	public GameObject btn_StSubSlSideBtn;
	//---------------------------------------------------------
	/// ダイナミックピッカー(キャラ選択)
	private ui.common.DynamicPicker sChrList;
	/// ダイナミックピッカー(サブメインパネル)
	private ui.common.DynamicPicker sMainList;
	/// ダイナミックピッカー(サブサブパネル)
	private ui.common.DynamicPicker sSubList;

	// intoutのセット
	private UI_InOut inout_chrList;
	private UI_InOut inout_main;
	private UI_InOut inout_sub;
	private UI_InOut inout_chr;
	private UI_InOut inout_btn_homeBtn;
	private UI_InOut inout_btn_sideBtn;

	// ボタンスプライト
	private UISprite btn_back;

	// 60リンク
	[SerializeField]
	protected Transform link_chr60 = null;
	// 10リンク
	[SerializeField]
	protected Transform link_chr10 = null;

	// 立ち絵
	private ui.common.PictImage m_card_icon = null;
	/// <summary>
	/// True while the card prefab is being created asynchronously, so repeated selections do not
	/// start a second creation; it is cleared if creation returns null.
	/// </summary>
	private bool m_load_card_icon = false;

	/// ロードリンク
	[SerializeField]
	protected Transform m_loadlink = null;

	/// ロード
	private GameObject m_load = null;
	/// <summary>
	/// Set once the loading indicator creation has been requested, so it is created only one time
	/// even before m_load is assigned.
	/// </summary>
	private bool m_load_obj = false;
	/// <summary>
	/// Remembers the visibility requested by OnLoad/OnLoadEnd so that onCreate2DLoading can apply
	/// it if the indicator arrives after the load already started or ended.
	/// </summary>
	private bool m_load_active = false;

	/// 画像ID(-1は未割当)
	private int m_current_pict_id;

	// 戻るボタン
	private State retbtn;
	
	/// <summary>
	/// Becomes true after the first SetSubStory_Main, so the panels are built only once after the
	/// connection finishes.
	/// </summary>
	private bool reading = false;

	//---------------------------------------------------------

	/// メインパネルの選択ボタンのenum
	public enum State {
		ReturnHome,  // ホームへ戻る
		ReturnMain,  // メインパネルに戻る
		ReturnChrList,  // ストーリーを読んでいない時
		ReturnSub,  // ストーリーを読んでいる時
		ExploreEnter,  // 探訪した時の処理
	}

	//---------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake();
	}

	protected override IEnumerator PreStart()
	{
		// Creates and initializes StoryMgr only when no instance exists yet; an existing instance
		// keeps its state.
		if (StoryMgr.instanceNoCreate == null )
		{
			StoryMgr.instance.initialize();
		}
		btn_back = btn_StSubSlHomeBtn.transform.Find("BackHome/BackHome").GetComponent<UISprite>();
		SetButtonMessage();
		SetInOutAnim();
		SetDynamicList();
		yield return null;
	}

	protected override void OnDestroy()
	{
		if (m_load != null) {
			Destroy(m_load);
			m_load = null;
		}

		if (m_card_icon != null)
		{
			Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}

		// リリース
		SimpleSceneMgr inst = scene.SimpleSceneMgr.Instance;
		// Story data is released unless the next scene is the story scene, which needs the
		// selection made here.
		if (inst.nextSceneID != (int)SCENE_ID.SCENE_STORY && StoryMgr.Instance != null) {
			StoryMgr.Instance.release();
		}

		base.OnDestroy();
	}
	
	//戻るボタン押下
	public override void notifyBack()
	{
		returnBtnClick();
	}

	private void SetButtonMessage()
	{
		UIButtonMessage tmpBtnMessage;
		GameObject setObject;
		Transform checkTransform = null;
		
		//戻る(ホームに戻る)
		checkTransform = btn_StSubSlHomeBtn.transform.Find("BackHome");
		if (checkTransform != null)
		{
			setObject = checkTransform.gameObject;
			// UIButtonMessage calls the target method by name, so the functionName strings must
			// match returnBtnClick and startBtnClick.
			tmpBtnMessage = (UIButtonMessage)setObject.AddComponent(typeof(UIButtonMessage));
			tmpBtnMessage.target = gameObject;
			tmpBtnMessage.trigger = UIButtonMessage.Trigger.OnClick;
			tmpBtnMessage.functionName = "returnBtnClick";
			checkTransform = null;
		}
		
		//決定
		checkTransform = btn_StSubSlSideBtn.transform.Find("Start");
		if (checkTransform != null)
		{
			setObject = checkTransform.gameObject;
			tmpBtnMessage = (UIButtonMessage)setObject.AddComponent(typeof(UIButtonMessage));
			tmpBtnMessage.target = gameObject;
			tmpBtnMessage.trigger = UIButtonMessage.Trigger.OnClick;
			tmpBtnMessage.functionName = "startBtnClick";
			checkTransform = null;
		}
	}
	
	private void SetInOutAnim()
	{
		//	intoutのセット
		inout_chrList		= StSubSlChrList.GetComponent<UI_InOut>();
		inout_main			= StSubSlMainList.GetComponent<UI_InOut>();
		inout_sub			= StSubSlSubList.GetComponent<UI_InOut>();
		// The character box gets its UI_InOut added at runtime, unlike the other panels, which are
		// expected to carry one already.
		inout_chr			= StSubSlChr.AddComponent<UI_InOut>();
		inout_btn_homeBtn	= btn_StSubSlHomeBtn.GetComponent<UI_InOut>();
		inout_btn_sideBtn	= btn_StSubSlSideBtn.GetComponent<UI_InOut>();
	}

	private void SetDynamicList()
	{

		Transform checkTransform = null;
		
		checkTransform = StSubSlChrList.transform.Find("DynamicPicker");
		if (checkTransform != null)
		{
			sChrList = checkTransform.GetComponent<ui.common.DynamicPicker>();
			checkTransform = null;
		}
		
		checkTransform = StSubSlMainList.transform.Find("DynamicPicker");
		if (checkTransform != null)
		{
			sMainList = checkTransform.GetComponent<ui.common.DynamicPicker>();
			checkTransform = null;
		}
		
		checkTransform = StSubSlSubList.transform.Find("DynamicPicker");
		if (checkTransform != null)
		{
			sSubList = checkTransform.GetComponent<ui.common.DynamicPicker>();
			checkTransform = null;
		}
	}

	/// <summary>
	/// The main story request chains the sub story request in its callback, and OnUpdate reads
	/// SubShowData once StoryMgr stops connecting. Each card request waits for CardMgr.is_busy to
	/// clear before the next one is sent.
	/// </summary>
	protected override IEnumerator PostStart()
	{
		// 背景読み込み
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_StSubSl00/Bg_StSubSl00", this);

		// サブストーリー情報取得
		StoryMgr.Instance.StoryMainShowSend(() => StoryMgr.Instance.StorySubShowSend(null));

		// カード所持情報を取得していない場合は取得
		CardMgr.Instance.CardShowSend(null /* 絞込み */, true /*未配布カードは除く*/, true);
		
		while (CardMgr.Instance.is_busy) {
			yield return true;
		}
		
		// カードカテゴリ取得
		CardMgr.Instance.CardCategoryGetSend();
		
		while (CardMgr.Instance.is_busy) {
			yield return true;
		}
		yield return null;
	}

	//---------------------------------------------------------
	//更新
	protected override void OnUpdate()
	{
		// DynamicListにデータ格納(受信したデータがあった時)
		if (!reading && !StoryMgr.Instance.IsConnecting)
		{
			// Runs once, on the first frame where StoryMgr is not connecting.
			SetSubStory_Main();
			reading = true;
		}
	}
	//-----------------------//---------------------------------------------------------

	//---------------------------------------------------------
	// ストーリータイプ別の行動
	//---------------------------------------------------------
	
	/// シーンに入ったらUIの一部をセットする( メイン )
	private void SetSubStory_Main()
	{
		inout_main.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
		
		//	データ受信
		proto.StorySubShowReceiveData sub_receive = StoryMgr.Instance.SubShowData;
		if (sub_receive == null) {
			return;
		}
		
		//sMainList
		int presentMain = sub_receive.characters.Length;

		//各メインパネルの要素数
		sMainList.setItemCount(0);
		// The picker holds one item per character in the received data.
		sMainList.setItemCount(presentMain);

		//各メインパネル番目
		StoryMgr.Instance.SubCharaIndex = 0;
		sMainList.updateItems();
		sMainList.setItemIndex(0);

		// With at least one character, the main panel is skipped and the first character's section
		// list is opened directly.
		if (presentMain > 0) {
			SubStoryMainPanelClick();				
		}
	}

	/// 通常ストーリー  キャラ別パネル
	private void SetSubStory_ChrList()
	{
		inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
		
		//	データ受信
		proto.StorySubShowReceiveData sub_receive = StoryMgr.Instance.SubShowData;
		
		//sChrList
		int presentChr = sub_receive.characters[StoryMgr.Instance.SubCharaIndex].sections.Length;
		
		//各キャラクタのパネルの要素数
		sChrList.setItemCount(0);
		sChrList.setItemCount(presentChr);

		//各キャラクタパネルの番目
		StoryMgr.Instance.SubSectionIndex = 0;
		sChrList.updateItems();
		sChrList.setItemIndex(0);
		// Shows the background picture of section 0, matching the index just selected.
		SubStoryChrPanelSelect();					
	}

	/// 通常ストーリー  キャラ別パネル
	private void SetSubStory_Sub()
	{
		//	データ受信
		proto.StorySubShowReceiveData sub_receive = StoryMgr.Instance.SubShowData;
		proto.StorySubCharaInfo chr_access = sub_receive.characters[StoryMgr.Instance.SubCharaIndex];
		proto.StorySubSectionInfo sec_access = chr_access.sections[StoryMgr.Instance.SubSectionIndex];
		
		//sSubList
		int presentSub = sec_access.stories.Length;
		
		//各サブパネルの要素数
		sSubList.setItemCount(0);
		sSubList.setItemCount(presentSub);

		//各サブパネルの番目
		StoryMgr.Instance.SubStoryIndex = 0;
		sSubList.updateItems();

		// 未閲覧ストーリーを選択肢る
		var index = Array.FindIndex(sec_access.stories, StorySubInfoEx.IsNew);
		// FindIndex returns -1 when no story is new, so Math.Max falls back to the first item. For
		// example, [read, new, new] selects 1, and [read, read] selects 0.
		sSubList.setItemIndex(Math.Max(0, index));
		return;				
	}

	/// サブストーリーメインパネルが決定された時の処理
	public void SubStoryMainPanelClick()
	{
		StSubSlMainList.SetActive(false);
		StSubSlSubList.SetActive(false);
		inout_chrList.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
		backBtnSprite(false);
		SetSubStory_ChrList();
		// Back now leaves for home, since this list is the first level the user sees.
		retbtn = State.ReturnMain;				

	}

	/// サブキャラリストパネルが選択された時の処理
	public void SubStoryChrPanelSelect()
	{
		//	データ受信
		proto.StorySubShowReceiveData sub_receive = StoryMgr.Instance.SubShowData;
		proto.StorySubSectionInfo sec_access = sub_receive.characters[StoryMgr.Instance.SubCharaIndex].sections[StoryMgr.Instance.SubSectionIndex];

		SetChrBack(sec_access.pictid);
	}
	
	/// サブストーリーキャラパネルが決定された時の処理
	public void SubStoryChrPanelClick()
	{				
		SubStoryChrPanelSelect();
		StSubSlChrList.SetActive(false);
		inout_sub.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_sideBtn.ChangeInOut(UI_InOut.ANIMATION.In);
		backBtnSprite(true);
		SetSubStory_Sub();
		// Back now returns from the story list to the character list.
		retbtn = State.ReturnChrList;
	}
	//---------------------------------------------------------

	/// 決定ボタン
	public void startBtnClick()
	{
		// データ受信
		proto.StorySubShowReceiveData sub_receive = StoryMgr.Instance.SubShowData;
		if (sub_receive == null) {
			return;
		}

		proto.StorySubCharaInfo chr_access = sub_receive.characters[StoryMgr.Instance.SubCharaIndex];
		proto.StorySubSectionInfo sec_access = chr_access.sections[StoryMgr.Instance.SubSectionIndex];
		proto.StorySubInfo sto_access = sec_access.stories[StoryMgr.Instance.SubStoryIndex];

		proto.StorySubInfo subAccess = sec_access.stories[StoryMgr.Instance.SubStoryIndex];
		// Locked stories do not start; the unlock condition text is shown in a one-button dialog
		// instead.
		if (subAccess.IsLock())
		{
			// ロック中は開放条件をダイアログで表示する
			TSingleton<DialogMgr>.Instance.openOneBtnDialog(
				StrTable.getString(111, 10, 20),
				StrTable.convTag(subAccess.unlock_text),
				StrTable.getString(100, 0, 12),
				null,null,null,null,
				Global.LAYER.N);
			return;
		}

		// The chosen story id is stored on StoryMgr before the start request is sent.
		StoryMgr.Instance.StoryId = sto_access.story_subid;
		StoryMgr.Instance.StorySubStartSend(StoryMgr.MODE.SUB_STORY);
	}
	
	/// 戻るボタン
	private void returnBtnClick()
	{
		// retbtn keeps its default ReturnHome until SubStoryMainPanelClick sets it. ReturnHome and
		// ReturnMain both go to the home scene.
		switch (retbtn)
		{
		case State.ReturnHome:
			SimpleSceneMgr.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME);
			break;
		case State.ReturnMain:
			SimpleSceneMgr.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME);
			break;
		case State.ReturnChrList:
			inout_chrList.ChangeInOut(UI_InOut.ANIMATION.In);
			StSubSlSubList.SetActive(false);
			inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
			inout_btn_sideBtn.ChangeInOut(UI_InOut.ANIMATION.Out);
			backBtnSprite(false);
			retbtn = State.ReturnMain;
			break;
		// ReturnSub only moves the state back one level; it changes no panels.
		case State.ReturnSub:
			retbtn = State.ReturnChrList;
			break;
		}
	}

	/// 背景にキャラ画像を表示
	private void SetChrBack(int pict_id)
	{
		// キャラの立ち絵がすでに読み込み済みのキャラだったら読み込まないで帰る
		if(m_current_pict_id == pict_id){
			return;
		}

		// ロード生成
		if (m_load == null && !m_load_obj) {
			m_load_obj = true;
			// The callback stores the indicator in m_load, and its visibility follows
			// m_load_active.
			UIMgr.create2DAsync("Loading_Load02", m_loadlink, this.onCreate2DLoading, this);
		}

		if (m_card_icon == null)
		{
			// While the card is loading, further calls do not queue. The callback uses the latest
			// id recorded in m_current_pict_id.
			if(!m_load_card_icon)
			{
				m_load_card_icon = true;
				m_current_pict_id = pict_id;
				// The Card60_00 prefab is created under link_chr60; SetImage may later move it to
				// link_chr10.
				UIMgr.create2DAsync ("Card/Card60_00", link_chr60, delegate(GameObject UIobj) {
					if(UIobj == null){
						m_load_card_icon = false;
						return;
					}

					m_card_icon = UIobj.GetComponent<ui.common.PictImage>(); 

					if (m_card_icon != null) {
						m_card_icon.notifyLoadStart += this.OnLoad;
						m_card_icon.notifyLoadEnd += this.OnLoadEnd;
						SetImage(m_current_pict_id);
					}

				}, this); 
			}
		}
		else
		{
			// Once the card exists, later selections only swap the picture.
			SetImage(pict_id);
		}

		// 背景表示開始
		inout_chr.ChangeInOut(UI_InOut.ANIMATION.In);

		// Updated on every call, even while the card is still being created, so the pending
		// callback shows the most recent selection.
		m_current_pict_id = pict_id;
	}

	/// ロード生成ハンドラ
	protected void onCreate2DLoading(GameObject obj)
	{
		// A null object leaves m_load null, and m_load_obj stays set, so no second creation is
		// tried.
		m_load = obj;

		if (m_load != null) {
			m_load.SetActive(m_load_active);
		}
	}
	/// ロード開始ハンドラ
	private void OnLoad()
	{
		// Sets the flag even before the indicator exists, so it becomes visible as soon as it is
		// created.
		m_load_active = true;
		if (m_load != null) {
			m_load.SetActive(true);
		}
	}
	/// ロード終了ハンドラ
	private void OnLoadEnd()
	{
		m_load_active = false;
		if (m_load != null) {
			m_load.SetActive(false);
		}
	}

	/// 戻るボタンの画像を切り替える( true : サブパネル / false : キャラパネル )
	private void backBtnSprite(bool access)
	{
		if (!access)
		{
			btn_back.spriteName = "SideBtn_Home_00";
		}
		else
		{
			btn_back.spriteName = "SideBtn_Back_00";
		}
	}
	
	/// UISpriteに画像をセットしてUISpriteのスプライトにセットする。
	private void SetImage(int pict_id)
	{
		if(m_card_icon == null){
			return;
		}

		// -1 means no picture is assigned, so the current image is left as it is.
		if (pict_id == -1)
		{
			return;
		}

		// The 60-size icon is preferred. If its file is missing, size 10 is used with the
		// link_chr10 anchor. When no FileLoader is registered, size 60 is kept without a check.
		int size = 60;
		Transform tarLink = link_chr60;
		
		FileLoader loader = ServiceLocator<FileLoader>.Instance;
		if (loader != null) {
			string path = ui.common.PictImage.getLoadIconPath(pict_id, size);
			if (!loader.isExistFile(path)) {
				size = 10;
				tarLink = link_chr10;
			}
		}
		
		GameObject iconObject = m_card_icon.gameObject;
		// Moves the card under the anchor that matches the chosen size before the image is set.
		GameObjectMgr.setTransform( ref iconObject, tarLink);
		m_card_icon.setImage(pict_id, size);
	}
}
