/*
 * Builds the confirmation window shown before a gacha draw from the entries passed to
 * SetGachaInfos. The first entry picks one of three layouts: a lineup list for selectable gachas,
 * a banner loaded from a URL, or a label-only view whose gift list may wait until reward icons
 * finish loading. The play check, the list size and the daily or run-count values then choose a
 * single button or a single/multi pair. topDispGachaInfo records the entry shown, and the odds and
 * banner handlers read it. Presses, close and odds requests go to the base class events, while the
 * item-info and random-gift subwindows are created on first use and destroyed with this window.
 */
namespace ui.gacha
{	
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using proto;
	using ui.common;

	public class GachaCheckWindow : IGachaCheckWindow
	{
		/// <summary>
		/// Inspector-set widgets for one layout; currentDesc points to the one in use so shared
		/// code can fill its title and body.
		/// </summary>
		[Serializable]
		private class InfoDesc 
		{
			public UILabel  m_title_label;
			public UILabel  m_body_label;
			public GameObject  m_banner_obj;
			public UITexture  m_banner_tex;
		}

		[Serializable]
		private class SelInfoDesc 
		{
			public UILabel  m_title_label;
			public DynamicList  m_lineup_list;
		}

		[SerializeField]
		private DynamicList lineup_list=null;

		[SerializeField]
		private GameObject  oneButtonGroup=null;

		[SerializeField]
		private GameObject  twoButtonGroup=null;

		[SerializeField]
		private GameObject  inBannerGroup=null;

		[SerializeField]
		private GameObject  labelOnlyGroup=null;

		[SerializeField]
		private GameObject  selGachaGroup=null;

		[SerializeField]
		private InfoDesc inBannerDesc=null;

		[SerializeField]
		private InfoDesc labelOnlyDesc=null;

		[SerializeField]
		private SelInfoDesc selGachaDesc=null;

		[SerializeField]
		private GachaCheckWindowBtn centerButton=null;

		[SerializeField]
		private GachaCheckWindowBtn leftButton=null;

		[SerializeField]
		private GachaCheckWindowBtn rightButton=null;

		[SerializeField]
		private GachaCheckWindowPayObj payObj=null;

		[SerializeField]
		private Transform info=null;

		[SerializeField]
		private GameObject  giftObj=null;

		[SerializeField]
		private GachaGiftList giftList;

		[SerializeField]
		private GameObject gachaOddBtn;

		[SerializeField]
		private UILabel gachaOddBtnLbl = null;

		/// <summary>
		/// アイコンが読み込み中かどうか.
		/// </summary>
		private bool isIconLoading = true;

		/// <summary>
		/// TOPに表示しているガチャ情報.
		/// </summary>
		private proto.GachaInfo topDispGachaInfo;

		/// <summary>
		/// Chosen in SetGachaInfos and read again by the banner callbacks, which use whatever it
		/// points to when the load finishes.
		/// </summary>
		private InfoDesc currentDesc;

		/// <summary>
		/// アイコンを全て読み込んだ時に実行させるコールバック.
		/// </summary>
		private Action callbackFinishReadRewardIcon;

		protected override bool DoInitialize()
		{
			// Every close first puts up the screen wall, and OnClosed clears it.
			preCloseCallback += () =>
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();
			};
				
			// The icon object is only local; its callback clears isIconLoading and runs, then
			// drops, any gift-list refresh queued while icons were loading.
			RewardIcon rewardIcon = new RewardIcon();
			// アイコンを全て読み込んだ時のコールバックを登録.
			rewardIcon.initialize(() => 
				{
					isIconLoading = false;
					// アイコン更新用のコールバックが登録されていた場合、コールバックを実行し、登録を解除する.
					if (callbackFinishReadRewardIcon != null)
					{
						this.callbackFinishReadRewardIcon();
						this.callbackFinishReadRewardIcon = null;
					}
				});

			return(true);
		}

		protected override void DoClose()
		{
			giftList.disablePressFlag();
			base.DoClose();
		}

		protected override void OnClosed()
		{
			TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
		}

		/// <summary>
		/// The subwindows are separate objects created at runtime, so they are destroyed here, and
		/// any queued icon refresh is dropped.
		/// </summary>
		protected override void OnDestroy()
		{
			// ローカルで生成したウィンドウを消す
			if (windowItemInfo != null)
			{
				GameObject.Destroy(windowItemInfo.gameObject);
				windowItemInfo = null;
			}
			if (windowRandomGift != null)
			{
				GameObject.Destroy(windowRandomGift.gameObject);
				windowRandomGift = null;
			}
			callbackFinishReadRewardIcon = null;
			base.OnDestroy();
		}

		protected override void DoNotifyBack()
		{
			base.DoNotifyBack();
			OnCloseButton();
		}

		// 情報をUIに登録していく
		public override void SetGachaInfos(List<GachaInfo> list)
		{
			// Removes loader callbacks owned by this window, such as the blank banner load below,
			// before a new list is laid out.
			FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
			if (fileLoader != null)
			{
				fileLoader.removeCallback(this);
			}

			if (list == null || list.Count == 0)
			{
				Dbg.LogError("ガチャ情報がありません");
				return;
			}

			// The banner stays hidden until a texture arrives; if neither load returns a texture
			// it stays hidden.
			inBannerDesc.m_banner_tex.enabled = false;

			// The layout comes from the first entry only: a nonzero user_select_max gives the
			// selectable view, a non-empty small image URL gives the banner, and anything else
			// gives the label-only view.
			if (list[0].user_select_max != 0)
			{
				inBannerGroup.SetActive(false);
				labelOnlyGroup.SetActive(false);
				selGachaGroup.SetActive(true);

				// The row count comes from the lineup singleton, not from the list passed in.
				lineup_list.setItemCount(TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list.Count);
				lineup_list.updateItems();

				currentDesc = labelOnlyDesc;
			}
			else if (list[0].image_s_url != null && 0 < list[0].image_s_url.Length)
			{
				inBannerGroup.SetActive(true);
				labelOnlyGroup.SetActive(false);
				selGachaGroup.SetActive(false);

				currentDesc = inBannerDesc;

				info.localPosition = Vector3.zero;

				TSingleton<BannerCache>.Instance.LoadBannerTex(list[0].image_s_url, (banner) =>
				{
					if (banner != null)
					{
						currentDesc.m_banner_tex.enabled = true;
						currentDesc.m_banner_tex.mainTexture = banner;
					}
					else
					{
						// If the cache returns no texture, the blank banner asset is loaded, with
						// this window as the owner.
						TextureMgr.loadAsync("05_Image_Assets/banner/Blank", (texture) =>
						{
							if (texture != null)
							{
								currentDesc.m_banner_tex.enabled = true;
								currentDesc.m_banner_tex.mainTexture = texture;
							}
						}, this);
					}  
				});
			}
			else
			{
				labelOnlyGroup.SetActive(true);
				inBannerGroup.SetActive(false);
				selGachaGroup.SetActive(false);
				giftObj.SetActive(true);

				currentDesc = labelOnlyDesc;

				// The label-only view moves the info block up 90 units, while the banner view
				// resets it to zero.
				info.localPosition = new Vector3(0, 90, 0);
				giftObj.SetActive(true);
				GachaMgr gachaMgr = ServiceLocator<GachaMgr>.Instance;
				// Gift data is cleared before every fill so an earlier gacha's gifts do not carry
				// over; it is rebuilt only when this entry has gifts.
				gachaMgr.ClearGachaGift();

				if (list[0].gifts != null)
				{
					gachaMgr.InitGachaGift(list[0]);
					// Only the first list in BoxGachaGiftList is counted, and a count of zero
					// hides the gift area.
					int	countItem = gachaMgr.BoxGachaGiftList[0].Count;
					if (0 < countItem)
					{
						// While icons are still loading, the refresh is stored and run once by the
						// icon callback; a second call before then replaces the stored refresh.
						if(!isIconLoading)
						{
							giftList.setItemCount(countItem, countItem);
							giftList.setItemIndex(0, false);
							giftList.updateItems();
						}
						// 読み込み中の場合、コールバック内で更新処理を行う.
						else
						{
							callbackFinishReadRewardIcon = () =>
							{
								giftList.setItemCount(countItem, countItem);
								giftList.setItemIndex(0, false);
								giftList.updateItems();
							};
						}
					}
					else
					{
						giftObj.SetActive(false);
					}
				}
				else
				{
					giftObj.SetActive(false);
				}
			}

			// Title and body text come from the first entry in every layout.
			currentDesc.m_title_label.text = list[0].gacha_name;
			currentDesc.m_body_label.text= StrTable.convTag(list[0].buymsg);
			
			// 選択ガチャ
			GachaChecker.ErrorType err = GachaChecker.IsGachaPlayPossible(list[0]);
			// A failed play check shows one button set up for the error, however many entries the
			// list has.
			if (err != GachaChecker.ErrorType.None)
			{
				SetupErrorDisp(err, list[0]);
			}
			// 1つしかガチャの情報がない時はそのまま表示
			else if (list.Count == 1)
			{
				SetupSingleGachaInfoDisp(list[0]);
			}
			else
			{
				// The first entry with card_num_max 1 is the single draw and the first above 1 is
				// the multi draw; e.g. maxima 10 then 1 give single = second entry and multi =
				// first.
				GachaInfo singleInfo =		list.FirstOrDefault(_ => _.card_num_max == 1);
				GachaInfo multiInfo =		list.FirstOrDefault(_ => _.card_num_max > 1);

				// 1回ガチャと複数回ガチャの情報が存在しない場合はエラー
				if(singleInfo == null || multiInfo == null)
				{
					Dbg.LogError(
						"同じグループIDに" + "複数のガチャが設定されているのに、1回、もしくは複数回ガチャのどちらかの情報が無い\n"+ "groupid : " + list[0].groupid
						);
					SetupSingleGachaInfoDisp(list[0]);
					return;
				}
				// デイリーガチャ情報がある場合、1回ガチャの情報を表示する
				bool isDaily = singleInfo.is_daily_first != 0 || multiInfo.is_daily_first != 0;

				// A free daily single is shown alone, and so is the single when
				// NoLimitPossibleExecutionNum gives 1 for the multi entry.
				if (isDaily && singleInfo.price == 0)
				{
					SetupSingleGachaInfoDisp(singleInfo);
				}
				else if(GachaCalculator.NoLimitPossibleExecutionNum(multiInfo)==1)
				{
					SetupSingleGachaInfoDisp(singleInfo);
				}
				// どちらも情報がある場合、両方表示する
				else
				{
					SetupMultiGachaInfoDisp(singleInfo, multiInfo);
				}
			}

			int stepup_count = list[0].stepup_count;
			bool is_last_step = list[0].is_last_step == 1;

			Dbg.Log("■GachaCheckWindow Gacha ID : " + list[0].gachaid);
			Dbg.Log("■GachaCheckWindow IsOddsView : " + list[0].is_odds_view);
			Debug.Log("■GachaCheckWindow stepup_count : " + stepup_count);

			// 排出確率の表示
			gachaOddBtn.SetActive(!(list[0].is_odds_view == 0));
			string text = string.Empty;
			// A step-up gacha gets a step line above the base odds text, using a different string
			// on the last step; e.g. stepup_count 3 and not last gives the count-3 line, a
			// newline, then the base text.
			if (stepup_count > 0)
			{
				text = StrTable.format(StrTable.MAIN_ID.GACHA, 100, (!is_last_step) ? 1 : 2, new object[]
				{
					stepup_count
				});
				text += "\n";
			}
			text += StrTable.format(StrTable.MAIN_ID.GACHA, 100, 0, new object[0]);
			gachaOddBtnLbl.text = text;
		}

		private void SetupSingleGachaInfoDisp(GachaInfo gachaInfo)
		{
			// Each setup records the entry the odds and banner handlers use; for a pair this is
			// the left (single) entry.
			topDispGachaInfo = gachaInfo;
			SetButtonType(ButtonType.OneButton);
			payObj.initialize(gachaInfo);
			centerButton.initialize(gachaInfo);
		}

		private void SetupMultiGachaInfoDisp(GachaInfo leftInfo, GachaInfo rightInfo)
		{
			topDispGachaInfo = leftInfo;
			SetButtonType(ButtonType.TwoButton);
			payObj.initialize(leftInfo, rightInfo);
			leftButton.initialize(leftInfo);
			rightButton.initialize(rightInfo);
		}

		private void SetupErrorDisp(GachaChecker.ErrorType err, GachaInfo gachaInfo)
		{
			topDispGachaInfo = gachaInfo;
			SetButtonType(ButtonType.OneButton);
			payObj.initialize(gachaInfo);
			centerButton.initialize(gachaInfo, err);
		}

		private GachaLineupItemInfoWindow windowItemInfo;
		/// <summary>
		/// Creates the item info window asynchronously on first use, behind a screen wall, and
		/// reuses it later; a loaded object without the component is destroyed and the request
		/// dropped.
		/// </summary>
		public void OpenItemInfoWindow(RewardInfo info, Action callback = null)
		{
			if (windowItemInfo == null)
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();
				UIMgr.create2DAsync(
					"Gacha_WindowInfo",
					Global.ANCHOR.C,
					Global.LAYER.N,
					(o) => 
					{
						TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
						if (o == null) { return; }
						windowItemInfo = o.GetComponent<GachaLineupItemInfoWindow>();
						if (windowItemInfo == null) 
						{
							GameObject.Destroy(o);
							return;
						}
						windowItemInfo.Initialize();
						windowItemInfo.open(info, callback);
					},
					this
				);
			}
			else {
				windowItemInfo.open(info, callback);
			}
		}

		private GachaRandomGiftWindow windowRandomGift;
		/// <summary>
		/// Same on-demand creation as OpenItemInfoWindow, with the random gift prefab; only
		/// info.num is passed on.
		/// </summary>
		public void OpenRandomGiftWindow(RewardInfo info, Action callback = null)
		{
			if (windowRandomGift == null)
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();
				UIMgr.create2DAsync(
					"Gacha_WindowSetChk",
					Global.ANCHOR.C,
					Global.LAYER.N,
					(o) => 
					{
						TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
						if (o == null) { return; }
						windowRandomGift = o.GetComponent<GachaRandomGiftWindow>();
						if (windowRandomGift == null) 
						{
							GameObject.Destroy(o);
							return;
						}
						windowRandomGift.Initialize();
						windowRandomGift.OpenWindow(info.num, callback);
					},
					this
				);
			}
			else {
				windowRandomGift.OpenWindow(info.num, callback);
			}
		}

		/// <summary>
		/// Uses the entry set by the last setup method, which is null if no layout has been filled
		/// yet.
		/// </summary>
		private void OnOpenUnitRatioWindow()
		{
			RunOpenUnitRatioEvent(topDispGachaInfo);
		}

		public enum ButtonType 
		{
			OneButton,
			TwoButton,
		}

		/// <summary>
		/// Shows exactly one of the two button groups.
		/// </summary>
		private void SetButtonType(ButtonType buttonType)
		{
			switch(buttonType)
			{
			case ButtonType.OneButton:
				oneButtonGroup.SetActive(true);
				twoButtonGroup.SetActive(false);
				break;
			case ButtonType.TwoButton:
				oneButtonGroup.SetActive(false);
				twoButtonGroup.SetActive(true);
				break;
			}
		}

		public void OnButton(GachaInfo info)
		{
			RunExecGachaEvent(info);
		}

		public void OnCloseButton()
		{
			RunCloseButtonEvent();
		}

		private void OnBanner()
		{
			// Opens the entry's info URL only when one is set; otherwise a banner press does
			// nothing.
			if (topDispGachaInfo != null && topDispGachaInfo.info_url != null && 0 < topDispGachaInfo.info_url.Length)
			{
				TSingleton<WebMgr>.Instance.openWeb(topDispGachaInfo.info_url, true);
			}
		}

	}
}
