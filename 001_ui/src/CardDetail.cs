using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カード詳細
/// </summary>
public class CardDetail : TSceneBaseBehaviourSingleton<CardDetail> {

	#region 定数
	/// <summary>
	/// 更新タイプ
	/// </summary>
	private enum UPDATE_TYPE {
		Hide = 0,
		In,
		Show,
		Out,
		None,
	}

	//	表示フェイズ
	private enum STAT_PHASE {
		STATUS,		//	ステータス画面
		PROFILE,	//	プロフィール画面
	}

	/// <summary>
	/// 左下ボタンタイプ
	/// </summary>
	public enum BackButtonType {
		None,
		Return,		//	戻る
		Close,		//	閉じる
		Next,		//	次へ
	}

	/// <summary>
	/// 決定ボタンタイプ
	/// </summary>
	public enum DecisionButtonType {
		None,
		Ok,			//  OK
		GachaAgain,	//  続けて引く
	}

	private enum LOCK_PHASE {
		LOCK,
		UNLOCK,
	}

	#endregion

	#region ローカル変数
	[SerializeField] private GameObject backBtn;
	private UIButtonMessage backBtnMessage;
	private UISprite backBtnSprite;
	[SerializeField] private GameObject switchBtn;
	private UIButtonMessage switchBtnMessage;
	private UISprite switchBtnSprite;
	[SerializeField] private GameObject lockBtn;
	private UIButtonMessage lockBtnMessage;
	private UISprite lockBtnSprite;
	[SerializeField] private GameObject decisionBtn;
	[SerializeField] private UIButtonMessage decisionBtnMessage;
	[SerializeField] private UISprite decisionBtnSprite;
	private CardInfo_InOut[] cardInfoInOutArray = null;
	//	表示フェイズ
	private STAT_PHASE statePhase = STAT_PHASE.STATUS;
	//	反転ボタンで切り替えるモードのスクリプト
	private CardInfo_Status cardInfoStatus = null;
	private CardInfo_Profile cardInfoProfile = null;
	private CardInfo_Author_Voicer cardInfoAuthorVoicer = null;
	private CardInfo_Background cardInfoBackground = null;
	private CardInfo_Protect cardInfoProtect = null;
	//	カードアイコン
	private GameObject cardIconObject;
	private ui.common.CardIcon10_00 cardIcon10_00 = null;
	private UIButtonMessage cardIconButtonMessage = null;
	//	ウィジェットの色
	private WidgetChildColorChange widgetChildColorChange = null;


	private UPDATE_TYPE updateType = UPDATE_TYPE.None;
	private System.Action callbackEvent = null;
	private System.Action gachaAgainCallback;
	private int inoutCount = 0;

	/// <summary>
	/// This is derived from card_info.is_lock in setParam, where 1 means locked. setParamFromCardID
	/// always treats the card as unlocked.
	/// </summary>
	private CardDetail.LOCK_PHASE param_lock = CardDetail.LOCK_PHASE.UNLOCK;
	private proto.CardInfo card_info;
	private List<System.Action> update_callback_stack = new List<System.Action>();

	#region 表示オブジェクト
	[SerializeField] private GameObject cardInfoWindow = null;
	private GameObject statusObject = null;
	private GameObject profileObject = null;
	private Transform clipListTransform = null;
	#endregion

	#region カードマスター参照 拡大版
	[SerializeField] private GameObject enlarged = null;
	private Transform LinkCardIcon = null;
	private CardImage_Enlarged enlargedCardImage = null;
	#endregion

	#region カードエフェクト
	[SerializeField] private UI_InOut CardTxture;
	#endregion

	#region ステータス
	[SerializeField] private UISprite Rarity;

	[SerializeField] private CardStatusInfoDisplay cardInfoDisplay;
	#endregion
	
	#region ボイスボタン
	private Transform VoiceBtnTransform;
	private UIButtonMessage VoiceBtnMessage;
	private UISprite VoiceBtnSprite;
	#endregion

	#region ビューワー操作
	private UILabel labelLoyNum;
	private UISprite[] Anm_LoyGages;
	private int LoyGage = 0;
	private float AddHeight = 0f;
	#endregion

	#region カード通知
	private GameObject gameObject_NoticeWindow = null;
	#endregion

	#region 音声
	private SoundData2D soundData2D = null;
	private List<int> voices_id_list = new List<int>();
	#endregion

	#endregion

	#region プロパティ
	/// <summary>
	/// 非表示中
	/// </summary>
	/// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
	public bool IsHidden {
		get {
			// Hide is set only by initWindow and by the final close callback. None is the value
			// before initWindow runs, so IsHidden is false until then.
			return (updateType == CardDetail.UPDATE_TYPE.Hide) ? true : false;
		}
	}
	public event System.Action window_open_end_callback;
	public event System.Func<bool> window_prev_close_callback;

	/// <summary>
	/// UI_InOutListを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private CardInfo_InOut[] UI_InOutList {
		get {
			//	キャッシュ
			if(null == cardInfoInOutArray) {
				//	見つける
				cardInfoInOutArray = FindObjectsOfType(typeof(CardInfo_InOut)) as CardInfo_InOut[];
			}
			return cardInfoInOutArray;
		}// end get
	}// end UI_InOutList


	public ARTHUR_TYPE arthurType { get; private set; }

	public JOB_TYPE jobType { get; private set; }
	#endregion// end プロパティ


	#region UI関連
	#region [1] 戻る/閉じる/次へ[左下]
	/// <summary>
	/// ボタンメッセージを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UIButtonMessage BackBtnMessage {
		get {
			//	キャッシュ
			if(null == backBtnMessage && null != backBtn) {
				//	見つける
				backBtnMessage = backBtn.GetComponentInChildren<UIButtonMessage>();
			}
			return backBtnMessage;
		}// end get
	}// BackBtnMessage

	/// <summary>
	/// ボタンのレンダラを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UISprite BackBtnSprite {
		get {
			//	キャッシュ
			if(null == backBtnSprite && null != backBtn) {
				//	見つける
				backBtnSprite = backBtn.GetComponentInChildren<UISprite>();
			}
			return backBtnSprite;
		}// end get
	}// BackBtnSprite
	#endregion


	#region [2] 切り替え/ステータス/プロフィール[左下]
	/// <summary>
	/// ボタンメッセージを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UIButtonMessage SwitchBtnMessage {
		get {
			//	キャッシュ
			if(null == switchBtnMessage && null != switchBtn) {
				//	見つける
				switchBtnMessage = switchBtn.GetComponentInChildren<UIButtonMessage>();
			}
			return switchBtnMessage;
		}// end get
	}// SwitchBtnMessage

	/// <summary>
	/// ボタンのレンダラを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UISprite SwitchBtnSprite {
		get {
			//	キャッシュ
			if(null == switchBtnSprite && null != switchBtn) {
				//	見つける
				switchBtnSprite = switchBtn.GetComponentInChildren<UISprite>();
			}
			return switchBtnSprite;
		}// end get
	}// SwitchBtnSprite
	#endregion


	#region [3] ロック/アンロック[左中]
	/// <summary>
	/// ボタンメッセージを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UIButtonMessage LockBtnMessage {
		get {
			//	キャッシュ
			if(null == lockBtnMessage && null != lockBtn) {
				//	見つける
				lockBtnMessage = lockBtn.GetComponentInChildren<UIButtonMessage>();
			}
			return lockBtnMessage;
		}// end get
	}// LockBtnMessage

	/// <summary>
	/// ボタンのレンダラを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private UISprite LockBtnSprite {
		get {
			//	キャッシュ
			if(null == lockBtnSprite && null != lockBtn) {
				//	見つける
				lockBtnSprite = lockBtn.GetComponentInChildren<UISprite>();
			}
			return lockBtnSprite;
		}// end get
	}// LockBtnSprite
	#endregion


	#region [ステータス] "×５"ステータス情報テキスト
	/// <summary>
	/// ステータス情報取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private CardInfo_Status CardInfoStatus {
		get {
			//	キャッシュ
			if(null == cardInfoStatus && null != CardInfoStatus_Object) {
				//	見つける
				Transform statusNode = CardInfoStatus_Object.transform.Find("Status");
				if(null != statusNode) {
					cardInfoStatus = statusNode.gameObject.GetComponent<CardInfo_Status>();
				}
			}
			return cardInfoStatus;
		}// end get
	}// end CardInfoStatus
	#endregion


	#region [プロフィール]
	/// <summary>
	/// プロフィール
	/// </summary>
	/// <value>インスタンスの参照</value>
	private CardInfo_Profile CardInfoProfile {
		get {
			//	キャッシュ
			if(null == cardInfoProfile && null != CardInfoProfile_Clip_List) {
				//	見つける
				ui.common.CtrlClipItem[] clipItems = CardInfoProfile_Clip_List.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach(var clipItem in clipItems) {
					// The child clip items are matched by exact name, and the component is added
					// at runtime rather than found. Renaming "ListItem01" to "ListItem03" in the
					// prefab leaves these properties null.
					if(0 == clipItem.gameObject.name.CompareTo("ListItem01")) {
						cardInfoProfile = clipItem.gameObject.AddComponent<CardInfo_Profile>();
						break;
					}
				}
			}
			return cardInfoProfile;
		}// end get
	}// end CardInfoProfile
	#endregion

	#region [作者・ボイス]
	/// <summary>
	/// 作者ボイス取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private CardInfo_Author_Voicer CardInfoAuthorVoicer {
		get {
			//	キャッシュ
			if(null == cardInfoAuthorVoicer && null != CardInfoProfile_Clip_List) {
				//	見つける
				ui.common.CtrlClipItem[] clipItems = CardInfoProfile_Clip_List.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach(var clipItem in clipItems) {
					if(0 == clipItem.gameObject.name.CompareTo("ListItem02")) {
						cardInfoAuthorVoicer = clipItem.gameObject.AddComponent<CardInfo_Author_Voicer>();
						break;
					}
				}
			}
			return cardInfoAuthorVoicer;
		}// end get
	}// end CardInfoAuthorVoicer
	#endregion

	#region [背景]
	/// <summary>
	/// 背景テキスト取得
	/// </summary>
	/// <value>インスタンスの参照 </value>
	private CardInfo_Background CardInfoBackground {
		get {
			//	キャッシュ
			if(null == cardInfoBackground && null != CardInfoProfile_Clip_List) {
				//	見つける
				ui.common.CtrlClipItem[] clipItems = CardInfoProfile_Clip_List.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach(var clipItem in clipItems) {
					if(0 == clipItem.gameObject.name.CompareTo("ListItem03")) {
						cardInfoBackground = clipItem.gameObject.AddComponent<CardInfo_Background>();
						break;
					}
				}
			}
			return cardInfoBackground;
		}// end get
	}// end CardInfoBackground
	#endregion


	#region [カードアイコン]
	/// <summary>
	/// カードアイコンを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private GameObject CardIcon {
		get {
			return cardIconObject;
		}// end get
	}// end CardIcon

	/// <summary>
	/// カードアイコンを取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private ui.common.CardIcon10_00 CardIcon10_00 {
		get {
			//	キャッシュ
			if(null == cardIcon10_00 && null != CardIcon) {
				//	見つける
				cardIcon10_00 = cardIconObject.GetComponentInChildren<ui.common.CardIcon10_00>();
			}
			return cardIcon10_00;
		}// end get
	}// end CardIcon10_00

	/// <summary>
	/// カードアイコンのメッセージを取得
	/// </summary>
	/// <value>カードアイコンのメッセージへの参照</value>
	private UIButtonMessage CardIconButtonMessage {
		get {
			//	キャッシュ
			if(null == cardIconButtonMessage && null != CardIcon) {
				//	見つける
				cardIconButtonMessage = cardIconObject.AddComponent<UIButtonMessage>();
			}
			return cardIconButtonMessage;
		}// end get
	}// end CardIconButtonMessage
	#endregion


	#region　[ウィジェットの色]
	/// <summary>
	/// ウィジェットの色取得
	/// </summary>
	/// <value>インスタンスの参照</value>
	private WidgetChildColorChange Widget_ChildColorChange {
		get {
			//	キャッシュ
			if(null == widgetChildColorChange && null != cardInfoWindow) {
				//	見つける
				widgetChildColorChange = cardInfoWindow.GetComponent<WidgetChildColorChange>();
			}

			return widgetChildColorChange;
		}// end get
	}// end　Widget_ChildColorChange
	#endregion


	#endregion


	#region カード詳細プロパティ
	public System.Action OnSwitchCallback {
		set {
			callbackEvent = value;
		}
	}// end OnSwitchCallback

	public System.Action OnGachaAgainCallback {
		set {
			gachaAgainCallback = value;
		}
	}// end OnGachaAgainCallback
	#endregion

	#region 表示と非表示のＵＩ
	//	表示関係のコンポーネント
	private GameObject CardInfoStatus_Object {
		get {
			if(null == statusObject && null != cardInfoWindow) {
				Transform curTransform = cardInfoWindow.transform.Find("Anm_Card/CardInfo_Status");
				if(null != curTransform) {
					statusObject = curTransform.gameObject;
				}
			}
			return statusObject;
		}
	}
	
	private GameObject CardInfoProfile_Object {
		get {
			if(null == profileObject && null != cardInfoWindow) {
				//	見つける
				Transform curTransform = cardInfoWindow.transform.Find("Anm_Card/CardInfo_Profile");
				if(null != curTransform) {
					profileObject = curTransform.gameObject;
				}
			}
			return profileObject;
		}
	}

	private Transform CardInfoProfile_Clip_List {
		get {
			if(null == clipListTransform && null != CardInfoProfile_Object) {
				//	見つける
				Transform curTransform = profileObject.transform.Find("ClipList");
				if(null != curTransform) clipListTransform = curTransform;
			}
			return clipListTransform;
		}
	}

	//	カード拡大リンク
	private Transform link_card {
		get {
			if(null == LinkCardIcon && null != cardInfoWindow) {
				//	見つける
				LinkCardIcon = cardInfoWindow.transform.Find("Anm_Card/Link_Card");
			}
			return LinkCardIcon;
		}
	}
	#endregion

	#region カード拡大

	/// <summary>
	/// カード拡大取得
	/// </summary>
	/// <value></value>
	private CardImage_Enlarged EnlargedCardImage {
		get {
			if(null == enlargedCardImage && null != enlarged) {
				enlargedCardImage = enlarged.GetComponent<CardImage_Enlarged>();
			}
			return enlargedCardImage;
		}// end get
	}// end EnlargedCardImage

	#endregion

	#region カードボイス
	//	ボイス再生ボタン
	private Transform VoiceBtn {
		get {
			if(null == VoiceBtnTransform) {
				VoiceBtnTransform = cardInfoWindow.transform.Find("Anm_Card/CardInfo_Status/VoiceBtn");
			}
			return VoiceBtnTransform;
		}// end get
	}// end VoiceBtn

	/// <summary>
	/// ボイスボタンのメッセージ取得
	/// </summary>
	/// <value></value>
	private UIButtonMessage Voice_ButtonMessage {
		get {
			if(null == VoiceBtnMessage && null != VoiceBtn) {
				//	見つける
				VoiceBtnMessage = VoiceBtnTransform.GetComponent<UIButtonMessage>();
			}
			return VoiceBtnMessage;
		}// end get
	}// end VoiceButtonMessage

	/// <summary>
	/// ボイスボタンのスプライトを取得
	/// </summary>
	/// <value></value>
	private UISprite Voice_BtnSprite {
		get {
			if(null == VoiceBtnSprite && null != VoiceBtn) {
				//	見つける
				VoiceBtnSprite = VoiceBtnTransform.GetComponentInChildren<UISprite>();
			}
			return VoiceBtnSprite;
		}// end get
	}// end VoiceBtnSprite
	#endregion

	#region ビューワー操作
	/// <summary>
	/// ロイヤリティテキスト
	/// </summary>
	/// <value></value>
	private UILabel Label_LoyNum {
		get {
			if(null == labelLoyNum) {
				Transform curTrans = cardInfoWindow.transform.Find("Anm_Card/Label_LoyNum");
				if(null != curTrans) {
					labelLoyNum = curTrans.GetComponent<UILabel>();
				}
			}
			return labelLoyNum;
		}// end get
	}// end Label_LoyNum

	/// <summary>
	/// ロイヤリティゲージスプライトを取得
	/// </summary>
	/// <value></value>
	private UISprite[] Anm_LoyGage
	{
		get
		{	
			if(null == Anm_LoyGages) {
				Transform loyGageNode = cardInfoWindow.transform.Find("Anm_Card/Anm_LoyGage");
				if(null != loyGageNode) {
					Anm_LoyGages = loyGageNode.GetComponentsInChildren<UISprite>();
				}
				
			}
			return Anm_LoyGages;
		}// end get
	}// end Anm_LoyGage

	#endregion

	#region データアクセサー
	/// <summary>
	/// カードインフォマーションを取得
	/// </summary>
	/// <value></value>
	public proto.CardInfo CardInfo {
		get {
			return card_info;
		}// end get
	}// end CardInfo
	#endregion

	#region 初期化/破棄
	protected override void Awake ()
	{
		base.Awake ();
		//
		if(null == TSingleton<battle.BattlePluginMgr>.instanceNoCreate) {
			// The battle plugin manager is created here only when it is missing. OnDestroy
			// releases whatever instance exists at that point.
			TSingleton<battle.BattlePluginMgr>.instance.initialize(BATTLE5_MODE.TEAMBATTLE);
		}
		//	UIMgr(2D)
		UIMgr.create2DAsync("Card/Card10_00", link_card, (GameObject ui) => {
			//  UI拡縮の制御を受けられるよう作成
			cardIconObject = ui;
			if(null != cardIconObject) {
				WidgetChildColorChange childColorChange = cardIconObject.GetComponent<WidgetChildColorChange>();
				// The icon's own colour-change component is removed, so only the window's
				// WidgetChildColorChange drives the widget colours.
				if(null != childColorChange) Destroy(childColorChange);
				prepCardIcon();
			}
		}, this);
        
        if(null != ServiceLocator<SoundMgr>.instance) {
            ServiceLocator<SoundMgr>.instance.bindCpks(TSingleton<CpkFileDataContainer>.instance.getCpkFileNameList(CpkFileType.CARD_VOICE));
        }
	}// end Awake

	/// <summary>
	/// first update前の一度のみ呼ばれます
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		//	背景
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_CardInfo00", "CardInfo_Window/Anm_Card/Bg_CardInfo00", this);

		//	カードエフェクト
		if(null != CardTxture) {
			CardTxture.gameObject.SetActive(false);
		}

		if(null != EnlargedCardImage) {
			//	カード拡大
			enlargedCardImage.HideImage();
		}// end if

		#region 事前解放処理
		//	カードデータコンテナ
		if(null != TSingleton<CardDataContainer>.instance) {
			// initialize(null) runs only when the container already exists. The createInstance
			// accessor is used on an instance that has just been checked.
			TSingleton<CardDataContainer>.instance.initialize(null);
		}
		//	スキルデータコンテナ
		if(null != TSingleton<SkillDataContainer>.instance) {
			TSingleton<SkillDataContainer>.instance.initialize(null);
		}
		#endregion

		//	ウィンドウを初期化
		initWindow();
	}// end Start

	/// <summary>
	/// Update
	/// </summary>
	protected override void Update ()
	{
		base.Update();
		if(null != soundData2D) {
			// Once playback ends or the handle becomes invalid, it is released and the button goes
			// back to play.
			if(!soundData2D.isValid() || soundData2D.isEnd()) {
				stopVoice();
			}
		}
    }// end Update

	protected override void OnDestroy() {
		if(null != cardInfoProtect) GameObject.Destroy(cardInfoProtect.gameObject);

		if(null != cardIconObject) {
			Destroy(cardIconObject);
			cardIconObject = null;
		}
		if(null != gameObject_NoticeWindow) {
			Destroy(gameObject_NoticeWindow);
			gameObject_NoticeWindow = null;
		}

        ServiceLocator<CardEnlargedImageMgr>.delete();

        // This unbinds the same card-voice file list that Awake bound. Unlike Awake, it does not
        // check that SoundMgr exists.
        foreach(string fileName in TSingleton<CpkFileDataContainer>.instance.getCpkFileNameList(CpkFileType.CARD_VOICE)) {
            ServiceLocator<SoundMgr>.instance.unbindCpk(fileName);
        }

		if(null != TSingleton<battle.BattlePluginMgr>.instance) {
			TSingleton<battle.BattlePluginMgr>.instance.release();
		}
		base.OnDestroy();
	}// end OnDestroy
	#endregion

	#region 更新
    /// <summary>
    /// 更新タイプ変更
    /// </summary>
    /// <param name="update">Update.</param>
    private void ChangeUpdate(CardDetail.UPDATE_TYPE update) {
		//	何もしない
		if(updateType == update) {
			return;
		}

		// Leaving Out runs the queued switch callbacks before the new state takes effect, so a
		// callback added by closeWindow fires once the close finishes, or when another state
		// replaces Out. The queue is then cleared so each callback runs only once.
		switch(updateType) {
		case UPDATE_TYPE.Out:
			//	すでに送られていたらキャンセルする
			foreach(var func in update_callback_stack) {
				func();
			}
			update_callback_stack.Clear();
			break;
		}// 		switch(updateType) {

		//	移行
		updateType = update;

		switch(updateType) {
		case CardDetail.UPDATE_TYPE.In:
			// inoutCount is shared by openCallback and closeCallback and must be reset here. Each
			// CardInfo_InOut reports once, and the transition finishes when the count reaches the
			// array length.
			inoutCount = 0;
			if(null != UI_InOutList) {
				foreach(var inout in cardInfoInOutArray) {
					// LoyGage is passed as the index, so openWindow must store it before this
					// state change.
					inout.ChangeInOutWithIndex(UI_InOut.ANIMATION.In, LoyGage, openCallback);
				}

				if(null != Widget_ChildColorChange) {
					widgetChildColorChange.updateWidgetList(true);
				}
			} else {
				// With no CardInfo_InOut instances, openCallback runs at once. Its null check
				// skips the count test, so the window moves straight to Show.
				openCallback();
			}
			break;
		case CardDetail.UPDATE_TYPE.Out:
			inoutCount = 0;
			if(null != UI_InOutList) {
				if(null != Widget_ChildColorChange) {
					widgetChildColorChange.updateWidgetList(true);
				}
				
				foreach(var inout in cardInfoInOutArray) {
					inout.ChangeInOut(UI_InOut.ANIMATION.Out, closeCallback);
				}
			} else {
				// With no instances, closeCallback moves straight to Hide in the same way.
				closeCallback();
			}
			break;
		}// end switch(updateType)
	}// end ChangeUpdate

	/// <summary>
	/// 初期化
	/// </summary>
	public void initWindow()
	{
		gameObject_NoticeWindow = null;
		//	非表示
		setInOutActive(false);
		//	非表示状態
		updateType = UPDATE_TYPE.Hide;
    }// end initWindow

	/// <summary>
	/// In/Outインスタンスの有効切り替え
	/// </summary>
	/// <param name="active">有効無効ステータス</param>
	private void setInOutActive(bool active) {
		if(null == UI_InOutList) return;
		foreach(var obj in cardInfoInOutArray) {
			obj.gameObject.SetActive(active);
		}// end foreach
	}// end setInOutActive

	/// <summary>
	/// ステータス画面切替
	/// </summary>
	/// <param name="active">表示フラグ</param>
	private void setStatusActive(bool active) {
		if(null != CardInfoStatus_Object) {
			CardInfoStatus_Object.SetActive(active);
		}// end if
	}// end setStatusActive

	/// <summary>
	/// プロフィール画面切替
	/// </summary>
	/// <param name="active">表示フラグ</param>
	private void setProfileActive(bool active) {
		if(null != CardInfoProfile_Object) {
			CardInfoProfile_Object.SetActive(active);
		}// end if
    }// end setProfileActive

	/// <summary>
	/// プロフィールをセット
	/// </summary>
	/// <param name="_card_info">カードインフォマーション</param>
	/// <param name="is_new">新規アイコンの表示を行うか否か。</param>
	/// <param name="arthurType">このカードに設定しているアーサーのタイプ。。</param>
	public void setParam(proto.CardInfo _card_info, bool is_new = false, ARTHUR_TYPE arthurType = ARTHUR_TYPE.NULL, JOB_TYPE jobType = JOB_TYPE.NULL)
	{

        // Param
        card_info = _card_info;
		this.arthurType = arthurType;
		this.jobType = jobType;


        setInOutActive(true);
		setStatusActive(true);
		setProfileActive(true);
		
		//	カードパラメータ
		setCardParam(_card_info, is_new);
		//	ステータス
		cardInfoDisplay.SetCardStatus(_card_info, this.arthurType, this.jobType);

		setStatusParam(_card_info, this.arthurType);

		//	プロフィール
		setProfileParam(_card_info.cardid, _card_info.love);
		//	著者・ボイス
		setAuthorVoicerParam(_card_info.cardid);
		//	背景
		setBackgroundParam(_card_info.cardid);
		//	ロック状態
		param_lock = (1 == _card_info.is_lock) ? CardDetail.LOCK_PHASE.LOCK : CardDetail.LOCK_PHASE.UNLOCK;

        //  通常のパラメータセット終了後の共通処理
        afterSetParam();
    }// end setParam

	/// <summary>
	/// プロフィールをセット
	/// </summary>
	/// <param name="card_id">カードID</param>
	/// <param name="is_new">新規アイコンの表示を行うか否か。</param>
	public void setParamFromCardID(int card_id, bool is_new = false)
	{
		//	プロパティに格納
		card_info = null;
		
		setInOutActive(true);
		setStatusActive(true);
		setProfileActive(true);
		//	カードパラメータ
		setCardParamFromCardID(card_id, is_new);
		
		cardInfoDisplay.SetCardStatus(card_id);
		
		//	ステータス
		setStatusParamFromCardID(card_id);
		//	プロフィール
		setProfileParam(card_id, 0);
		//	著者・ボイス
		setAuthorVoicerParam(card_id);
		//	背景
		setBackgroundParam(card_id);
		//	ロック状態
		param_lock = CardDetail.LOCK_PHASE.UNLOCK;
        

        afterSetParam();
    }
    //-----------------------------------------------------------------------    
    /// <summary>
    /// 通常のパラメータセット終了後の共通処理
    /// </summary>
    private void afterSetParam() {
        // レイアウトのリセット
        {
            // リストのアイテムを再計算
            setCtrlClip();
            // スクロール内のアイテム配置を最善の見栄えになるよう再配置
            resetCtrlClipPos();
        }

        //	ボタンの初期化
        prepProfileBtn();

        switch(param_lock) {
        case CardDetail.LOCK_PHASE.LOCK:
            prepUnLockBtn();
            break;
        case CardDetail.LOCK_PHASE.UNLOCK:
            prepLockBtn();
            break;
        }

        prepBackBtn();

        // The first setInOutActive(true) in setParam lets the parameters be written into active
        // objects. Here the visibility is restored, so while hidden the objects are switched off
        // again.
        setInOutActive(!IsHidden);
        // The page that was last viewed is kept across setParam calls, and only openWindow's
        // showStatus resets it.
        setStatusActive(STAT_PHASE.STATUS == statePhase);
        setProfileActive(STAT_PHASE.PROFILE == statePhase);
    }

	/// <summary>
	/// ウィンドウ表示
	/// </summary>
	public bool openWindow(DecisionButtonType decisionButtonType = DecisionButtonType.None, bool viewerUIActive = true, int loyGage = 0, BackButtonType backButtonType = BackButtonType.Return)
	{
		// Opening is only allowed from Hide. A call while the window is showing or animating
		// returns false and changes nothing.
		if(!IsHidden) {
			//	表示中なので実行しない
			return false;
		}

		//	ロイヤリティ
		LoyGage = loyGage;

		//	決定ボタン
		if(decisionBtn != null) {
			switch(decisionButtonType) {
			case CardDetail.DecisionButtonType.None:
				decisionBtn.SetActive(false);
				break;
			case DecisionButtonType.Ok:
				decisionBtn.SetActive(true);
				decisionBtnSprite.spriteName = "SideBtn_Ok_10";
				prepDecisionBtn();
				break;
			case DecisionButtonType.GachaAgain:
				decisionBtn.SetActive(true);
				decisionBtnSprite.spriteName = "SideBtn_GachaAgain_00";
				prepAgainBtn();
				break;
			}
			
		}
		//	ビューワーUI
		if(lockBtn != null) {
			lockBtn.SetActive(viewerUIActive);
		}
		
		//	左下ボタン
		if(BackBtnSprite != null) {
			switch(backButtonType) {
			case CardDetail.BackButtonType.None:
				backBtn.SetActive(false);
				break;
			case BackButtonType.Return:
				backBtn.SetActive(true);
				BackBtnSprite.spriteName = "SideBtn_Back_00";
				break;
			case BackButtonType.Close:
				backBtn.SetActive(true);
				BackBtnSprite.spriteName = "SideBtn_Close_00";
				break;
			case BackButtonType.Next:
				backBtn.SetActive(true);
				BackBtnSprite.spriteName = "SideBtn_Next_00";
				break;
			}
		}// end if
		
		//	ステータスを表示する
		showStatus();
		
		
		//	カード保護データ送受信コンポーネントの貼り替え
		if(cardInfoProtect != null) {
			Destroy(cardInfoProtect);
			cardInfoProtect = null;
		}
		
		if(null != card_info) {
			cardInfoProtect = gameObject.AddComponent<CardInfo_Protect>();
			if(cardInfoProtect != null) {
				cardInfoProtect.Init(card_info);
			}
		}
		
		//	表示処理に移行
		ChangeUpdate(UPDATE_TYPE.In);
		return true;
	}// end openWindow
	
	/// <summary>
	/// カードパラメータセット
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="_card_info">カードインフォマーション</param>
	/// <param name="isNew">新規アイコンの表示を行うか否か。</param>
	private bool setCardParam(proto.CardInfo _card_info, bool isNew) {
		// If the icon component cannot be found, the icon object is destroyed and no rarity or
		// voice data is set for this card.
		if(CardIcon10_00 == null) {
			if(null != cardIconObject) {
				Destroy(cardIconObject);
				cardIconObject = null;
			}

			return false;
		}
		//	カードアイコンのパラメータ設定
		cardIcon10_00.setDataFromCardInfo(_card_info);
		cardIcon10_00.setNewIconVisibleForCardInfoWindow(isNew);

		if(null != EnlargedCardImage) {
			//	拡大カード用テクスチャの参照に使うID
			enlargedCardImage.setCardID(_card_info.cardid);
		}// end if

		//	マスターデータのパラメータ設定
		CardCsvData csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(_card_info.cardid);
		//	レアリティ
		Rarity.spriteName = string.Format("CardInfo_Rarity_{0:d2}", csvdata.rarity);

		setVoiceData(csvdata);

		return true;
	}// end setCardParam

	/// <summary>
	/// カードパラメータセット
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="CardID">カードID</param>
	/// <param name="isNew">新規アイコンの表示を行うか否か。</param>
	private bool setCardParamFromCardID(int CardID, bool isNew)
	{
		if(CardIcon10_00 == null) {
			if(null != cardIconObject) {
				Destroy(cardIconObject);
				cardIconObject = null;
			}
			
			return false;
		}

		
		//	カードアイコンのパラメータ設定
		cardIcon10_00.setDataFromID(CardID);
		cardIcon10_00.setNewIconVisibleForCardInfoWindow(isNew);
		
		if(null != EnlargedCardImage) {
			//	拡大カード用のテクスチャの参照に使うID
			enlargedCardImage.setCardID(CardID);
		}// end if
		
		//	マスターデータのパラメータ設定
		CardCsvData csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(CardID);
		//	レアリティ
		Rarity.spriteName = string.Format("CardInfo_Rarity_{0:d2}", csvdata.rarity);
		
		setVoiceData(csvdata);
		
		return true;
	}// end setCardParamFromCardID

	/// <summary>
	/// ステータス情報
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="_card_info">カードインフォマーション</param>
	/// <param name="arthurType">アーサーのタイプ</param>
	public bool setStatusParam(proto.CardInfo _card_info, ARTHUR_TYPE arthurType)
	{
		if(CardInfoStatus == null) {
			return false;
		}
		
		//	設定
		return cardInfoStatus.setStatusData(_card_info, arthurType);
	}// end setStatusParam

	/// <summary>
	/// ステータス情報
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="CardID">カードID</param>
	public bool setStatusParamFromCardID(int CardID) {
		if(CardInfoStatus == null) {
			return false;
		}
		
		//	設定
		return cardInfoStatus.setStatusDataFromCardID(CardID);
	}

	/// <summary>
	/// プロフィールをセット
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="_card_id"> カードID</param>
	/// <param name="_loy_data">ロイヤリティデータ</param>
	private bool setProfileParam(int _card_id, int _loy_data)
	{
		if(CardInfoProfile == null) {
			return false;
		}
		
		if(!cardInfoProfile.setProfileData(_card_id, _loy_data)) {
			return false;
		}
		
		// The profile height is stored, and the author and background items are shifted by it.
		// This means setProfileParam must run before setAuthorVoicerParam and setBackgroundParam.
		AddHeight = cardInfoProfile.image_height;
		return true;
	}// end setProfileParam
	
	private bool setAuthorVoicerParam(int _card_id) {
		if(CardInfoAuthorVoicer == null) {
			return false;
		}
		
		if(!cardInfoAuthorVoicer.setAuthorVoicerData(_card_id)) {
			return false;
		}
		//	「作者・ボイス」ボタンのY座標を決定
		CardInfoAuthorVoicer.AddHeight(AddHeight);
		return true;
	}// end setAuthorVoicerParam

	/// <summary>
	/// 背景テキストをセット
	/// </summary>
	/// <returns><c>true</c> 成功, <c>false</c> 失敗</returns>
	/// <param name="_card_id">カードID</param>
	private bool setBackgroundParam(int _card_id) {
		if(CardInfoBackground == null) {
			return false;
		}
		
		if(!cardInfoBackground.setBackgroundData(_card_id)) {
			return false;
		}
		
		//	「背景」ボタンのY座標を決定
		CardInfoBackground.AddHeight(AddHeight);
		return true;
	}// end setBackgroundParam

	/// <summary>
	/// カードステータス制御クリップの処理
	/// </summary>
	private void setCtrlClip()
	{
		if (CardInfoProfile_Clip_List == null) {
			return;
		}
		
		ui.common.CardInfo_CtrlClip ctrlClip = CardInfoProfile_Clip_List.GetComponent<ui.common.CardInfo_CtrlClip>();
		if(null != ctrlClip) {
			ctrlClip.reCalc();
		}
	}// end setCtrlClip

	// The profile balloon (its clip list) has stopped scrolling.
	public bool is_balloon_scroll_finish
	{
		get
		{
			if (CardInfoProfile_Clip_List == null) {
				return true;
			}
			ui.common.CardInfo_CtrlClip ctrlClip = CardInfoProfile_Clip_List.GetComponent<ui.common.CardInfo_CtrlClip>();
			return ctrlClip == null || ctrlClip.isScrollStop();
		}
	}

	public void resetCtrlClipPos()
	{
		if (CardInfoProfile_Clip_List == null) {
			return;
		}

		ui.common.CardInfo_CtrlClip ctrlClip = CardInfoProfile_Clip_List.GetComponent<ui.common.CardInfo_CtrlClip>();
		if(null != ctrlClip) {
			ctrlClip.resetPosition();
		}
	}// end resetCtrlClipPos

	//	表示状態を戻す
	public void showStatusButton()
	{
		if(!IsBtnAble()) return;
		showStatus();
	}// end showStatusButton

	/// <summary>
	/// ステータス画面表示
	/// </summary>
	public void showStatus()
	{
		setStatusActive(true);
		setProfileActive(false);
		statePhase = STAT_PHASE.STATUS;
		//	ボタンの切り替え
		prepProfileBtn();
	}// end showStatus

	/// <summary>
	/// リンクカードのボタン切り替え
	/// </summary>
	private void prepProfileBtn()
	{
		if(SwitchBtnMessage != null) {
			switchBtnMessage.target = gameObject;
			switchBtnMessage.functionName = "showProfileButton";
		}// end if
		
		if(SwitchBtnSprite != null) {
			switchBtnSprite.spriteName = "SideBtn_CardInfo_00";
		}// end if
	}// end prepProfileBtn

	//	表示状態を戻す
	public void showProfileButton()
	{
		if(!IsBtnAble()) return;
		showProfile();
	}// end showProfileButton

	/// <summary>
	/// プロフィール画面表示
	/// </summary>
	public void showProfile()
	{
		setStatusActive(false);
		setProfileActive(true);
		statePhase = STAT_PHASE.PROFILE;
		//	ボタンの切り替え
		prepStatusBtn();
	}// end showProfile

	/// <summary>
	/// リンクカードのボタン切り替え
	/// </summary>
	private void prepStatusBtn()
	{
		if(SwitchBtnMessage != null) {
			switchBtnMessage.target = gameObject;
			switchBtnMessage.functionName = "showStatusButton";
		}// end if
		
		if(SwitchBtnSprite != null) {
			switchBtnSprite.spriteName = "SideBtn_CardInfo_01";
		}// end if
	}// end prepStatusBtn

	/// <summary>
	/// ロックボタン
	/// </summary>
	private void prepLockBtn()
	{
		if(LockBtnMessage != null) {
			lockBtnMessage.target = gameObject;
			lockBtnMessage.functionName = "lockCardData";
		}
		if(null != LockBtnSprite) {
			lockBtnSprite.spriteName = "SideBtn_Lock_00";
		}
	}

	/// <summary>
	/// ロック
	/// </summary>
	public void lockCardData()
	{
		if(!IsBtnAble()) return;
		if(null == card_info) return;
		if(null == cardInfoProtect) return;

		// The flag is changed locally before the request is sent. The reply handler updates the
		// icon and the button, and on an error it shows the message and puts is_lock back.
		if(0 == card_info.is_lock) {
			//	フラグの変更
			card_info.is_lock = 1;
			cardInfoProtect.Send(card_info, onLockReceive);
		}
	}
	
	/// <summary>
	/// ロックを解除ボタン
	/// </summary>
	private void prepUnLockBtn()
	{
		if(LockBtnMessage != null) {
			lockBtnMessage.target = gameObject;
			lockBtnMessage.functionName = "unlockCardData";
		}
		if(null != LockBtnSprite) {
			lockBtnSprite.spriteName = "SideBtn_Lock_01";
		}
	}

	/// <summary>
	/// ロック解除
	/// </summary>
	public void unlockCardData()
	{
		if(!IsBtnAble()) return;
		if(null == card_info) return;
		if(null == cardInfoProtect) return;

		// This mirrors lockCardData: it acts only when the card is currently locked, so a repeated
		// press after success does nothing.
		if(1 == card_info.is_lock) {
			//	フラグの変更を行う
			card_info.is_lock = 0;
			cardInfoProtect.Send(card_info, onUnLockReceive);
		}
	}

	/// <summary>
	/// ロック完了
	/// </summary>
	/// <param name="errorCode">エラーコード</param>
	private void onLockReceive(string errorCode)
	{
		// An empty or null code means success. Any other string is shown as is in the belt.
		if(!string.IsNullOrEmpty(errorCode)) {
			//	エラー表示-セーブ失敗
			card_info.is_lock = 0;
			createBelt(errorCode);
		} else {
			//	アイコンを更新
			UpdateCardIcon();
			//	完了表示
			createBelt(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 0));
			//	ボタンを戻す
			prepUnLockBtn();
		}
	}// end onLockReceive

	/// <summary>
	/// ロック解除完了
	/// </summary>
	/// <param name="errorCode">エラーコード</param>
	private void onUnLockReceive(string errorCode)
	{
		if(!string.IsNullOrEmpty(errorCode)) {
			//	エラー表示-セーブ失敗
			card_info.is_lock = 1;
			createBelt(errorCode);
		} else {
			//	アイコンを更新
			UpdateCardIcon();
			//  表示
			createBelt(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 1));
			//	ボタンを戻す
			prepLockBtn();
		}
	}// end onUnLockReceive

	/// <summary>
	/// ガチャ引き直し
	/// </summary>
	private void gachaAgain() {
		if(!IsBtnAble()) return;
		//	再度ガチャシーンへ行く
		if(gachaAgainCallback != null) {
			gachaAgainCallback();
		}
	}// end gachaAgain
	
	/// <summary>
	/// もう一回引き直すボタン
	/// </summary>
	private void prepAgainBtn() {
		decisionBtnMessage.target = gameObject;
		decisionBtnMessage.functionName = "gachaAgain";
	}// end prepAgainBtn
	
	/// <summary>
	/// ウィンドウをしまうボタン
	/// </summary>
	private void prepDecisionBtn() {
		decisionBtnMessage.target = gameObject;
		decisionBtnMessage.functionName = "closeWindow";
	}// end prepDecisionBtn

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void closeWindow()
	{
		if(!IsBtnAble()) return;
		
		// The handler can veto the close by returning false. The switch callback is only queued
		// after the veto check passes.
		if(null != window_prev_close_callback) {
			if(false == window_prev_close_callback()) {
				return;
			}
		}
		
		if(callbackEvent != null) {
			// The switch callback runs only when the state leaves Out, so it waits until the close
			// animation has finished.
			update_callback_stack.Add(callbackEvent);
		}

		ChangeUpdate(CardDetail.UPDATE_TYPE.Out);
	}// end closeWindow

	private void prepBackBtn()
	{
		if(BackBtnMessage != null) {
			backBtnMessage.target = gameObject;
			backBtnMessage.functionName = "closeWindow";
		}// end if
		
		if(BackBtnSprite != null) {
			// This always sets the back sprite, which replaces any Close or Next sprite that
			// openWindow chose before the last setParam call.
			backBtnSprite.spriteName = "SideBtn_Back_00";
		}// end if
	}// end prepBackBtn

	/// <summary>
	/// コマンドなどの生成が終わったら呼んでもらう
	/// </summary>
	private void openCallback()
	{
		++inoutCount;
		//	ボタン
		if(null != UI_InOutList) {
			// With three CardInfo_InOut objects, the first two callbacks return here and the third
			// goes on to Show. An empty array means any single call passes.
			if(inoutCount < cardInfoInOutArray.Length) {
				//	まだならば戻す
				return;
			}
		}

		//	コールバック実行
		if(window_open_end_callback != null){
			window_open_end_callback();
		}
		
		//	画面表示状態に移行
		ChangeUpdate(CardDetail.UPDATE_TYPE.Show);
	}// end openCallback

	/// <summary>
	/// カード拡大から離れた後にできるようにする
	/// </summary>
	private void closeCallback()
	{
		//	カード拡大の終了
		if(null != EnlargedCardImage) {
			EnlargedCardImage.ChangeEnlargedEnd();
		}// end if
		
		++inoutCount;
		if(null != UI_InOutList) {
			// The enlarged view is ended on every callback, but the window only hides and reaches
			// Hide after the last CardInfo_InOut reports.
			if(inoutCount < cardInfoInOutArray.Length) {
				//	戻す
				return;
			}
		}

		if(null != UI_InOutList) {
			//	非表示にする
			foreach(var inout in cardInfoInOutArray) {
				inout.ChangeHide();
			}
		}
	
		//	非表示状態に移行する
		ChangeUpdate(CardDetail.UPDATE_TYPE.Hide);
	}// end closeCallback
	#endregion

	#region ボタン関係
	/// <summary>
	/// ボタンの有効検査
	/// </summary>
	private bool IsBtnAble() {
		// Every button handler checks this, so presses during In, Out or Hide are ignored. This
		// also stops a second lock request while the window is in transition.
		return updateType == CardDetail.UPDATE_TYPE.Show;
	}// end IsBtnAble

	/// <summary>
	/// カードアイコンのタッチで拡大
	/// </summary>
	public void enlargedCard()
	{
		//	ボタン効かない
		if(!IsBtnAble()) return;
		//	自身が取得できない場合は出さない
		if(null == EnlargedCardImage) return;
		//	カードテクスチャを出していないので戻る
		if(!enlargedCardImage.ChangeEnlargedStart(cardFilterIn, cardFilterOut, prepCardIcon)) return;
	}// end enlargedCard
	
	/// <summary>
	/// カードにエフェクトをつり下げる
	/// </summary>
	public void cardFilterIn()
	{
		//	カードエフェクトの存在を確認する
		if(null != CardTxture) {
			//	起動していなかった場合は有効にする
			if(!CardTxture.gameObject.activeSelf) {
				CardTxture.gameObject.SetActive(true);
			}// end if
			//	エフェクト表示
			CardTxture.ChangeInOut(UI_InOut.ANIMATION.In);
		}// end if
	}// end CardFilterIn
	
	/// <summary>
	/// カードエフェクトを終了する
	/// </summary>
	public void cardFilterOut()
	{
		//	カードエフェクトの存在を確認する
		if(null != CardTxture) {
			//	エフェクト非表示
			CardTxture.ChangeInOut(UI_InOut.ANIMATION.Out);
		}// end if
		
	}// end CardFilterOut
	
	/// <summary>
	/// カードの設定を調整
	/// </summary>
	public void prepCardIcon()
	{
		if(CardIconButtonMessage != null) {
			cardIconButtonMessage.target = gameObject;
			cardIconButtonMessage.functionName = "enlargedCard";
		}
	}// and prepCardIcon

	/// <summary>
	/// 終了を保証するバナーを生成
	/// </summary>
	/// <param name="errorCode">メッセージを入れる</param>
	private void createBelt(string errorCode) {
		//  エラーがない場合は戻る
		string message = errorCode;
		if(string.IsNullOrEmpty(message)) {
			return;
		}

		//	表示物を作って
		UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) => {
			if(null == obj) {
				return;
			}
			// A z of -1 places the belt in front of the window content.
			obj.transform.localPosition = new Vector3(0f, 0, -1f);
			ui.cmn.CmnBeltWindow winComponent = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			
			//	コンポーネントの取得時点で取れていない
			if(winComponent == null) {
				Destroy(obj);
				return;
			}
			
			//	文字を設定
			winComponent.SetText(message);
			winComponent.attr_DeletedWithAnimationEnd = true;
			//	もし、既に出していたものがあったら削除
			if(null != gameObject_NoticeWindow) {
				Destroy(gameObject_NoticeWindow);
			}
			gameObject_NoticeWindow = obj;
		}, this);
	}// end createBelt

	/// <summary>
	/// カードの攻撃をとる
	/// </summary>
	/// <returns>The attack.</returns>
	/// <param name="card_id">Card_ID.</param>
	private int GetCardAttack(int card_id) {
		if(null != TSingleton<CardDataContainer>.instance) {
			CardCsvData csv = TSingleton<CardDataContainer>.instance.getCardCsvData(card_id);
			if(csv != null) {
				return csv.param_init.atkp;
			}
		}
		return 0;
	}// end GetCardAttack
	#endregion

	#region 変更時のアップデート
	/// <summary>
	/// カードが帰ってきたら、データベースを更新する
	/// </summary>
	private void UpdateCardInfo() {
		if(card_info != null && null != TSingleton<CardMgr>.instance) {
			TSingleton<CardMgr>.instance.updateCardInfo(card_info);
		}// end if
	}// end UpdateCardInfo

	/// <summary>
	/// カードアイコンの更新
	/// </summary>
	private void UpdateCardIcon() {
		// This refreshes the icon after the server accepts a lock change, so the icon's lock
		// marker follows card_info.is_lock.
		if(card_info != null && null != CardIcon10_00) {
			//	必要となるiconの更新
			cardIcon10_00.setDataFromCardInfo(card_info);
		}// end if
	}// end UpdateCardIcon
	#endregion

	#region 音声
	/// <summary>
	/// 音声データをセット
	/// </summary>
	/// <returns><c>true</c> 音声あり, <c>false</c> 音声なし</returns>
	/// <param name="_csv">Csv.</param>
	private bool setVoiceData(CardCsvData _csv) {
		//	念のため、停止処置を行う
		stopVoice();
		// 
		voices_id_list.Clear();
		if(null == _csv.voices) {
			VoiceBtn.gameObject.SetActive(false);
			return false;
		}

		for(int i = 0; i < _csv.voices.Length; ++i) {
			// Ids of zero or below are skipped, duplicates are dropped, and only ids Sound reports
			// as playable are kept. For voices {5, 0, 5, 7}, the list becomes {5, 7} if both are
			// playable.
			if(_csv.voices[i] <= 0) continue;
			if(voices_id_list.Contains(_csv.voices[i])) continue;
			if(Sound.isPlayableSound(_csv.voices[i])) {
				voices_id_list.Add(_csv.voices[i]);
			}
		}

		// The voice button is hidden when no id remains. The method still returns true in that
		// case, and returns false only when the voices array is null.
		VoiceBtn.gameObject.SetActive((voices_id_list.Count > 0));
		return true;
	}// end setVoiceData

	/// <summary>
	/// ボイスを再生する
	/// </summary>
	public void playVoice() {
		if(null != ServiceLocator<SoundMgr>.instance && voices_id_list.Count > 0) {
            // Random.Range with int arguments excludes the maximum, so the index is always valid.
            // With two ids it returns 0 or 1.
            int voice_id = voices_id_list[Random.Range(0, voices_id_list.Count)];
            if(0 < voice_id) {
                soundData2D = ServiceLocator<SoundMgr>.instance.playVoice(voice_id, 1);
                if(null != soundData2D) {
                    //	チェンジした先のボタン
                    prepStopBtn();
                }
            }
		}
	}// end playVoice

	/// <summary>
	/// ボイスを停止する
	/// </summary>
	public void stopVoice() {
		if(null != soundData2D) {
			//	解放
			soundData2D.release();
			soundData2D = null;
		}// end if

		//	再生ボタンに戻す
		prepPlayBtn();
	}// end stopVoice

	/// <summary>
	/// プレイボタンに調整
	/// </summary>
	private void prepPlayBtn()
	{
		if(Voice_ButtonMessage != null) {
			Voice_ButtonMessage.target = gameObject;
			Voice_ButtonMessage.functionName = "playVoice";
		}// end if
		
		if(Voice_BtnSprite != null) {
			VoiceBtnSprite.spriteName = "CardInfo_VoiceBtn_00";
		}// end if
	}// end prepPlayBtn

	/// <summary>
	/// ストップボタンに調整
	/// </summary>
	private void prepStopBtn()
	{
		if(Voice_ButtonMessage != null) {
			Voice_ButtonMessage.target = gameObject;
			Voice_ButtonMessage.functionName = "stopVoice";
		}// end if

		if(Voice_BtnSprite != null) {
			VoiceBtnSprite.spriteName = "CardInfo_VoiceBtn_00";
		}// end if

	}// end prepStopBtn
	#endregion


    #region NotifyBack
    public override void notifyBack() {
        switch(updateType) {
        case CardDetail.UPDATE_TYPE.Show:
            // enlargedCardImage is the cached field and is not fetched here, so it must already
            // have been set through EnlargedCardImage, as Start does. The back action first leaves
            // the enlarged view, and only a second back closes the window.
            if(enlargedCardImage.isEnlarged()) {
                enlargedCardImage.ChangeEnlargedEnd();
            } else {
                closeWindow();
            }
            break;
        }
    }
    #endregion NotifyBack
}// end CardDetail
