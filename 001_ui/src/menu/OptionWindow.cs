/*
 * Drives the options screen: it loads saved local settings and server-side option flags into
 * toggles, sliders and a navigator label, and it edits local copies while the window is open.
 * DoInitialize asynchronously builds five helper windows, and DoOpen/DoClose subscribe and
 * unsubscribe the handlers around each showing. Closing goes through OnCloseButton, which first
 * writes PlayerPrefs and then lets sendChecker push changed navigator, push and game flags to the
 * server one request at a time. Each success callback commits its value and calls sendChecker
 * again until nothing differs, and then the window closes. On a failed response, onError puts the
 * controls back to the stored values and shows an error dialog.
 */
using UnityEngine;

namespace menu {
	public class OptionWindow : ui.cmn.CmnWindowBase {
		/// <summary>
		/// PlayerPrefs key for the hint toggle; DoOpen reads it with default 1, so a missing key
		/// shows hints as On.
		/// </summary>
		public static readonly string SAVE_IS_SHOW_HINT_VALUE_NAME = "IsShowHint";
		public static readonly string SAVE_IS_CONFIRM_BURSTSKILL_VALUE_NAME = "IsConfirmBurstSkill";

		/// <summary>
		/// Each of these enums is cast from or to a toggle-group index, so member order must match
		/// the button order in the group (On = 0, Off = 1).
		/// </summary>
		public enum Volume {
			On,
			Off,
		}

		public enum Stamp {
			On,
			Off,
		}

		public enum PushNotice {
			On,
			Off,
		}

		public enum AvatarNotice {
			Storage,
			Anytime,
		}

		public enum ArthurNotice {
			Allow,
			Prohibit,
		}

		public enum Hint {
			On,
			Off,
		}

		public enum BurstSkillConfirm {
			On,
			Off,
		}

		public enum Group {
			Base,
			Model,
			Sound,
			/// <summary>
			/// Trailing member, so its value (3) is the count of the groups above it.
			/// </summary>
			sizeof_Group,
		}

		/// <summary>
		/// Indexed by tab toggle index in OnChangeGroup; it needs an entry for every tab button.
		/// </summary>
		[SerializeField] private UnityEngine.GameObject[] tabGroupParent;

		[SerializeField] private UISlider seVolumeSlider;
		[SerializeField] private UISlider voiceVolumeSlider;
		[SerializeField] private UISlider bgmVolumeSlider;

		[SerializeField] private ui.common.ToggleGroup volumeButtonGroup;
		[SerializeField] private ui.common.ToggleGroup stampMuteButtonGroup;
		[SerializeField] private ui.common.ToggleGroup pushNoticeButtonGroup;
		[SerializeField] private ui.common.ToggleGroup hintButtonGroup;
		[SerializeField] private ui.common.ToggleGroup burstskillConfirmButtonGroup;
		[SerializeField] private ui.common.ToggleGroup tabGroup;
		[SerializeField] private ui.common.ToggleGroup avatarButtonGroup;
		[SerializeField] private ui.common.ToggleGroup arthurButtonGroup;
		[SerializeField] private ui.common.ToggleGroup tabFonts;

		[SerializeField] private LOW_GROUP lowGrp = default;
		// アバターナビ選択
		[SerializeField] private UILabel selectedNaviLabel;

		[System.Serializable]
		protected struct LOW_GROUP {
			public UnityEngine.GameObject obj;
			public UIButton soundsDLBtn;
			public ui.common.SpriteLabelColorChange soundsDLBtnChange;
			public UIButton dlBtn;
			public ui.common.SpriteLabelColorChange dlBtnChange;
		}

		[SerializeField] private UnityEngine.Color disableColor = UnityEngine.Color.gray;
		[SerializeField] private UnityEngine.Color enableColor = UnityEngine.Color.white;
		[SerializeField] private UISprite[] avatarFonts;
		[SerializeField] private UISprite[] arthurFonts;

		/// <summary>
		/// Mirrors the Volume toggle (index 0 means sound on) and is applied to Sound again in
		/// DoClose.
		/// </summary>
		private bool isEnableSound = true;

		private ui.cmn.CmnWindow02 soundDownloadConfirmWindow = null;
		private ui.cmn.CmnWindow06 naviChangeErrorWindow = null;
		private ui.cmn.CmnWindow02 bridgeOpenConfirmWindow = null;
		// アバターナビ選択
		private ui.cmn.CmnTextPickerWindow naviSelectWindow = null;
		/// <summary>
		/// Local working copy of the push option flag; sendChecker compares it with GameMgr's
		/// stored value to decide whether to send.
		/// </summary>
		private int pushFlag = 0;
		/// <summary>
		/// Local working copy of the game option bit flags, edited by OnChangeAvatar and
		/// OnChangeArthur and sent by sendChecker when it differs from the stored flags.
		/// </summary>
		private int gameFlag = 0;
		/// <summary>
		/// Both values are positions in unlockNaviIDArray, not navigator IDs; a difference between
		/// them means a navigator change is still unsent.
		/// </summary>
		private int selectedNaviIndex = 0;
		private int prevNaviIndex = 0;
		private int[] unlockNaviIDArray = null;

		private ui.cmn.CmnWindow03 shareCodeWindow = null;
		private proto.ShareCodePublishReceiveData shareCode = null;

		/// <summary>
		/// While the share code window is visible and a code is held, the body text is rebuilt
		/// every frame so the remaining time counts down.
		/// </summary>
		void Update() {
			if (this.shareCodeWindow != null &&
				this.shareCodeWindow.gameObject.activeSelf &&
				this.shareCode != null) {
				// Remaining seconds are clamped at zero; for example expire_time 1000 with a
				// server time of 940 gives 60, and 1100 gives 0 rather than -100.
				int leftSec = System.Math.Max(0, this.shareCode.expire_time - (int)Global.UnixTime.ToUnixTime(TSingleton<SVTime>.instance.GetNow()));
				string strLimit = Global.convIntToTime(leftSec, false, false, true, true);
				string def = this.shareCode.inviteid;
				string key = this.shareCode.code;

				// inviteid is shown as three comma-separated groups of three characters, so it
				// must be at least nine characters long; the code uses its first eight characters
				// as two groups of four with no separator.
				string strPart_1 = string.Format("{0},{1},{2}", def.Substring(0, 3), def.Substring(3, 3), def.Substring(6, 3));
				string strPart_2 = string.Format("{0}{1}", key.Substring(0, 4), key.Substring(4, 4));

				string strText = StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 1, 4, strPart_1, strPart_2, strLimit);
				this.shareCodeWindow.SetBodyText(strText);
			}
		}

		/// <summary>
		/// Five helper windows are requested, each with its own InitWait, and every path of each
		/// callback calls InitWaitEnd once, including a null result. Each created window is
		/// deactivated until something opens it. The method returns true without waiting for the
		/// callbacks.
		/// </summary>
		protected override bool DoInitialize() {
			this.InitWait();
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) => {
				if (go == null) {
					this.InitWaitEnd();
					return;
				}
				soundDownloadConfirmWindow = go.GetComponent<ui.cmn.CmnWindow02>();
				if (soundDownloadConfirmWindow != null) {
					soundDownloadConfirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 1));
					soundDownloadConfirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
					soundDownloadConfirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
					// The download choice starts the full sound download but does not close this
					// confirm window itself.
					soundDownloadConfirmWindow.onLeftButtonFunc += () => {
						// sound追加DL
						ServiceLocator<SoundMgr>.instance.download4ChangeMode(SoundMgr.DOWNLOAD_SOUND_MODE.ALL);
					};
					soundDownloadConfirmWindow.onRightButtonFunc += () => {
						soundDownloadConfirmWindow.Close();
					};
				}
				go.SetActive(false);
				this.InitWaitEnd();
			}, this);

			this.InitWait();
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) => {
				if (go == null) {
					this.InitWaitEnd();
					return;
				}
				naviChangeErrorWindow = go.GetComponent<ui.cmn.CmnWindow06>();
				if (naviChangeErrorWindow != null) {
					naviChangeErrorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
					naviChangeErrorWindow.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 0)));
					naviChangeErrorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));
					naviChangeErrorWindow.onCenterButtonFunc += () => {
						naviChangeErrorWindow.Close();
					};
				}
				go.SetActive(false);
				this.InitWaitEnd();
			}, this);

			this.InitWait();
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) => {
				if (go == null) {
					this.InitWaitEnd();
					return;
				}
				bridgeOpenConfirmWindow = go.GetComponent<ui.cmn.CmnWindow02>();
				if (bridgeOpenConfirmWindow != null) {
					bridgeOpenConfirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
					bridgeOpenConfirmWindow.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 10)));
					bridgeOpenConfirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));
					bridgeOpenConfirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11));
					// The OK button runs OnBridgeOpenConfirmOK, which closes the window only on
					// the platforms it handles.
					bridgeOpenConfirmWindow.onLeftButtonFunc += this.OnBridgeOpenConfirmOK;
					bridgeOpenConfirmWindow.onRightButtonFunc += () => {
						bridgeOpenConfirmWindow.Close();
					};
				}
				go.SetActive(false);
				this.InitWaitEnd();
			}, this);

			// アバター変更
			this.InitWait();
			UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) => {
				if (go == null) {
					this.InitWaitEnd();
					return;
				}
				this.naviSelectWindow = go.GetComponent<ui.cmn.CmnTextPickerWindow>();
				go.SetActive(false);
				this.InitWaitEnd();
			}, this);

			// 引き継ぎ
			this.InitWait();

			UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) => {
				if (go == null) {
					this.InitWaitEnd();
					return;
				}
				this.shareCodeWindow = go.GetComponent<ui.cmn.CmnWindow03>();
				if (this.shareCodeWindow == null) {
					this.InitWaitEnd();
					return;
				}
				this.shareCodeWindow.SetTitleText(StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 3));
				this.shareCodeWindow.SetLeftButtonText(StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 5));
				this.shareCodeWindow.SetRightButtonText(StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11));
				// Clearing shareCode stops Update from rewriting the text before a new code
				// arrives through ShareCodePublish.
				this.shareCodeWindow.onLeftButtonFunc += () => {
					this.shareCode = null;
					// 確認再発行
					this.ShareCodePublish();
				};
				// Dropping the code here also stops the per-frame countdown in Update.
				this.shareCodeWindow.onRightButtonFunc += () => {
					this.shareCode = null;
					this.shareCodeWindow.Close();
					TSingleton<GameMgr>.instance.ShareCodeQuit();
				};

				go.SetActive(false);
				this.InitWaitEnd();
			}, this);
			return true;
		}

		/// <summary>
		/// Clears the static navigator event, runs DoClose to detach handlers and save prefs, and
		/// destroys the helper windows, which were created as separate objects and are not children
		/// of this window.
		/// </summary>
		protected override void DoDestroy() {
			OnChangeNaviIDFunc = null;
			this.DoClose();

			if (this.avatarFonts != null) {
				for (int i = 0, max = this.avatarFonts.Length; i < max; ++i) {
					this.avatarFonts[i] = null;
				}
				this.avatarFonts = null;
			}

			if (this.arthurFonts != null) {
				for (int i = 0, max = this.arthurFonts.Length; i < max; ++i) {
					this.arthurFonts[i] = null;
				}
				this.arthurFonts = null;
			}

			if (this.soundDownloadConfirmWindow != null) {
				Destroy(this.soundDownloadConfirmWindow.gameObject);
			}
			if (this.naviChangeErrorWindow != null) {
				Destroy(this.naviChangeErrorWindow.gameObject);
			}
			if (this.bridgeOpenConfirmWindow != null) {
				Destroy(this.bridgeOpenConfirmWindow.gameObject);
			}
			if (this.naviSelectWindow != null) {
				Destroy(this.naviSelectWindow.gameObject);
			}
			if (this.shareCodeWindow != null) {
				Destroy(this.shareCodeWindow.gameObject);
			}
		}

		/// <summary>
		/// Copies the server flags into pushFlag and gameFlag so that later edits can be compared
		/// against the originals. It then sets every control without passing true to SetToggleState
		/// (the tab group excepted), and only after that attaches the change handlers. DoClose
		/// removes the same handlers, so each open and close pair leaves them subscribed once.
		/// </summary>
		protected override void DoOpen() {
			this.pushFlag = TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag;
			this.gameFlag = TSingleton<GameMgr>.instance.GameOptionInfo.enable_flag;
			int volumeIndex = PlayerPrefs.GetInt("Volume", 0);
			// A missing "Volume" key reads as 0, so sound starts enabled.
			this.isEnableSound = volumeIndex == 0 ? true : false;
			this.volumeButtonGroup.SetToggleState(volumeIndex, ui.common.ToggleState.Selected, false);

			int stampIndex = PlayerPrefs.GetInt("Stamp", 0);
			this.stampMuteButtonGroup.SetToggleState(stampIndex, ui.common.ToggleState.Selected, false);

			// アバターナビ変更
			GameMgr game_mgr = TSingleton<GameMgr>.instance;
			this.unlockNaviIDArray = CreateUnlockNaviIDArray(game_mgr.NaviUnlockFlag);
			// The user's current navigator ID is looked up as a position in the unlocked list; if
			// the ID is not found, the first entry is used.
			this.selectedNaviIndex = System.Array.FindIndex(this.unlockNaviIDArray, (id) => id == game_mgr.User.navi_type);
			if (this.selectedNaviIndex == -1) {
				// 見つからない
				this.selectedNaviIndex = 0;
            }
			NaviCsvData csv = TSingleton<NaviDataContainer>.instance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]);
			// If the found ID has no navigator data, the code falls back to the first unlocked
			// entry for the label.
			if (csv == null) {
				this.selectedNaviIndex = 0;
				csv = TSingleton<NaviDataContainer>.instance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]);
			}
			this.selectedNaviLabel.text = csv.name;
			// Recording the starting index here lets sendChecker skip the navigator request when
			// the user leaves the selection unchanged.
			this.prevNaviIndex = this.selectedNaviIndex;

			// Any nonzero stored push flag shows as On (index 0); zero shows as Off.
			this.pushNoticeButtonGroup.SetToggleState(game_mgr.PushOptionInfo.enable_flag != 0 ? 0 : 1, ui.common.ToggleState.Selected, false);

			this.tabGroup.OnGroupStateChangeFunc += this.OnChangeGroup;
			this.volumeButtonGroup.OnGroupStateChangeFunc += this.OnChangeVolume;
			this.stampMuteButtonGroup.OnGroupStateChangeFunc += this.OnChangeStampMute;
			this.pushNoticeButtonGroup.OnGroupStateChangeFunc += this.OnChangePushNotice;
			// アバターナビ選択
			this.naviSelectWindow.OnDecisionButtonFunc += this.OnDecisionNaviSelect;

			// model
			this.avatarButtonGroup.OnGroupStateChangeFunc += this.OnChangeAvatar;
			this.arthurButtonGroup.OnGroupStateChangeFunc += this.OnChangeArthur;

			// sound
			this.seVolumeSlider.sliderValue = PlayerPrefs.GetFloat("SEVolume", 1.0f);
			this.voiceVolumeSlider.sliderValue = PlayerPrefs.GetFloat("VoiceVolume", 1.0f);
			this.bgmVolumeSlider.sliderValue = PlayerPrefs.GetFloat("BGMVolume", 1.0f);
			// A stored 1, or a missing key, selects index 0 (On), matching how saveHint writes the
			// value back.
			this.hintButtonGroup.SetToggleState(PlayerPrefs.GetInt(SAVE_IS_SHOW_HINT_VALUE_NAME, 1) != 0 ? 0 : 1, ui.common.ToggleState.Selected, false);
			this.burstskillConfirmButtonGroup.SetToggleState(PlayerPrefs.GetInt(SAVE_IS_CONFIRM_BURSTSKILL_VALUE_NAME, 1) != 0 ? 0 : 1, ui.common.ToggleState.Selected, false);
			lowGrp.soundsDLBtn.gameObject.SetActive(true);
			// The download button is enabled only when SoundMgr reports a sound update, and the
			// colour-change helper is given the same state.
			lowGrp.soundsDLBtn.isEnabled = ServiceLocator<SoundMgr>.instance.isUpdateSoundCpk();
			if (lowGrp.soundsDLBtn.isEnabled) {
				lowGrp.soundsDLBtnChange.state_ = ui.common.WidgetState.Enabled;
			}
			else {
				lowGrp.soundsDLBtnChange.state_ = ui.common.WidgetState.Disabled;
			}

			float size = TSingleton<CPKMgr>.instance.getDownloadFilesSize(ServiceLocator<SoundMgr>.instance.getDownloadCandidateNameList(SoundMgr.DOWNLOAD_SOUND_MODE.ALL));
			// Both reference download times are divided by 60 and rounded up for the message; for
			// example, 150 becomes 3.
			soundDownloadConfirmWindow.SetBodyText(StrTable.format(StrTable.MAIN_ID.OPTION, 0, 2, System.Math.Ceiling(DownloadMgr.Reference3GTime(size) / 60.0), System.Math.Ceiling(DownloadMgr.ReferenceWifiTime(size) / 60.0)));

			// disp
			int idx = System.Convert.ToInt32(this.isGameOptionFlag(GAME_OPTION_FLAG.AVATAR_MODEL));
			this.avatarButtonGroup.SetToggleState(idx, ui.common.ToggleState.Selected, false);
			this.changeAvatarFont(idx);
			// Likewise, a set bit selects Prohibit (1) and a clear bit selects Allow (0).
			idx = System.Convert.ToInt32(this.isGameOptionFlag(GAME_OPTION_FLAG.ARTHUR_CHANGE));
			this.arthurButtonGroup.SetToggleState(idx, ui.common.ToggleState.Selected, false);
			this.changeArthurFont(idx);

			// reset tap
			this.tabGroup.SetToggleState(0, ui.common.ToggleState.Selected, true);
			this.tabFonts.SetToggleState(0, ui.common.ToggleState.Selected, false);
		}

		/// <summary>
		/// Also removes the server callbacks that sendChecker may have added, so a response
		/// arriving after close does not reach this window. The method then applies the sound
		/// on/off state and flushes PlayerPrefs.
		/// </summary>
		protected override void DoClose() {
			this.tabGroup.OnGroupStateChangeFunc -= this.OnChangeGroup;
			this.volumeButtonGroup.OnGroupStateChangeFunc -= this.OnChangeVolume;
			this.stampMuteButtonGroup.OnGroupStateChangeFunc -= this.OnChangeStampMute;
			this.pushNoticeButtonGroup.OnGroupStateChangeFunc -= this.OnChangePushNotice;
			this.avatarButtonGroup.OnGroupStateChangeFunc -= this.OnChangeAvatar;
			this.arthurButtonGroup.OnGroupStateChangeFunc -= this.OnChangeArthur;
			if (naviSelectWindow != null) {
				// アバター
				this.naviSelectWindow.OnDecisionButtonFunc -= this.OnDecisionNaviSelect;
			}
			if (TSingleton<GameMgr>.instance != null) {
				TSingleton<GameMgr>.instance.onNaviSelectReceiveCallback -= onNaviOptionChangeCallback;
				TSingleton<GameMgr>.instance.onPushOptionChangeCallback -= onPushOptionChangeCallback;
				TSingleton<GameMgr>.instance.onGameOptionChangeCallback -= onGameOptionChangeCallback;
			}
			Sound.setEnableSound(this.isEnableSound);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Returning false while any of the four listed helper windows is open keeps the back key
		/// from closing the options screen underneath it.
		/// </summary>
		protected override bool NotifyBack() {
			if (this.naviSelectWindow.IsOpened) {
				return false;
			}

			if (this.soundDownloadConfirmWindow.IsOpened) {
				return false;
			}

			if (this.naviChangeErrorWindow.IsOpened) {
				return false;
			}

			if (this.bridgeOpenConfirmWindow.IsOpened) {
				return false;
			}

			return base.NotifyBack();
		}

		/// <summary>
		/// Back is handled like the close button, so it also saves prefs and runs the server sync
		/// before closing.
		/// </summary>
		protected override void DoNotifyBack() {
			this.OnCloseButton(null);
		}

		/// <summary>
		/// Slider changes apply to playback at once; they are stored only when saveVolume runs from
		/// OnCloseButton.
		/// </summary>
		protected void OnSEVolumeChange(float volume) {
			Sound.setVolumeSE(volume);
		}

		protected void OnVoiceVolumeChange(float volume) {
			Sound.setVolumeVoice(volume);
		}

		protected void OnBGMVolumeChange(float volume) {
			Sound.setVolumeBGM(volume);
		}

		/// <summary>
		/// Local prefs are written first. sendChecker then either closes at once or closes after
		/// the server requests finish.
		/// </summary>
		protected void OnCloseButton(UnityEngine.GameObject go) {
			this.saveVolume();
			this.saveHint();
			this.saveBurstSkillConfirm();
			this.sendChecker();
		}

		protected void OnClearCache(UnityEngine.GameObject go) {
			TSingleton<DialogMgr>.instance.openTwoBtnDialog(
			StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 20),
			StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 21),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11),
			() => {
				// The flag is set before clearing and reset to 0 only when removeAllAppendFiles
				// returns zero or more, so it stays 1 after a failed removal.
				PlayerPrefs.SetInt("Option_iscacheclear", 1);
				int messageIndex = 0;
				int result = 0;
				if (ServiceLocator<FileLoader>.instance != null) {
					ServiceLocator<FileLoader>.instance.clearCache(false);
					result = ServiceLocator<FileLoader>.instance.removeAllAppendFiles();
				}
				// The result picks the message: zero or more gives index 0, -1 gives index 2, and
				// any other negative value (for example -3) gives index 1. If FileLoader is
				// missing, result stays 0 and the success path is taken.
				if (result >= 0) {
					PlayerPrefs.SetInt("Option_iscacheclear", 0);
				} else if (result == -1) {
					messageIndex = 2;
				} else {
					messageIndex = 1;
				}
				TSingleton<DialogMgr>.instance.openOneBtnDialog(
				StrTable.getString(StrTable.MAIN_ID.OPTION, 0, 20),
				StrTable.getString(StrTable.MAIN_ID.OPTION, 1, messageIndex),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
				null,
				null,
				null,
				null,
				Global.LAYER.C0
				);
			},
			null,
			null,
			null,
			true,
			Global.LAYER.C0
			);
		}

		/// <summary>
		/// Hides every tab page and then shows the one at index, keeping tabFonts in step with the
		/// page shown.
		/// </summary>
		protected void OnChangeGroup(ui.common.ToggleBase toggle, int index) {
			for (int i = 0, max = this.tabGroupParent.Length; i < max; ++i) {
				this.tabGroupParent[i].SetActive(false);
			}
			this.tabGroupParent[index].SetActive(true);
			this.tabFonts.SetToggleState(index, ui.common.ToggleState.Selected, false);
		}

		protected void OnChangeVolume(ui.common.ToggleBase toggle, int index) {
			PlayerPrefs.SetInt("Volume", index);
			// Index 0 is Volume.On; the value is stored at once and also applied again in DoClose.
			this.isEnableSound = index == 0 ? true : false;
			// 音をすぐに反映させる
			Sound.setEnableSound(this.isEnableSound);
		}

		protected void OnChangeStampMute(ui.common.ToggleBase toggle, int index) {
			PlayerPrefs.SetInt("Stamp", index);
		}

		/// <summary>
		/// On stores -1, with all bits set, and Off stores 0; only the comparison with the stored
		/// flag in sendChecker decides whether a request is sent.
		/// </summary>
		protected void OnChangePushNotice(ui.common.ToggleBase toggle, int index) {
			switch((PushNotice)index) {
			case PushNotice.On:
				this.pushFlag = -1;
				break;
			case PushNotice.Off:
				this.pushFlag = 0;
				break;
			}
		}

		// アバターナビ選択
		protected void OnOpenNaviSelect(UnityEngine.GameObject target) {
			// With one unlocked navigator or none there is nothing to choose from, so the error
			// window opens instead of the picker.
			if (this.unlockNaviIDArray.Length <= 1) {
				this.naviChangeErrorWindow.Open();
				return;
			}
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			// Entries without data are skipped, but CreateUnlockNaviIDArray already drops such
			// IDs, so picker positions line up with unlockNaviIDArray indices.
			foreach (int nid in this.unlockNaviIDArray) {
				NaviCsvData nv = TSingleton<NaviDataContainer>.instance.getNaviCsvData(nid);
				if (nv == null) {
					continue;
				}
				names.Add(nv.name);
			}
			this.naviSelectWindow.OpenWithTextsAndIndex(names.ToArray(), this.selectedNaviIndex);
		}

		/// <summary>
		/// Only the local selection and label change here; the server request waits for sendChecker
		/// on close. onError also calls this method to restore prevNaviIndex.
		/// </summary>
		protected void OnDecisionNaviSelect(int pickerValue) {
			if (this.selectedNaviIndex == pickerValue) {
				return;
			}
			this.selectedNaviIndex = pickerValue;
			this.selectedNaviLabel.text = TSingleton<NaviDataContainer>.instance.getNaviCsvData(this.unlockNaviIDArray[this.selectedNaviIndex]).name;
		}

		/// <summary>
		/// Storage flips the value-1 bit of gameFlag with XOR and Anytime sets it with OR; for
		/// example, from 3, Storage gives 2 and Anytime keeps 3.
		/// </summary>
		protected void OnChangeAvatar(ui.common.ToggleBase toggle, int index) {
			switch((AvatarNotice)index) {
			case AvatarNotice.Storage:
				this.gameFlag ^= 1;
				break;
			case AvatarNotice.Anytime:
				this.gameFlag |= 1;
				break;
			}
			this.changeAvatarFont(index);
		}

		/// <summary>
		/// Greys every label and then colours the one at index, which must be within avatarFonts.
		/// </summary>
		private void changeAvatarFont(int index) {
			for (int i = 0, max = this.avatarFonts.Length; i < max; ++i) {
				this.avatarFonts[i].color = this.disableColor;
			}
			this.avatarFonts[index].color = this.enableColor;
		}

		/// <summary>
		/// Same pattern on the value-2 bit: Allow flips it with XOR and Prohibit sets it with OR;
		/// for example, from 2, Allow gives 0.
		/// </summary>
		protected void OnChangeArthur(ui.common.ToggleBase toggle, int index) {
			switch((ArthurNotice)index)
            {
			case ArthurNotice.Allow:
				this.gameFlag ^= 2;
				break;
			case ArthurNotice.Prohibit:
				this.gameFlag |= 2;
				break;
			}
			this.changeArthurFont(index);
		}

		private void changeArthurFont(int index) {
			for (int i = 0, max = this.arthurFonts.Length; i < max; ++i) {
				this.arthurFonts[i].color = this.disableColor;
			}
			this.arthurFonts[index].color = this.enableColor;
		}

		// ダウンロード
		protected void OnDownload(UnityEngine.GameObject go) {
			this.soundDownloadConfirmWindow.Open();
		}

		/// <summary>
		/// The first choice opens the bridge confirm window and the second starts the share code
		/// confirmation; the chooser is closed before either runs.
		/// </summary>
		private void SelectContinueType() {
			ui.cmn.CmnWindowTransfer02Ex.OpenSelectContinueType(
				(ex, choice) => {
					ex.Close();

					switch (choice) {
						case ui.cmn.CmnWindowTransfer02.Choices.Choice1:
							// 引き継ぎ用IDを確認
							this.bridgeOpenConfirmWindow.Open();
							break;
						case ui.cmn.CmnWindowTransfer02.Choices.Choice2:
							// 引き継ぎパスコードを発行
							this.ShareCodeConfirm();
							break;
					}
				},
				// キャンセル
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall,
				Global.LAYER.N_TOP
			);
		}

		private void ShareCodeConfirm() {
			TSingleton<DialogMgr>.instance.openTwoBtnDialog(
				StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 0),
				StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 1),
				StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 2),
				StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11),
				// OK
				this.ShareCodePublish,
				null,
				// キャンセル
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall,
				null,
				true,
				Global.LAYER.N_TOP
			);
		}

		/// <summary>
		/// The handler is removed on arrival, so each ShareCodePublish request is answered once.
		/// Storing res before opening the window lets Update fill in the body text.
		/// </summary>
		private void onShareCodePublish(proto.ShareCodePublishReceiveData res) {
			if (TSingleton<GameMgr>.instance != null) {
				TSingleton<GameMgr>.instance.onShareCodePublishCallback -= this.onShareCodePublish;
			}

			this.shareCode = res;

			// ダイアログ展開
			this.shareCodeWindow.Open();
		}

		/// <summary>
		/// The callback is attached before the request so that the response can reach
		/// onShareCodePublish.
		/// </summary>
		private void ShareCodePublish() {
			TSingleton<GameMgr>.instance.onShareCodePublishCallback += this.onShareCodePublish;
			TSingleton<GameMgr>.instance.ShareCodePublish();
		}

		protected void OnOpenBridgeWeb(UnityEngine.GameObject go) {
			SelectContinueType();
		}

		/// <summary>
		/// Native and editor platforms open the URL through WebMgr, and WebGL opens it in a new
		/// browser tab through JavaScript. Any other platform only logs a warning and leaves the
		/// confirm window open.
		/// </summary>
		private void OnBridgeOpenConfirmOK() {
			if(UnityEngine.Application.platform == RuntimePlatform.Android ||
				UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ||
				UnityEngine.Application.platform == RuntimePlatform.OSXEditor ||
				UnityEngine.Application.platform == RuntimePlatform.OSXPlayer ||
				UnityEngine.Application.platform == RuntimePlatform.WindowsEditor
			) {
				TSingleton<WebMgr>.instance.openWeb(TSingleton<SettingsMgr>.instance.bridgeRegisterUrl, false);
				this.bridgeOpenConfirmWindow.Close();
			} else if(UnityEngine.Application.platform == RuntimePlatform.WebGLPlayer) {
				UnityEngine.Application.ExternalEval(string.Format("window.open('{0}','_blank')", TSingleton<SettingsMgr>.instance.bridgeRegisterUrl));
				this.bridgeOpenConfirmWindow.Close();
			} else {
				Dbg.LogWarning("WebMgr::initialize: error! un support platform");
			}

		}

		protected void OnOpenHelpPage(UnityEngine.GameObject go) {
			TSingleton<WebMgr>.instance.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, 10, 10));
		}

		protected void OnAvatarDetail(UnityEngine.GameObject btnGo) {
			TSingleton<WebMgr>.instance.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, 10, 12));
		}

		protected void OnArthurDetail(UnityEngine.GameObject go) {
			TSingleton<WebMgr>.instance.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, 10, 13));
		}

		/// <summary>
		/// The event is static and outlives the instance, so it is cleared here as well as in
		/// DoDestroy.
		/// </summary>
		protected override void OnDestroy() {
			OnChangeNaviIDFunc = null;

			base.OnDestroy();
		}
		// ナビゲータ変更
		public static event System.Action<int> OnChangeNaviIDFunc;

		// 解放済みのナビID配列を作成する
		// long savevalueからナビID配列を作る
		private int[] CreateUnlockNaviIDArray(long naviSaveValue) {
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			for (int i = 0; i < 64; ++i) {
				// The shift uses 1L because an int shift masks its count to five bits, so 1 << 32
				// would test bit 0 again.
				if ((naviSaveValue & (1L << i)) == 0) {
					continue;
				}
				if (TSingleton<NaviDataContainer>.instance.getNaviCsvData(i) == null) {
					continue;
				}
				list.Add(i);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Sends at most one request per call, in priority order: navigator, then push, then game
		/// options. Each success callback commits its value and calls back in here. For example,
		/// with both navigator and push changed, the navigator request goes first, the push request
		/// follows on success, and the window closes once nothing differs.
		/// </summary>
		private void sendChecker() {
			if (this.prevNaviIndex != selectedNaviIndex) {
				TSingleton<GameMgr>.instance.onNaviSelectReceiveCallback += this.onNaviOptionChangeCallback;
				TSingleton<GameMgr>.instance.NaviSelectSend(this.unlockNaviIDArray[this.selectedNaviIndex]);
				return;
			}
			else if (this.pushFlag != TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag) {
				TSingleton<GameMgr>.instance.onPushOptionChangeCallback += this.onPushOptionChangeCallback;
				TSingleton<GameMgr>.instance.PushOptionChangeSend(this.pushFlag);
				return;
			}
			else if (this.gameFlag != TSingleton<GameMgr>.instance.GameOptionInfo.enable_flag) {
				TSingleton<GameMgr>.instance.onGameOptionChangeCallback += this.onGameOptionChangeCallback;
				TSingleton<GameMgr>.instance.GameOptionChangeSend(this.gameFlag);
				return;
			}
			// window close
			this.close();
		}

		/// <summary>
		/// A negative res_code goes to onError, which reverts the controls; the stored flag is not
		/// changed in that case.
		/// </summary>
		private void onPushOptionChangeCallback(proto.CommonReceiveData res) {
			if (res.res_code < 0) {
				this.onError(res);
				return;
			}
			// 設定反映
			TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag = pushFlag;

			this.sendChecker();
		}

		private void onGameOptionChangeCallback(proto.CommonReceiveData res) {
			if (res.res_code < 0) {
				this.onError(res);
				return;
			}
			// 設定反映
			TSingleton<GameMgr>.instance.GameOptionInfo.enable_flag = gameFlag;

			this.sendChecker();
		}

		/// <summary>
		/// On success prevNaviIndex is updated first, so the next sendChecker pass sees no
		/// navigator difference and moves on; the ID is stored as sbyte and reported to
		/// OnChangeNaviIDFunc listeners.
		/// </summary>
		private void onNaviOptionChangeCallback(proto.CommonReceiveData res) {
			if(res.res_code < 0) {
				this.onError(res);
				return;
			}
			// 設定反映
			this.prevNaviIndex = this.selectedNaviIndex;
			TSingleton<GameMgr>.instance.User.navi_type = (sbyte)this.unlockNaviIDArray[this.selectedNaviIndex];

			if (OptionWindow.OnChangeNaviIDFunc != null) {
				OptionWindow.OnChangeNaviIDFunc((int)TSingleton<GameMgr>.instance.User.navi_type);
			}

			this.sendChecker();
		}

		private void saveVolume() {
			PlayerPrefs.SetFloat("SEVolume", this.seVolumeSlider.sliderValue);
			PlayerPrefs.SetFloat("VoiceVolume", this.voiceVolumeSlider.sliderValue);
			PlayerPrefs.SetFloat("BGMVolume", this.bgmVolumeSlider.sliderValue);
		}

		private void saveHint() {
			// On is index 0 and is stored as 1; any other selection is stored as 0.
			PlayerPrefs.SetInt(SAVE_IS_SHOW_HINT_VALUE_NAME, this.hintButtonGroup.GetSelectedToggleIndex() == (int)Hint.On ? 1 : 0);
		}

		private void saveBurstSkillConfirm() {
			PlayerPrefs.SetInt(SAVE_IS_CONFIRM_BURSTSKILL_VALUE_NAME, this.burstskillConfirmButtonGroup.GetSelectedToggleIndex() == (int)BurstSkillConfirm.On ? 1 : 0);
		}

		private void close() {
			TSingleton<WebMgr>.instance.closeWeb();
			this.Close();
		}

		/// <summary>
		/// Each control whose local value differs from the stored server value is set back to the
		/// stored value, and then the error dialog opens with the CLOSE callback type.
		/// </summary>
		private void onError(proto.CommonReceiveData res) {
			// 最終状態に設定
			if (this.pushFlag != TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag) {
				this.pushNoticeButtonGroup.SetToggleState(TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag != 0 ? 0 : 1,
					ui.common.ToggleState.Selected, true);
			}

			if (this.gameFlag != TSingleton<GameMgr>.instance.GameOptionInfo.enable_flag) {
				if (this.isDefferenceGameOptionFlag(GAME_OPTION_FLAG.AVATAR_MODEL))
				{
					this.avatarButtonGroup.SetToggleState(
					System.Convert.ToInt32(this.isGameOptionFlag(GAME_OPTION_FLAG.AVATAR_MODEL)),
					ui.common.ToggleState.Selected, true);
				}
				if (this.isDefferenceGameOptionFlag(GAME_OPTION_FLAG.ARTHUR_CHANGE))
				{
					this.arthurButtonGroup.SetToggleState(
					System.Convert.ToInt32(this.isGameOptionFlag(GAME_OPTION_FLAG.ARTHUR_CHANGE)),
					ui.common.ToggleState.Selected, true);
				}
			}
			if (this.prevNaviIndex != this.selectedNaviIndex) {
				this.OnDecisionNaviSelect(prevNaviIndex);
			}

			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref res, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}

		//ゲームオプション 選択されているフラグと保存されているフラグが違う？
		private bool isDefferenceGameOptionFlag(GAME_OPTION_FLAG po) {
			// << binds tighter than &, so this tests gameFlag & (1 << po) against the same bit of
			// the stored flags; for example, with po = 1, gameFlag 2 and stored 0, the result is
			// true.
			return this.isGameOptionFlag(po) != ((this.gameFlag & 1 << (int)po) > 0);
		}

		//指定されたゲームオプションの状態がオンの場合true、そうではない場合はfalse
		private bool isGameOptionFlag(GAME_OPTION_FLAG flag)
		{
			// Reads the stored server flags, not the local gameFlag copy, so it reflects the last
			// committed state.
			return (TSingleton<GameMgr>.instance.GameOptionInfo.enable_flag & 1 << (int)flag) > 0;
		}
	}
}
