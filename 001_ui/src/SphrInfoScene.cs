using System.Collections;
using UnityEngine;
using scene;

/// <summary>
/// スフィア情報シーン ("SphereInfo").
/// Shows one sphere (level, cost, skills, way to use, equip limit) over the calling scene; the
/// caller opens it with one of the Open methods and hears back through onOpen/onClose.
/// </summary>
public class SphrInfoScene : TSceneBaseBehaviourSingleton<SphrInfoScene>
{
	//---------------------------------------------------------------------------
	//! メンバ変数.
	//---------------------------------------------------------------------------
	[SerializeField]
	UITexture sphrTex;
	[SerializeField]
	UILabel nameLabel;
	[SerializeField]
	ui.sphrinfo.SphrInfoRarity rarity;
	[SerializeField]
	ui.sphrinfo.SphrInfoLevel level;
	[SerializeField]
	ui.sphrinfo.SphrInfoCost cost;
	[SerializeField]
	ui.sphrinfo.SphrInfoOverPower overPower;
	[SerializeField]
	ui.sphrinfo.SphrInfoExpBar expBar;
	[SerializeField]
	ui.sphrinfo.SphrInfoEquipLimit equipLimit;
	[SerializeField]
	ui.sphrinfo.SphrInfoSkill skill;
	[SerializeField]
	ui.sphrinfo.SphrInfoProtect passiveSkill;
	[SerializeField]
	ui.sphrinfo.SphrInfoWayToUse wayToUse;
	[SerializeField]
	ui.sphrinfo.SphrInfoProtectBtn protectBtn;
	[SerializeField]
	ui.sphrinfo.SphrInfoDecideBtn decideBtn;
	[SerializeField]
	GameObject cmnWindowParent;
	[SerializeField]
	ui.cardinfo.CardInfo_InOut[] UIInouts = new ui.cardinfo.CardInfo_InOut[0];
	[SerializeField]
	GameObject lockIcon;
	[SerializeField]
	UITexture bgTex;

	private ui.cmn.CmnWindowFusion fusionWindow;             //! 融合成ウィンドウ.

	private proto.SphrInfo _sphrInfo;
	private SphrCsvData sphrCsvData;

	/// <summary>
	/// 表示中のスフィア. Callers read is_lock/uniqid from it after the close to see a lock made here.
	/// </summary>
	public proto.SphrInfo workSphrInfo
	{
		get
		{
			return this._sphrInfo;
		}
		private set
		{
			this._sphrInfo = value;
		}
	}

	// Other name callers use for the same sphere.
	public proto.SphrInfo infoData { get { return this._sphrInfo; } }

	public System.Action onOpen;
	public System.Action onClose;

	/// <summary>
	/// onClickExp後にコールされるコールバック.融合受付への移行有無処理. falseなら移行しない
	/// </summary>
	public event System.Func<bool> onMoveExpOrEvo;

	private bool _isActive;

	/// <summary>
	/// True from Open until the last close animation has ended; back presses go to this scene
	/// while it is true.
	/// </summary>
	public bool isActive
	{
		get
		{
			return _isActive;
		}
		private set
		{
			_isActive = value;
		}
	}

	// Other names callers use for isActive.
	public bool isOpen { get { return isActive; } }
	public bool is_open { get { return isActive; } }
	public bool IS_OPEN { get { return isActive; } }
	public bool IsShow { get { return isActive; } }
	public bool isAppear { get { return isActive; } }
	public bool isInfoOpen { get { return isActive; } }
	public bool isOpenWindow { get { return isActive; } }
	public bool isOpenDetailWindow { get { return isActive; } }
	public bool isBackAccept { get { return isActive; } }
	public bool backEnable { get { return isActive; } }
	public bool bShowDlgCompose { get { return isActive; } }
	public bool IsAnimation { get { return isActive; } }
	public bool IsCapture { get { return isActive; } }
	public bool isComp { get { return isActive; } }
	public bool isInitialized { get { return isActive; } }
	public bool isSettingUIVisible() { return isActive; }

	/// <summary>
	/// Set once a fusion scene change has been asked for from this screen; taps on the inventory
	/// behind are ignored until the scene is left.
	/// </summary>
	public bool IsGoingHome
	{
		get;
		private set;
	}

	private bool _isProtectRequesting;

	public bool isProtectRequesting
	{
		get
		{
			return _isProtectRequesting;
		}
		private set
		{
			_isProtectRequesting = value;
		}
	}

	//---------------------------------------------------------------------------
	//! 関数.
	//---------------------------------------------------------------------------

	//---------------------------------------------------------------------------
	/*!
		\brief	登録されたシーン.
	*/
	//---------------------------------------------------------------------------
	protected override void registAddScenes()
	{
		base.registAddScenes();

		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			// Panels start in the out state so the screen is hidden until Open plays the in
			// animation.
			inout.ChangeInOut(UI_InOut.ANIMATION.Out);
		}
	}

	//.-------------------------------------------------------------
	/*!
		\brief	1度だけ.
	*/
	//.-------------------------------------------------------------
	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_CardInfo00", bgTex, this);

		if (this.protectBtn != null)
		{
			this.protectBtn.onChangeLock += this.onChangeLock;
		}

		// The screen is closed at start and stays hidden until one of the Open methods is called.
		Close();
		yield return null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.protectBtn != null)
		{
			this.protectBtn.onChangeLock -= this.onChangeLock;
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	戻る.
	*/
	//---------------------------------------------------------------------------
	public override void notifyBack()
	{
		base.notifyBack();
		Close();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	強化結晶ボタンActive.
	*/
	//---------------------------------------------------------------------------
	public void SetVisibleDecideBtn(bool active)
	{
		if (this.decideBtn == null)
		{
			return;
		}
		this.decideBtn.gameObject.SetActive(active);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く (デッキのスフィア).
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.DeckSphrInfo deck_sphr_info)
	{
		if (deck_sphr_info == null || deck_sphr_info.sphrid == 0)
		{
			return;
		}
		proto.SphrInfo sphr_info = new proto.SphrInfo();
		sphr_info.sphrid = deck_sphr_info.sphrid;
		sphr_info.lv = deck_sphr_info.lv;
		Open(sphr_info, is_reward: true);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く (報酬).
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.RewardInfo reward_info, bool is_reward = false, bool is_new = false)
	{
		if (reward_info == null || reward_info.reward_typeid == 0)
		{
			return;
		}
		proto.SphrInfo sphr_info = new proto.SphrInfo();
		sphr_info.sphrid = reward_info.reward_typeid;
		sphr_info.lv = reward_info.card_lv;
		// A reward is not owned yet, so it never shows the lock or fusion buttons.
		Open(sphr_info, is_reward: true, is_new: is_new);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く (スフィアID).
	*/
	//---------------------------------------------------------------------------
	public void OpenFromSphrID(int sphr_id)
	{
		if (sphr_id == 0)
		{
			return;
		}
		proto.SphrInfo sphr_info = new proto.SphrInfo();
		sphr_info.sphrid = sphr_id;
		// Only the id is known here, so the sphere is shown at level 1 in reward mode.
		sphr_info.lv = 1;
		Open(sphr_info, is_reward: true);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く (所持スフィア).
	*/
	//---------------------------------------------------------------------------
	public void Open(long unique_id)
	{
		var sphr_info = TSingleton<CardMgr>.instance.GetSphereInfo(unique_id);
		if (sphr_info != null)
		{
			Open(sphr_info, is_reward: false);
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.SphrInfo sphr_info, bool is_reward = false, bool is_new = false)
	{
		if (sphr_info == null)
		{
			return;
		}
		SphrCsvData csv = TSingleton<SphrContainer>.instance.getData(sphr_info.sphrid);
		if (csv == null)
		{
			return;
		}
		this.workSphrInfo = sphr_info;
		this.sphrCsvData = csv;
		this.IsGoingHome = false;

		// Close removes this handler again, so each open and close pair leaves one subscription.
		if (TMonoBehaviourSingleton<ui.sphrinfo.SphrInfoBackBtn>.instance != null)
		{
			TMonoBehaviourSingleton<ui.sphrinfo.SphrInfoBackBtn>.instance.onCloseFunc += Close;
		}

		if (this.nameLabel != null)
		{
			this.nameLabel.text = csv.name;
		}
		if (this.sphrTex != null)
		{
			int sphrid = csv.id;
			TextureMgr.loadSphereIconAsync(csv.pict_id, (tex) =>
			{
				// A texture that arrives after another sphere was opened is dropped.
				if (this.sphrCsvData != null && this.sphrCsvData.id == sphrid)
				{
					this.sphrTex.mainTexture = tex;
				}
			}, this);
		}
		if (this.rarity != null)
		{
			this.rarity.set(sphr_info);
		}
		if (this.equipLimit != null)
		{
			this.equipLimit.set(csv);
		}
		if (this.wayToUse != null)
		{
			this.wayToUse.set(csv);
		}
		showStage(csv, sphr_info.lv);
		if (this.expBar != null)
		{
			this.expBar.set(sphr_info);
		}

		// The level-max preview button is set for chalice spheres the player owns or has just
		// obtained; for anything else it is hidden so a previous sphere's state cannot be toggled.
		var stateBtn = TMonoBehaviourSingleton<ui.sphrinfo.SphrInfoLvMaxStateChangeBtn>.instance;
		if (stateBtn != null)
		{
			if (!is_reward || is_new)
			{
				stateBtn.SetSphrInfo(sphr_info);
			}
			else
			{
				stateBtn.gameObject.SetActive(false);
			}
		}

		if (this.protectBtn != null)
		{
			// A locked sphere shows the UNLOCK action and an unlocked one shows LOCK, so the button
			// always offers the opposite of the current state.
			this.protectBtn.setMode(sphr_info.is_lock != 0 ? ui.sphrinfo.SphrInfoProtectBtn.MODE.UNLOCK : ui.sphrinfo.SphrInfoProtectBtn.MODE.LOCK);
			this.protectBtn.gameObject.SetActive(!is_reward);
		}
		if (this.lockIcon != null)
		{
			this.lockIcon.SetActive(!is_reward && sphr_info.is_lock != 0);
		}
		if (this.decideBtn != null)
		{
			// Only chalice spheres level up or evolve, so the fusion button shows for owned ones.
			this.decideBtn.gameObject.SetActive(!is_reward && csv.isGrail());
			this.decideBtn.setMode(ui.sphrinfo.SphrInfoDecideBtn.MODE.FUSION);
		}

		this.isProtectRequesting = false;
		this.isActive = true;

		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			inout.ChangeInOut(UI_InOut.ANIMATION.In, this.OnEndOpenAnim);
		}
		// Without panels there is no animation to wait for.
		if (this.UIInouts.Length == 0)
		{
			OnEndOpenAnim();
		}
	}

	/// <summary>
	/// Level, cost, over-power and both skill texts for one stage of the sphere at level lv.
	/// </summary>
	private void showStage(SphrCsvData csv, int lv)
	{
		if (this.level != null)
		{
			this.level.set(csv.type, lv, csv.max_level);
		}
		if (this.cost != null)
		{
			this.cost.set(csv);
		}
		if (this.overPower != null)
		{
			this.overPower.set(csv, "GachaRe_SphereRarity_{0:d2}_{1:d2}");
		}
		if (this.skill != null)
		{
			this.skill.set(csv, lv);
		}
		if (this.passiveSkill != null)
		{
			this.passiveSkill.set(csv, lv);
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	レベル最大表示の切替 (SphrInfoLvMaxStateChangeBtn から).
	*/
	//---------------------------------------------------------------------------
	public void onUpdateState(ui.sphrinfo.SphrInfoLvMaxStateChangeBtn.SphrState sphrState, int evoCount)
	{
		if (this.workSphrInfo == null)
		{
			return;
		}
		SphrCsvData sphrData = TSingleton<SphrContainer>.instance.getData(this.workSphrInfo.sphrid);
		if (sphrData == null)
		{
			return;
		}

		// Early shows the sphere as it is; the other states preview the stage of the evo_id chain
		// whose evo_count is evoCount, at its maximum level. If no stage matches, the sphere's own
		// data is previewed at its maximum level.
		if (sphrState == ui.sphrinfo.SphrInfoLvMaxStateChangeBtn.SphrState.Early)
		{
			showStage(sphrData, this.workSphrInfo.lv);
			if (this.expBar != null)
			{
				this.expBar.set(this.workSphrInfo);
			}
			return;
		}

		SphrCsvData stage = sphrData;
		while (stage != null && stage.evo_count != evoCount)
		{
			stage = TSingleton<SphrContainer>.instance.getData(stage.evo_id);
		}
		if (stage == null)
		{
			stage = sphrData;
		}

		showStage(stage, stage.max_level);
		if (this.expBar != null)
		{
			// Previewed stages have no real experience, so the bar is shown full.
			this.expBar.setMax();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	強化結晶ボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickEvoAndExp()
	{
		if (this.workSphrInfo == null || this.sphrCsvData == null)
		{
			return;
		}
		bool is_lv_max = this.workSphrInfo.lv >= this.sphrCsvData.max_level;
		bool is_evo = fusion.FusionChecker.IsExistFutureEvolutionSphere(this.workSphrInfo.uniqid);

		if (this.fusionWindow == null)
		{
			UIMgr.create2DAsync("Cmn_WindowFusion", this.cmnWindowParent.transform, (createObj) =>
			{
				if (createObj == null)
				{
					return;
				}
				this.fusionWindow = createObj.GetComponent<ui.cmn.CmnWindowFusion>();
				this.fusionWindow.evo_btn_func = onClickEvoFusion;
				this.fusionWindow.exp_btn_func = onClickExpFusion;
				this.fusionWindow.mode = ui.cmn.CmnWindowFusion.MODE.SPHERE;

				this.fusionWindow.SetExpBtnActive(!is_lv_max);
				this.fusionWindow.SetEvoBtnActive(is_evo);
				this.fusionWindow.Open();
			}, null);
		}
		else
		{
			this.fusionWindow.SetExpBtnActive(!is_lv_max);
			this.fusionWindow.SetEvoBtnActive(is_evo);
			this.fusionWindow.Open();
		}
	}

	private void onClickExpFusion()
	{
		moveFusion(SCENE_ID.SCENE_CARDEXPFUSION,
			fusion.FusionChecker.IsPowerupPossible(this.workSphrInfo.uniqid, this.workSphrInfo.sphrid, true));
	}

	private void onClickEvoFusion()
	{
		moveFusion(SCENE_ID.SCENE_CARDEVOFUSION,
			fusion.FusionChecker.IsExistFutureEvolutionSphere(this.workSphrInfo.uniqid));
	}

	/// <summary>
	/// Outside the fusion scene the scene is changed, with this sphere as the base when it can be
	/// one; inside it the pool's base is replaced with this sphere and the scene goes back to its top.
	/// </summary>
	private void moveFusion(SCENE_ID scene_id, bool is_base)
	{
		if (this.fusionWindow == null || this.workSphrInfo == null)
		{
			return;
		}

		if (TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene_id)
		{
			if (onMoveExpOrEvo != null && !onMoveExpOrEvo.Invoke())
			{
				this.fusionWindow.Close();
				return;
			}

			this.IsGoingHome = true;
			if (is_base)
			{
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(scene_id, 0, this.workSphrInfo.uniqid, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 2L);
			}
			else
			{
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(scene_id, 0, 0);
			}
			return;
		}

		var pool = TSingleton<fusion.CardFusionDataPool>.instance;
		if (pool != null && is_base)
		{
			// Materials chosen for another base may not suit this sphere, so they go with it.
			if (scene_id == SCENE_ID.SCENE_CARDEXPFUSION)
			{
				pool.ClearExpBaseArray();
				pool.ClearExpMaterialArray();
				pool.ExpBaseUniqueIDArray = new long[] { this.workSphrInfo.uniqid };
			}
			else
			{
				pool.ClearEvoBaseArray();
				pool.ClearEvoMaterialArray();
				pool.EvoBaseUniqueIDArray = new long[] { this.workSphrInfo.uniqid };
			}
			pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
		}

		if (scene_id == SCENE_ID.SCENE_CARDEXPFUSION)
		{
			if (TSceneBaseBehaviourSingleton<ExpFusion>.instance != null)
			{
				TSceneBaseBehaviourSingleton<ExpFusion>.instance.moveTop();
				TSceneBaseBehaviourSingleton<ExpFusion>.instance.FusionUIUpdate();
			}
		}
		else if (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null)
		{
			TSceneBaseBehaviourSingleton<EvoFusion>.instance.MoveTopAndFusionUIUpdate();
		}

		this.fusionWindow.Close();
		Close();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	閉じる.
	*/
	//---------------------------------------------------------------------------
	public void Close()
	{
		if (TMonoBehaviourSingleton<ui.sphrinfo.SphrInfoBackBtn>.instance != null)
		{
			TMonoBehaviourSingleton<ui.sphrinfo.SphrInfoBackBtn>.instance.onCloseFunc -= Close;
		}

		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			inout.ChangeInOut(UI_InOut.ANIMATION.Out, this.OnEndCloseAnim);
		}
		if (this.UIInouts.Length == 0)
		{
			OnEndCloseAnim();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開くアニメ終了時.
	*/
	//---------------------------------------------------------------------------
	private void OnEndOpenAnim()
	{
		// Each in/out animation calls back on its own end; onOpen fires once, after the last one.
		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			if (inout.IsPlaying())
			{
				return;
			}
		}

		if (this.onOpen != null)
		{
			this.onOpen();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	閉じるアニメ終了時.
	*/
	//---------------------------------------------------------------------------
	private void OnEndCloseAnim()
	{
		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			if (inout.IsPlaying())
			{
				return;
			}
		}

		// The closing at start (PostStart) also ends here; only a screen that was open reports a close.
		if (!this.isActive)
		{
			return;
		}
		this.isActive = false;

		if (this.onClose != null)
		{
			this.onClose();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ロック変更.
	*/
	//---------------------------------------------------------------------------
	private void onChangeLock(bool isLock)
	{
		if (this.isActive == false || this.workSphrInfo == null || this.isProtectRequesting)
		{
			return;
		}

		// Requests that would not change the lock state are dropped, so a repeat tap sends nothing.
		if (isLock)
		{
			if (this.workSphrInfo.is_lock != 0)
			{
				return;
			}
			proto.SphrLockSendData sendData = new proto.SphrLockSendData();
			sendData.uniqid = this.workSphrInfo.uniqid;
			proto_cl.ProtoMgr.instance.SphrLockSend(sendData);
		}
		else
		{
			if (this.workSphrInfo.is_lock == 0)
			{
				return;
			}
			proto.SphrUnlockSendData sendData = new proto.SphrUnlockSendData();
			sendData.uniqid = this.workSphrInfo.uniqid;
			proto_cl.ProtoMgr.instance.SphrUnlockSend(sendData);
		}

		//ブロック
		this.isProtectRequesting = true;
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ロック応答.
	*/
	//---------------------------------------------------------------------------
	public void onSphrLock(proto.SphrLockReceiveData recvData, proto.CommonReceiveData common)
	{
		onLockResult(common, 1, 20);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ロック解除応答.
	*/
	//---------------------------------------------------------------------------
	public void onSphrUnlock(proto.SphrUnlockReceiveData recvData, proto.CommonReceiveData common)
	{
		onLockResult(common, 0, 21);
	}

	private void onLockResult(proto.CommonReceiveData common, sbyte is_lock, int str_sub_id)
	{
		//ブロック解除
		isProtectRequesting = false;

		// A negative result code is a server error and sends the player back to the title, leaving
		// the local lock state unchanged.
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		if (this.workSphrInfo == null)
		{
			return;
		}

		// The local data changes only after the server confirms.
		this.workSphrInfo.is_lock = is_lock;
		if (this.protectBtn != null)
		{
			this.protectBtn.setMode(is_lock != 0 ? ui.sphrinfo.SphrInfoProtectBtn.MODE.UNLOCK : ui.sphrinfo.SphrInfoProtectBtn.MODE.LOCK);
		}
		if (this.lockIcon != null)
		{
			this.lockIcon.SetActive(is_lock != 0);
		}

		string str = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, str_sub_id);
		if (string.IsNullOrEmpty(str))
		{
			return;
		}
		// The wait wall is cleared when the belt dialog closes.
		TSingleton<ScreenEffectMgr>.instance.waitWall();
		TSingleton<DialogMgr>.instance.openBeltDialog(str, () =>
		{
			TSingleton<ScreenEffectMgr>.instance.clearWaitWall();
		}, null, Global.getAnchor(Global.ANCHOR.C).transform);
	}
}
