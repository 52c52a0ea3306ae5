/*
 * Shows a row of pickup buttons, one per arthur type, in one of two modes held in gachaPickupType.
 * Open(int) sets Select mode: the four type buttons are shown, and the mix button shows only if
 * the group has an entry with arthur_type 5. In this mode a press looks up that type's gacha for
 * the stored group and sends a lineup-show request, and the reply opens the lineup select window.
 * Open(list, type) sets draw mode: each button shows only if the copied list holds an entry of its
 * type, and a press runs the draw for that entry.
 */
namespace ui.cmn
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;
	using proto;

	public class ArthurPickupCheckWindow : CmnWindowBase
	{
		[SerializeField]
		private GameObject  buttonArthurMercenary = null;

		[SerializeField]
		private GameObject  buttonArthurMillionaire = null;

		[SerializeField]
		private GameObject  buttonArthurThief = null;

		[SerializeField]
		private GameObject  buttonArthurSinger = null;

		[SerializeField]
		private GameObject  buttonArthurMix = null;

		[SerializeField]
		private UILabel labelSelectGacha = null;

		[SerializeField]
		private UILabel labelArthurGacha = null;

		[SerializeField]
		private GameObject  objTitle = null;

		/// <summary>
		/// Fetched again from the scene singleton in OnCloseButton, and may be null in scenes
		/// without a menu.
		/// </summary>
		private menu.Menu mainMenuBtn;

		private List<GachaInfo> gachaArthurList = new List<GachaInfo>();

        /// <summary>
        /// Set by whichever Open overload ran last, and openSelectWindow branches on it.
        /// </summary>
        private enum ArthurPickupType
        {
            Select = 0,
            Arther = 1,
        }

		private ArthurPickupType gachaPickupType = ArthurPickupType.Select;

        /// <summary>
        /// Group ID given to Open(int), used in Select mode to look up the gacha of the pressed
        /// type.
        /// </summary>
        private int gachaGroupID;

		/// <summary>
		/// Execution type given to Open(list, type), passed unchanged into ExecGacha in draw mode.
		/// </summary>
		private GachaExecutor.ExecutionType gachaExecutionType;

		protected override bool DoInitialize()
		{
			// With auto close off, back goes through DoNotifyBack below, which closes via
			// OnCloseButton so the main menu buttons reopen too.
			isBackButtonAutoClose = false;
			return(true);
		}

		protected override void DoNotifyBack()
		{
			base.DoNotifyBack();
			OnCloseButton(null);
		}

		public void	Open(int groupID)
		{
			gachaPickupType = ArthurPickupType.Select;
			gachaGroupID = groupID;
			labelSelectGacha.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 90 ,0));
			labelSelectGacha.enabled = true;
			objTitle.SetActive(false);
			buttonArthurMercenary.SetActive(true);
			buttonArthurMillionaire.SetActive(true);
			buttonArthurThief.SetActive(true);
			buttonArthurSinger.SetActive(true);
			// If the group lookup returns null, the mix button keeps whatever active state an
			// earlier open left on it.
			var gachInfos = TSceneBaseBehaviourSingleton<Gacha>.Instance.GachaSelector.FindGachaInfoFromGroupID(groupID);
			if(gachInfos != null) buttonArthurMix.SetActive(gachInfos.Any(_ => _.arthur_type == 5));
			
			Open();
		}

		public void	Open(List<GachaInfo> list, GachaExecutor.ExecutionType executionType)
		{
            gachaPickupType = ArthurPickupType.Arther;
			gachaArthurList.Clear();
			// The list is copied, so later changes by the caller do not show here.
			// Clear runs on the window's own previous copy, so a list passed in an earlier call is
			// left intact.
			gachaArthurList = new List<GachaInfo>(list);
			gachaExecutionType = executionType;
			labelArthurGacha.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 90 ,1));
			labelSelectGacha.enabled = false;
            objTitle.SetActive(true);
			// Each button is shown only if the list holds an entry of its type; e.g. a list with
			// types 1 and 3 shows only the mercenary and thief buttons.
			buttonArthurMix.SetActive(gachaArthurList.FirstOrDefault(_ => _.arthur_type == 5) != null);
			buttonArthurMercenary.SetActive(gachaArthurList.FirstOrDefault(_ => _.arthur_type == 1) != null);
			buttonArthurMillionaire.SetActive(gachaArthurList.FirstOrDefault(_ => _.arthur_type == 2) != null);
			buttonArthurThief.SetActive(gachaArthurList.FirstOrDefault(_ => _.arthur_type == 3) != null);
			buttonArthurSinger.SetActive(gachaArthurList.FirstOrDefault(_ => _.arthur_type == 4) != null);
			Open();
		}

		public void OpenLater()
		{
			// Calls the parameterless Open by name after 0.05 seconds, so the mode and buttons set
			// by the last Open overload stay as they were.
			Invoke("Open", 0.05f);
		}


		private void OnMercenaryButton(GameObject go)
		{
			openSelectWindow(GACHA_ARTHUR_SELECT_TYPE.MERCENARY);
		}

		private void OnMillionaireButton(GameObject go)
		{
			openSelectWindow(GACHA_ARTHUR_SELECT_TYPE.MILLIONAIRE);
		}

		private void OnThiefButton(GameObject go)
		{
			openSelectWindow(GACHA_ARTHUR_SELECT_TYPE.THIEF);
		}
	
		private void OnSingerButton(GameObject go)
		{
			openSelectWindow(GACHA_ARTHUR_SELECT_TYPE.SINGER);
		}

		private void OnMixButton(GameObject go)
		{
			openSelectWindow(GACHA_ARTHUR_SELECT_TYPE.MIX);
		}

		/// <summary>
		/// Shared handler for all five buttons; in draw mode the enum's integer value is matched
		/// against arthur_type.
		/// </summary>
		private void openSelectWindow(GACHA_ARTHUR_SELECT_TYPE type)
		{
			if (gachaPickupType == ArthurPickupType.Select)
			{
				var info = TSceneBaseBehaviourSingleton<LineupSl>.Instance.getArthurTypeGachaInfo(type, gachaGroupID);
				// No gacha of this type in the group, so return without closing and the window
				// stays up.
				if (info == null) { return; }
				ServiceLocator<GachaMgr>.Instance.GachaSelectLineupShowSend(info.gachaid, () =>
				{
					// Runs in the send callback, and the lineup window opens only if the lineup
					// data initializes.
					if (!TSceneBaseBehaviourSingleton<LineupSl>.Instance.InitializeGachaLineup()) { return; }
					TMonoBehaviourSingleton<LineupSelectWindow>.Instance.open(info);
				});
			}
			else if (gachaPickupType == ArthurPickupType.Arther)
			{
				// Without a draw scene, the draw runs through the executor of the current scene,
				// taken as a GachaResult. The type's first entry may be null when no entry
				// matches.
				if (TSceneBaseBehaviourSingleton<Gacha>.Instance == null)
				{
					GachaResult result = TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as GachaResult;
					result.gachaExecutor.ExecGacha(null, gachaArthurList.FirstOrDefault(_=>_.arthur_type == (int)type), gachaExecutionType);
				}
				else
				{
					TSceneBaseBehaviourSingleton<Gacha>.Instance.GachaExecutor.ExecGacha(null, gachaArthurList.FirstOrDefault(_=>_.arthur_type == (int)type), gachaExecutionType);
				}
			}
			else
			{
				return;
			}

			// Reached after a Select-mode lookup that found a gacha, or after any draw; unlike
			// OnCloseButton, this does not reopen the menu buttons.
			Close();
		}

		private void OnCloseButton(GameObject go)
		{
			// The menu singleton may be missing in some scenes, hence the null check before
			// reopening its buttons.
			mainMenuBtn = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
			if (mainMenuBtn != null)
			{
				mainMenuBtn.OpenMenuBtn();
			}
			this.Close();
		}
	}
}
