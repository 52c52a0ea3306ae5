/*
 * Shows the detail view for one buddy card and routes from it to locking, voices, stories and
 * fusion. Every public Open overload builds or fetches a proto.BuddyInfo and ends in
 * Open(BuddyInfo), which waits for skill parameters to be cached before OpenInternal fills the
 * child widgets and plays the In animations. Close plays the Out animations, and once no panel is
 * still animating, isActive is cleared and onClose fires. A lock change sends a request, and only
 * the server reply handlers change buddyInfo.is_lock and the lock UI. The fusion window either
 * schedules a move to the exp or evo fusion scene or, when that scene is already current, rewrites
 * CardFusionDataPool in place and closes this view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using scene;

/// <summary>
/// ディーラー情報シーン.
/// </summary>
public class BuddyInfoScene : TSceneBaseBehaviourSingleton<BuddyInfoScene>
{
	//---------------------------------------------------------------------------
	//! 定数/enum.
	//---------------------------------------------------------------------------
	public enum MODE
	{
		/// <summary>
		/// Which page infoList shows; setMode gives changeInfoBtn the other value, so the button
		/// always offers the switch to the page not shown.
		/// </summary>
		STATUS,
		PROFILE,

	}

	//---------------------------------------------------------------------------
	//! メンバ変数.
	//---------------------------------------------------------------------------
	[SerializeField]
	GameObject buddyParent;
	[SerializeField]
	ui.buddyinfo.BuddyInfoLevel buddyInfoLevel;
	[SerializeField]
	ui.buddyinfo.BuddyInfoOverPower overPower;
	[SerializeField]
	ui.buddyinfo.BuddyInfoProtectBtn protectBtn;
	[SerializeField]
	ui.buddyinfo.BuddyInfoDecideBtn decideBtn;
	[SerializeField]
	ui.buddyinfo.BuddyInfoBtn changeInfoBtn;
	[SerializeField]
	ui.buddyinfo.BuddyInfoExpBar expBar;
	[SerializeField]
	ui.buddyinfo.BuddyInfoList infoList;
	[SerializeField]
	GameObject cmnWindowParent;
	[SerializeField]
	ui.cardinfo.CardInfo_InOut[] UIInouts;
	[SerializeField]
	ui.cardinfo.CardEnlargedImage enlargedImg;
	[SerializeField]
	GameObject storyBtn;
	[SerializeField]
	GameObject lockIcon;
	[SerializeField]
	UITexture bgTex;

	/// <summary>
	/// Created on the first onClickEvoAndExp and reused on later taps; it stays null until that
	/// async load calls back.
	/// </summary>
	private ui.cmn.CmnWindowFusion fusionWindow;             //! 融合成ウィンドウ.
	/// <summary>
	/// Filled by the async load in PretreatScene, so it can still be null when the first open runs,
	/// and OpenInternal checks for that.
	/// </summary>
	private ui.common.BuddyIcon30_00 buddyIcon;
	/// <summary>
	/// The voice now playing; OnUpdate polls it and stopVoice releases it and sets it back to null.
	/// </summary>
	SoundData2D voiceData;

	private proto.BuddyInfo _buddyInfo;
	/// <summary>
	/// Rebuilt on every open from the CSV voice list, keeping only positive, unique and playable
	/// IDs.
	/// </summary>
	private List<int> voiceIDList = new List<int>();
	/// <summary>
	/// Master data of the shown buddy, looked up by buddyid in OpenInternal and reloaded by
	/// onClickEvoAndExp if it is missing.
	/// </summary>
	private BuddyCsvData buddyCsvData;

	public proto.BuddyInfo buddyInfo
	{
		get
		{
			return this._buddyInfo;
		}
		private set
		{
			this._buddyInfo = value;
		}
	}

	private MODE _displayMode;

	public MODE displayMode
	{
		get
		{
			return this._displayMode;
		}
		private set
		{
			this._displayMode = value;
		}
	}

	public System.Action onOpen;
	public System.Action onClose;

	public bool[] isNew
	{
		get
		{
			return this.isnews;
		}
	}

	/// <summary>
	/// One flag per skill slot, filled by SetNewIcon; its length of 3 sets how many slots that loop
	/// checks.
	/// </summary>
	bool[] isnews = new bool[3];
	/// <summary>
	/// Goes true as soon as Open is called and false only when the close animations finish;
	/// onChangeLock ignores input while it is false.
	/// </summary>
	private bool _isActive;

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

	// 強化・進化の画面へ移ると決まったら立つ (その画面を出るまで、後ろのカード一覧の行は押されても何もしない)
	public bool IsGoingHome { get; private set; }

	/// <summary>
	/// Set after a lock or unlock request is sent, and cleared by either reply or by the next open.
	/// </summary>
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

	/// <summary>
	/// Falls back to 1 when no level widget is assigned, so callers always get a usable level cap.
	/// </summary>
	public int currentLvMaxState
	{
		get
		{
			if (buddyInfoLevel == null)
			{
				return 1;
			}
			return buddyInfoLevel.MaxLevel;
		}
	}

	/// <summary>
	/// Same fallback of 1 as currentLvMaxState when the level widget is absent.
	/// </summary>
	public int currentState
	{
		get
		{
			if (buddyInfoLevel == null)
			{
				return 1;
			}
			return buddyInfoLevel.Level;
		}
	}

	/// <summary>
	/// onClickExp後にコールされるコールバック.融合受付への移行有無処理. falseなら移行しない
	/// </summary>
	public event System.Func<bool> onMoveExpOrEvo;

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

		// Every panel is forced to the Out state at registration, so the view starts hidden until
		// Open plays In.
		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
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
		// The background loads asynchronously; the coroutine does not wait for it before setting
		// up the scene.
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_CardInfo00", bgTex, this);

		yield return StartCoroutine(PretreatScene());
	}

	private IEnumerator PretreatScene()
	{
		// データコンテナリセット
		if (TSingleton<BuddyDataContainer>.instance != null)
		{
			// Both data containers are re-initialised with null before this view reads buddy and
			// skill data from them.
			TSingleton<BuddyDataContainer>.instance.initialize(null);
		}
		if (TSingleton<SkillDataContainer>.instance != null)
		{
			TSingleton<SkillDataContainer>.instance.initialize(null);
		}

		if (buddyParent != null)
		{
			// The icon arrives in a callback, so buddyIcon is assigned later; a null result leaves
			// it unset.
			UIMgr.create2DAsync("Buddy/Buddy30_00", buddyParent.transform, (createObj) => { 
				if (createObj == null)
				{
					return;
				}
				buddyIcon = createObj.GetComponent<ui.common.BuddyIcon30_00>();
			}, null);
		}

		if (this.protectBtn != null)
		{
			// Subscribed once here and removed in OnDestroy, so lock presses reach onChangeLock
			// for the scene's lifetime.
			this.protectBtn.onChangeLock += this.onChangeLock;
		}

		// Ends setup by playing the Out animations, which leaves isActive false and fires onClose
		// if it is already set.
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
		\brief	更新.
	*/
	//---------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		// Polled every frame: once the voice is no longer valid or has ended, stopVoice releases
		// it and resets the voice button to PLAY.
		if (this.voiceData != null)
		{
			if (!this.voiceData.isValid() || this.voiceData.isEnd())
			{
				stopVoice();
			}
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
		// Back closes the enlarged image first, if it is open; only a back press with no enlarged
		// image closes the whole view.
		if (enlargedImg.isOpen())
		{
			enlargedImg.close();
		}
		else
		{
			Close();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	モード変更.
	*/
	//---------------------------------------------------------------------------
	private void setMode(MODE mode)
	{
		this.displayMode = mode;

		if (this.changeInfoBtn != null)
		{
			// The button is set to the opposite of the mode now shown, so tapping it switches
			// pages.
			switch (this.displayMode)
			{
				case MODE.STATUS:
					this.changeInfoBtn.setMode(ui.buddyinfo.BuddyInfoBtn.MODE.PROFILE);
					break;
				case MODE.PROFILE:
					this.changeInfoBtn.setMode(ui.buddyinfo.BuddyInfoBtn.MODE.STATUS);
					break;
			}
		}
		if (this.infoList != null)
		{
			// The list redraws to match the new displayMode.
			this.infoList.UpdateDisplay();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	能力ボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickStatus()
	{
		setMode(MODE.STATUS);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	プロフィールボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickProfile()
	{
		setMode(MODE.PROFILE);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	拡大ボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickEnlargedBuddy()
	{
		this.enlargedImg.open();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボイス再生ボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickPlayVoice()
	{
		playVoice();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボイス停止ボタン.
	*/
	//---------------------------------------------------------------------------
	public void onClickStopVoice()
	{
		stopVoice();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボタン.プロフィール、フォーカスストーリー.
	*/
	//---------------------------------------------------------------------------
	public void onClickJumpStoryBtn()
	{
		// Switches to the profile page and refreshes the list before asking it to scroll to the
		// story entry.
		setMode(MODE.PROFILE);
		this.infoList.focusStory();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボタン.ストーリー一覧へ飛ぶ
	*/
	//---------------------------------------------------------------------------
	public void onClickJumpBuddyStory()
	{
		// Nothing happens before a buddy has been opened.
		if (buddyCsvData == null)
		{
			return;
		}
		
		// The story menu is scheduled only when this buddy has a sub-story section; otherwise the
		// tap does nothing.
		if (TSingleton<StorySubSectionDataContainer>.instance.HasSection(buddyCsvData.id))
		{
			int section_id = TSingleton<StorySubSectionDataContainer>.instance.GetSectionId(buddyCsvData.id);
			// The scene argument pairs the sub-character story page ID with the section found for
			// this buddy.
			var arg = Utility.Param.Make((int)StoryMenu.PageID.SubCharType, section_id);
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_STORY_MENU, 0, arg);
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ストーリーがあるかどうかと
				サブストーリーが開放されてるかどうか
	*/
	//---------------------------------------------------------------------------
	public bool IsEnableStoryInfo(int buddyId)
	{
		var is_have_sub_story	= TSingleton<StorySubSectionDataContainer>.instance.HasSection(buddyId);
		var is_sub_story_open	= HomeNotificationInfoEx.IsSubStoryUnlock(TSingleton<GameMgr>.instance.NotificationInfo);
		// True only when the buddy has a sub-story section and sub-stories are unlocked;
		// OpenInternal uses it to show storyBtn.
		return is_have_sub_story && is_sub_story_open;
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
		\brief	能力プロフィール切替ボタンActive.
	*/
	//---------------------------------------------------------------------------
	public void SetVisibleInfoBtn(bool active)
	{
		if (this.changeInfoBtn == null)
		{
			return;
		}
		this.changeInfoBtn.gameObject.SetActive(active);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	強化結晶ボタンタイプ設定.
	*/
	//---------------------------------------------------------------------------
	public void SetDecideBtnType(ui.buddyinfo.BuddyInfoDecideBtn.MODE mode)
	{
		if (this.decideBtn == null)
		{
			return;
		}
		this.decideBtn.setMode(mode);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.DeckBuddyInfo tmp_buddyInfo)
	{
		if (tmp_buddyInfo == null)
		{
			return;
		}
		proto.BuddyInfo buddyInfo = new proto.BuddyInfo();
		if (tmp_buddyInfo.buddyid == 0)
		{
			// 盾を持っていない場合も考えられる
			return;
		}
		buddyInfo.buddyid = tmp_buddyInfo.buddyid;
		buddyInfo.lv = tmp_buddyInfo.lv;
		// Opened with is_reward true, so OpenInternal hides the protect and decide buttons for
		// deck entries.
		Open(buddyInfo, is_reward: true);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.RewardInfo reward_info, bool is_reward = false, bool is_new = false)
	{
		if (reward_info == null)
		{
			return;
		}
		proto.BuddyInfo buddyInfo = new proto.BuddyInfo();
		if (reward_info.reward_typeid == 0)
		{
			//盾を持っていない場合も考えられる
			return;
		}
		buddyInfo.buddyid = reward_info.reward_typeid;
		buddyInfo.lv = reward_info.card_lv;
		// A new reward passes its info to the level-cap state button; otherwise that button is
		// hidden if it is showing.
		if (is_new)
		{
			TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn>.instance.SetBuddyInfo(buddyInfo);
		}
		else if(TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn>.instance.gameObject.activeSelf)
		{
			TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn>.instance.gameObject.SetActive(false);
		}
		// is_reward is true here, so the protect and decide buttons are hidden.
		Open(buddyInfo, is_reward: true, is_new: is_reward);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void OpenFromBuddyID(int buddy_id)
	{
		proto.BuddyInfo buddy_info = new proto.BuddyInfo();
		if (buddy_id == 0)
		{
			return;
		}
		buddy_info.buddyid = buddy_id;
		// Only the ID is known, so the buddy is shown at level 1.
		buddy_info.lv = 1;
		Open(buddy_info, is_reward: true);
	}

	/// <summary>
	/// For each skill slot, the flag is set when the current level has reached that skill's release
	/// level, the new data's limit_count reaches the slot's missing-limit count and the current
	/// data's does not. Example: level 30 against release level 20, current limit 1, new limit 2
	/// and a slot needing 2 give true; a current limit of 2 gives false. The skills list is indexed
	/// 0 to 2, so it needs at least three entries.
	/// </summary>
	public void SetNewIcon(proto.BuddyInfo current_buddy_info, BuddyCsvData current_buddy_data, BuddyCsvData new_buddy_data)
	{
		var skills = TSingleton<BuddyDataContainer>.instance.GetSkills(new_buddy_data);
		for (var i = 0; i < this.isnews.Length; ++i)
		{
			int release_limit_count = skills[i].release_lv;
			int skill_release_limit_count = TSingleton<BuddyDataContainer>.instance.GetMissingLimitCount(current_buddy_data, i);
			if (current_buddy_info.lv >= release_limit_count)
			{
				//エボ先のskillを開放してるかどうか
				if (new_buddy_data.limit_count >= skill_release_limit_count && current_buddy_data.limit_count < skill_release_limit_count)
				{
					this.isnews[i] = true;
				}
				else
				{
					this.isnews[i] = false;
				}
			}
			else
			{
				this.isnews[i] = false;
			}
		}

	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void Open(long unique_id)
	{
		// Looked up by unique ID among owned cards; if none is found, the view stays as it is.
		var buddy_info = TSingleton<CardMgr>.instance.GetBuddyInfo(unique_id);
		if (buddy_info != null)
		{
			Open(buddy_info, is_reward: false);
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開く.
	*/
	//---------------------------------------------------------------------------
	public void Open(proto.BuddyInfo buddy_info, bool is_reward = false, bool is_new = false)
	{
		if (buddy_info == null)
		{
			return;
		}
		// isActive goes true at once, before the cache callback, so a Close that races the cache
		// still finds the view marked active.
		this.isActive = true;

		// スキルパラメータの取得が必要なため.
		battle.SkillParameterCacheRunner.StartBuddyInfo(new proto.BuddyInfo[] { buddy_info }, this, (result) =>
		{
			OpenInternal(buddy_info, is_reward, is_new);
		});
	}

	private void OpenInternal(proto.BuddyInfo buddy_info, bool is_reward, bool is_new )
	{
		// Close is added to the back button here and removed in Close, so each open registers it
		// once.
		TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoBackBtn>.instance.onCloseFunc += Close;

		this.buddyInfo = buddy_info;
		this.buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(this.buddyInfo.buddyid);
		// Cleared so a new open does not inherit a pending move to fusion from an earlier one.
		this.IsGoingHome = false;
		// Every open starts on the status page.
		setMode(MODE.STATUS);

		if (this.buddyIcon != null)
		{
			this.buddyIcon.setData(this.buddyCsvData);
		}
		if (this.enlargedImg != null)
		{
			this.enlargedImg.setBuddy(this.buddyCsvData.id);
		}
		if (this.buddyInfoLevel != null)
		{
			this.buddyInfoLevel.set(this.buddyInfo);
		}
		if (this.infoList != null)
		{
			this.infoList.set(this.buddyInfo);
		}
		if (this.overPower != null)
		{
			// Two-digit zero-padded placeholders: for example {0:d2} with 3 gives 03.
			this.overPower.set(this.buddyInfo, "GachaRe_BuddyRarity_{0:d2}_{1:d2}");
		}

		if (this.protectBtn != null)
		{
			// A locked card shows UNLOCK and an unlocked one shows LOCK, so the button offers the
			// action that reverses the current state.
			this.protectBtn.setMode(this.buddyInfo.is_lock != 0 ? ui.buddyinfo.BuddyInfoProtectBtn.MODE.UNLOCK : ui.buddyinfo.BuddyInfoProtectBtn.MODE.LOCK);
		}
		if (this.protectBtn != null)
		{
			// The protect button shows only for owned cards, not in reward views; lockIcon follows
			// is_lock.
			this.protectBtn.gameObject.SetActive(!is_reward);
			this.lockIcon.SetActive(this.buddyInfo.is_lock != 0);
		}

		if (this.decideBtn != null)
		{
			this.decideBtn.gameObject.SetActive(!is_reward);
			// The decide button is reset to FUSION on each open, whatever mode an earlier caller
			// set.
			this.SetDecideBtnType(ui.buddyinfo.BuddyInfoDecideBtn.MODE.FUSION);

		}
		if (this.expBar != null)
		{
			this.expBar.set(this.buddyInfo);
		}

		this.storyBtn.SetActive(IsEnableStoryInfo(this.buddyInfo.buddyid));

		this.voiceIDList.Clear();
		// Example: voices {0, 12, 12, 15}, where 15 is not playable, give a list of {12}.
		foreach (int voiceID in this.buddyCsvData.voices)
		{
			if (voiceID > 0 &&
				!this.voiceIDList.Contains(voiceID) &&
				Sound.isPlayableSound(voiceID))
			{
				this.voiceIDList.Add(voiceID);
			}
		}

		// The voice button shows only when at least one voice survived the filter.
		TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoVoiceBtn>.instance.gameObject.SetActive(this.voiceIDList.Count > 0 && true);

		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			// Each panel reports its end to OnEndOpenAnim, which fires onOpen only once no panel
			// is still playing.
			inout.ChangeInOut(UI_InOut.ANIMATION.In, this.OnEndOpenAnim);
		}

		// Clears any lock request left pending from an earlier open so the new card starts
		// unblocked.
		this.isProtectRequesting = false;
		this.isActive = true;
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	強化結晶ボタンコールバック登録.
	*/
	//---------------------------------------------------------------------------
	public void onClickEvoAndExp()
	{
		// Ignored while the deck scene exists and has input disabled.
		if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null && !TSceneBaseBehaviourSingleton<DeckSl>.instance.IsInputEnable) return;
		if (this.buddyInfo == null)
		{
			return;
		}
		// The data is reloaded when missing; if it still cannot be found, no window opens.
		if (this.buddyCsvData == null)
		{
			this.buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(this.buddyInfo.buddyid);

			if (this.buddyCsvData == null)
			{
				return;
			}

		}
		// Example: lv 50 with lv_max 50, evo_id 0 and overlimit_item 0 turn off both buttons; with
		// overlimit_item 7 the evo button turns on and isXlca is true.
		bool is_lv_max = this.buddyInfo.lv >= this.buddyCsvData.lv_max;
		bool is_overpower_max = this.buddyCsvData.evo_id == 0;
		bool is_over_limit = this.buddyCsvData.overlimit_item != 0;

		if (this.fusionWindow == null)
		{
			// On first use the window is loaded asynchronously and set up inside the callback,
			// using the flags captured above.
			UIMgr.create2DAsync("Cmn_WindowFusion", this.cmnWindowParent.transform, (createObj) =>
			{
				if (createObj == null)
				{
					return;
				}
				this.fusionWindow = createObj.GetComponent<ui.cmn.CmnWindowFusion>();
				this.fusionWindow.evo_btn_func = onClickEvoFusion;
				this.fusionWindow.exp_btn_func = onClickExpFusion;
				this.fusionWindow.mode = ui.cmn.CmnWindowFusion.MODE.BUDDY;

				this.fusionWindow.SetExpBtnActive(!is_lv_max);
				this.fusionWindow.SetEvoBtnActive(!is_overpower_max || is_over_limit);
				this.fusionWindow.isXlca = is_over_limit;

				this.fusionWindow.Open();
			}, null);
		}
		else
		{
			// Later taps reuse the window and only refresh its buttons and its over-limit flag
			// before opening it.
			this.fusionWindow.SetExpBtnActive(!is_lv_max);
			this.fusionWindow.SetEvoBtnActive(!is_overpower_max || is_over_limit);
			this.fusionWindow.isXlca = is_over_limit;
			this.fusionWindow.Open();
		}
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	閉じる.
	*/
	//---------------------------------------------------------------------------
	public void Close()
	{
		// The back button may already be gone, for example during teardown, so it is checked
		// before Close is removed from it.
		if (TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoBackBtn>.instance != null)
		{
			TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoBackBtn>.instance.onCloseFunc -= Close;
		}

		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			// Each panel reports its end to OnEndCloseAnim, which finishes the close once no panel
			// is still playing.
			inout.ChangeInOut(UI_InOut.ANIMATION.Out, this.OnEndCloseAnim);
		}
		// The enlarged image closes at once, without waiting for the panels.
		this.enlargedImg.close();
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	開くアニメ終了時.
	*/
	//---------------------------------------------------------------------------
	private void OnEndOpenAnim()
	{
		// Returns while any panel is still animating, so onOpen waits for the last one to finish.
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
		// Same wait as OnEndOpenAnim; isActive stays true until the last panel stops.
		foreach (ui.cardinfo.CardInfo_InOut inout in this.UIInouts)
		{
			if (inout.IsPlaying())
			{
				return;
			}
		}

		// Cleared only here, so lock input is accepted during the Out animation.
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
		// Lock changes are ignored when the view is not active or no buddy is shown.
		if (this.isActive == false)
		{
			return;
		}
		if (this.buddyInfo == null)
		{
			return;
		}

		// isLock is the state asked for; a request is sent only when it differs from is_lock, and
		// the local state changes only in the reply handlers.
		if (isLock)
		{
			if (this.buddyInfo.is_lock != 0)
			{
				return;
			}
			proto.BuddyLockSendData sendData = new proto.BuddyLockSendData();
			sendData.uniqid = this.buddyInfo.uniqid;
			proto_cl.ProtoMgr.instance.BuddyLockSend(sendData);
		}
		else
		{
			if (this.buddyInfo.is_lock == 0)
			{
				return;
			}
			proto.BuddyUnlockSendData sendData = new proto.BuddyUnlockSendData();
			sendData.uniqid = this.buddyInfo.uniqid;
			proto_cl.ProtoMgr.instance.BuddyUnlockSend(sendData);
		}

		//ブロック
		this.isProtectRequesting = true;
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ロック応答.
	*/
	//---------------------------------------------------------------------------
	public void onBuddyLock(proto.BuddyLockReceiveData recvData, proto.CommonReceiveData common)
	{
		//ブロック解除
		isProtectRequesting = false;

		// A negative res_code opens an error dialog that returns to the title, and the lock state
		// is left unchanged.
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// The input wall raised here is cleared in the belt dialog's callback in dispBeltWindow.
		TSingleton<ScreenEffectMgr>.instance.waitWall();

		// The local copy is updated only after the server confirms the lock.
		this.buddyInfo.is_lock = 1;

		if (this.protectBtn != null)
		{
			this.protectBtn.setMode(ui.buddyinfo.BuddyInfoProtectBtn.MODE.UNLOCK);
		}

		if (this.lockIcon != null)
		{
			this.lockIcon.SetActive(true);
		}


		// Shows a string-table message for the lock result on the belt.
		dispBeltWindow(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 20));
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ロック解除応答.
	*/
	//---------------------------------------------------------------------------
	public void onBuddyUnlock(proto.BuddyUnlockReceiveData recvData, proto.CommonReceiveData common)
	{
		//ブロック解除
		isProtectRequesting = false;

		// Same error handling as onBuddyLock: is_lock is not touched on failure.
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// Raises the same input wall as onBuddyLock; dispBeltWindow's belt dialog clears it.
		TSingleton<ScreenEffectMgr>.instance.waitWall();

		this.buddyInfo.is_lock = 0;

		if (this.protectBtn != null)
		{
			this.protectBtn.setMode(ui.buddyinfo.BuddyInfoProtectBtn.MODE.LOCK);
		}

		if (this.lockIcon != null)
		{
			this.lockIcon.SetActive(false);
		}

		dispBeltWindow(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 21));
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ベルトウィンドウ表示.
	*/
	//---------------------------------------------------------------------------
	private void dispBeltWindow(string str)
	{
		// Empty text opens no belt dialog.
		if (string.IsNullOrEmpty(str))
		{
			return;
		}

		// The dialog is anchored at the centre anchor; its callback removes the input wall.
		TSingleton<DialogMgr>.instance.openBeltDialog(str, () =>
		{
			TSingleton<ScreenEffectMgr>.instance.clearWaitWall();
		}, null, Global.getAnchor(Global.ANCHOR.C).transform);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボイス再生ボタンタッチ時.
	*/
	//---------------------------------------------------------------------------
	private void playVoice()
	{
		// Without a sound manager or any voice IDs, nothing plays.
		if (ServiceLocator<SoundMgr>.instance == null)
		{
			return;
		}
		if (this.voiceIDList.Count <= 0)
		{
			return;
		}

		// Random.Range with int arguments excludes the maximum, so with 3 voices the index is 0, 1
		// or 2.
		this.voiceData = Sound.onShotVoice(this.voiceIDList[UnityEngine.Random.Range(0, this.voiceIDList.Count)], 1f);
		if (this.voiceData == null)
		{
			return;
		}

		// The button switches to STOP only after a voice has actually started.
		TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoVoiceBtn>.instance.setMode(ui.buddyinfo.BuddyInfoVoiceBtn.MODE.STOP);
	}

	//---------------------------------------------------------------------------
	/*!
		\brief	ボイス停止.
	*/
	//---------------------------------------------------------------------------
	private void stopVoice()
	{
		// Nulled after release so OnUpdate stops polling it.
		if (this.voiceData != null)
		{
			this.voiceData.release();
			this.voiceData = null;
		}

		TMonoBehaviourSingleton<ui.buddyinfo.BuddyInfoVoiceBtn>.instance.setMode(ui.buddyinfo.BuddyInfoVoiceBtn.MODE.PLAY);
	}

	private void onClickExpFusion()
	{
		if (this.fusionWindow == null)
		{
			return;
		}
		if (this.buddyInfo == null)
		{
			return;
		}

		// From any other scene, onMoveExpOrEvo can cancel the move, which closes the window;
		// otherwise IsGoingHome is set and the exp fusion scene is scheduled.
		if (TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)SCENE_ID.SCENE_CARDEXPFUSION)
		{
			if (onMoveExpOrEvo != null && !onMoveExpOrEvo.Invoke())
			{
				this.fusionWindow.Close();
				return;
			}

			this.IsGoingHome = true;
			if (fusion.FusionChecker.IsBuddyPowerupPossible(this.buddyInfo.uniqid, this.buddyInfo.buddyid))
			{
				// When this buddy can be powered up, its uniqid is passed as the scene argument;
				// otherwise the argument is 0.
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_CARDEXPFUSION, 0, this.buddyInfo.uniqid, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 3L);
			}
			else
			{
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_CARDEXPFUSION, 0, 0);
			}
		}
		else
		{
			// Already in the exp fusion scene: the shared pool is rewritten in place instead of
			// changing scenes.
			if (TSingleton<fusion.CardFusionDataPool>.instance != null)
			{
				if (fusion.FusionChecker.IsBuddyPowerupPossible(this.buddyInfo.uniqid, this.buddyInfo.buddyid))
				{
					// The exp base list is replaced with this buddy alone, and the base type is
					// set to BUDDY.
					TSingleton<fusion.CardFusionDataPool>.instance.ClearExpBaseArray();
					TSingleton<fusion.CardFusionDataPool>.instance.ExpBaseUniqueIDArray = new long[] { this.buddyInfo.uniqid };
					TSingleton<fusion.CardFusionDataPool>.instance.BaseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
					
					//タイプを同じにする
					fusion.CardFusionDataPool instance = TSingleton<fusion.CardFusionDataPool>.instance;
					// The index only advances when nothing was removed, so after
					// RemoveExpMaterial(i) the next element, now at i, is checked too; a material
					// that is neither a buddy nor a buddy exp card clears the whole material list
					// and ends the loop.
					for (var i = 0; i < instance.ExpMaterialList.Count;)
					{
						if (!instance.ExpMaterialList[i].isBuddy)
						{
							if (!instance.ExpMaterialList[i].isCard)
							{
								instance.ClearExpMaterialArray();
								break;
							}
							if (!TSingleton<CardMgr>.instance.isBuddyExpMaterialCard(instance.ExpMaterialList[i].cardId))
							{
								instance.ClearExpMaterialArray();
								break;
							}
						}

						// The card being levelled cannot also be its own material, so its entry is
						// dropped.
						if (instance.ExpMaterialList[i].uniqId == buddyInfo.uniqid)
						{
							instance.RemoveExpMaterial(i);
							continue;
						}
						i++;
					}

					// The fusion UI is refreshed only when that scene is on top.
					if (TSceneBaseBehaviourSingleton<ExpFusion>.instance != null && TSceneBaseBehaviourSingleton<ExpFusion>.instance.IsTop())
					{
						TSceneBaseBehaviourSingleton<ExpFusion>.instance.FusionUIUpdate();
					}
				}

				// The exp fusion scene is brought to the top even when no powerup is possible.
				if (TSceneBaseBehaviourSingleton<ExpFusion>.instance != null)
				{
					TSceneBaseBehaviourSingleton<ExpFusion>.instance.moveTop();
				}
			}

			// Both the fusion window and this view close after the pool update.
			this.fusionWindow.Close();
			Close();
		}

	}


	/// <summary>
	/// Previews a chosen level-cap state: Early shows the current level, and the other states show
	/// the lv_max of the evolution stage whose limit_count matches limitCount. Example: A evolves
	/// to B (limit 1), which evolves to C (limit 2); with limitCount 2, B fails both checks, C
	/// matches, and C's lv_max is shown. If no stage matches, the current buddy's data is kept.
	/// </summary>
	public void onUpdateState(ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState buddyState, int limitCount)
	{
		if (this.buddyInfo == null)
		{
			return;
		}
		BuddyCsvData buddyData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(this.buddyInfo.buddyid);
		if (buddyData == null)
		{
			return;
		}

		int lvmax = 0;

		if (buddyState != ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState.Early)
		{
			var evo_bdd_csv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyData.evo_id);
			if (evo_bdd_csv != null && limitCount == evo_bdd_csv.limit_count)
			{
				buddyData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(evo_bdd_csv.id);
			}
			else
			{
				while (evo_bdd_csv != null)
				{
					if (limitCount == evo_bdd_csv.limit_count)
					{
						buddyData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(evo_bdd_csv.id);
						break;
					}
					evo_bdd_csv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(evo_bdd_csv.evo_id);
				}
			}
			// A matched stage whose data cannot be loaded stops the preview.
			if(buddyData == null)
			{
				return;
			}

		}

		switch (buddyState)
		{
			case ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState.Early:
				lvmax = this.buddyInfo.lv;
				break;
			case ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMax:
			case ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState.LevelMaxPlus1:
			default:
				lvmax = buddyData.lv_max;
				break;
		}


		if (this.buddyInfoLevel != null)
		{
			this.buddyInfoLevel.set(lvmax, buddyData.lv_max);
		}

		if (this.infoList != null)
		{
			this.infoList.set(buddyData);
			// setMode runs after the list gets the new data so that the redraw uses it, then the
			// list scrolls to the skills.
			setMode(MODE.STATUS);
			this.infoList.focusSkill();
		}

		if (this.overPower != null)
		{
			this.overPower.set(buddyData, "GachaRe_BuddyRarity_{0:d2}_{1:d2}");
		}

		if (this.expBar != null)
		{

			// Preview states show a full exp bar; Early shows the real exp of the owned buddy.
			if (buddyState != ui.buddyinfo.BuddyInfoLvMaxStateChangeBtn.BuddyState.Early)
			{
				this.expBar.setMax();
			}
			else
			{
				this.expBar.set(this.buddyInfo);
			}
		}
	}


	private void onClickEvoFusion()
	{
		if (this.fusionWindow == null)
		{
			return;
		}
		if (this.buddyInfo == null)
		{
			return;
		}

		// Mirrors onClickExpFusion, but checks for a future evolution rather than a possible
		// powerup.
		if (TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)SCENE_ID.SCENE_CARDEVOFUSION)
		{
			if (onMoveExpOrEvo != null && !onMoveExpOrEvo.Invoke())
			{
				this.fusionWindow.Close();
				return;
			}

			this.IsGoingHome = true;
			if (fusion.FusionChecker.IsExistFutureEvolutionBuddy(this.buddyInfo.uniqid))
			{
				// When a future evolution exists, its uniqid is passed as the scene argument;
				// otherwise the argument is 0.
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_CARDEVOFUSION, 0, this.buddyInfo.uniqid, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 3L);
			}
			else
			{
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_CARDEVOFUSION, 0, 0);
			}
		}
		else
		{
			if (TSingleton<fusion.CardFusionDataPool>.instance != null)
			{
				if (fusion.FusionChecker.IsExistFutureEvolutionBuddy(this.buddyInfo.uniqid))
				{
					// Both the evo base and the evo materials are cleared before this buddy
					// becomes the only base.
					TSingleton<fusion.CardFusionDataPool>.instance.ClearEvoBaseArray();
					TSingleton<fusion.CardFusionDataPool>.instance.ClearEvoMaterialArray();
					TSingleton<fusion.CardFusionDataPool>.instance.EvoBaseUniqueIDArray = new long[] { this.buddyInfo.uniqid };
					TSingleton<fusion.CardFusionDataPool>.instance.BaseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
				}

				if (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null)
				{
					// The evo scene is moved to the top and refreshed whether or not the pool was
					// changed.
					TSceneBaseBehaviourSingleton<EvoFusion>.instance.MoveTopAndFusionUIUpdate();
				}
			}

			// Both the fusion window and this view close after the pool update.
			this.fusionWindow.Close();
			Close();
		}

	}
}
