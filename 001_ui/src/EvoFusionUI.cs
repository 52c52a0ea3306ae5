/*
 * Drives the evolution screen of the fusion UI: it reads the selected base and materials from the
 * shared CardFusionDataPool singleton, picks one of three display branches (sphere, buddy or
 * ordinary card) by the pool's base type, and shows the matching evolution list, back character
 * icon, price and a one-line status text. IsFusionable runs FusionChecker and opens an error or
 * confirm popup when needed, and SendFusionInfo then subscribes one response handler on
 * CardFusionSender and posts the matching request. Each handler unsubscribes itself, applies the
 * server result to user info and the card managers, stores before/after data in the pool, clears
 * the pool selection and pushes the fusion result scene. The popups and the back icon are created
 * asynchronously in Initialize, so their fields stay null until the load callbacks run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ui;
using ui.common;
using fusion;
using card;
using proto;
using scene;

[Serializable]
internal class EvoFusionUI : FusionBaseUI
{
	[SerializeField] FusionCommonUI commonUI;
	[SerializeField] Animation baseSelectAnimation;      // 素材選択中のアニメーション
	[SerializeField] BaseCardUpdater baseCardUpdater;
	[SerializeField] EvoMaterialCardUpdater materialUpdater;
	[SerializeField] DynamicPicker evoList;
	[SerializeField] DynamicPicker evoSphereList;
	[SerializeField] DynamicPicker evoBuddyList;
	[SerializeField] MoneyDisplayUpdater moneyUpdater;   // お金
	[SerializeField] UILabel evoInfoLabel;
	/// <summary>
	/// Three anchors for one shared back character icon: SetImage and SetBuddyImage move the same
	/// PictImage under the 60-size, 10-size or buddy anchor.
	/// </summary>
	[SerializeField] Transform backCharaIconLink_chr60;
	[SerializeField] Transform backCharaIconLink_chr10;
	[SerializeField] Transform backCharaIconLink_buddy10;
	[SerializeField] WidgetChildColorChange backCharaColorChange;
	GameObject evolutionLightEffect;
	/// <summary>
	/// PictImage found inside the Card60_00 prefab loaded in Initialize; while it is null, SetImage
	/// and SetBuddyImage return null and no icon is drawn.
	/// </summary>
	PictImage backCharaIcon;

	ui.cmn.CmnWindow06 errorWindow;
	ui.cmn.CmnWindow02 confirmWindow;
	ui.cmn.CmnWindowBonus bonusWindow;

	public override bool Initialize()
	{
		// エラーウインドウ作成.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject _go)
		{
			if (_go == null)
				return;
			errorWindow = _go.GetComponent<ui.cmn.CmnWindow06>();
			errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14)); //エラー
			errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));//とじる
			errorWindow.onCenterButtonFunc += () => { errorWindow.Close(); };
			_go.SetActive(false);
		}, this);

		// The confirm popup is opened by IsFusionable only for ErrorType.NoLvMax. Its left button
		// goes to OpenExpFusion and its right button just closes it.
		UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject _go)
		{
			if (_go == null)
				return;
			confirmWindow = _go.GetComponent<ui.cmn.CmnWindow02>();
			confirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14)); //エラー
			confirmWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 7) + "\n\n" + StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 20, 1));
			confirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 20, 2));
			confirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));//とじる
			confirmWindow.onLeftButtonFunc += OpenExpFusion;
			confirmWindow.onRightButtonFunc += () => { confirmWindow.Close(); };
			_go.SetActive(false);
		}, this);

		// ボーナスウィンドウ作成.
		UIMgr.create2DAsync("Cmn_WindowBonus", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject _go) {
			if (_go == null)
				return;
			bonusWindow = _go.GetComponent<ui.cmn.CmnWindowBonus>();
			bonusWindow.setVisibleRewardName(true);
			_go.SetActive(false);
		}, null);

		// The icon prefab is loaded under the 60-size anchor. The anchor is switched on for the
		// lookup because GetComponentInChildren skips inactive objects by default, and it is then
		// put back to its previous active state.
		UIMgr.create2DAsync("Card/Card60_00", this.backCharaIconLink_chr60, delegate (GameObject _go) {
			if (_go == null)
				return;
			bool linkActive = true;
			if(!this.backCharaIconLink_chr60.gameObject.activeSelf)
			{
				this.backCharaIconLink_chr60.gameObject.SetActive(true);
				linkActive = false;
			}
			this.backCharaIcon = _go.GetComponentInChildren<PictImage>();
			if (!linkActive)
				this.backCharaIconLink_chr60.gameObject.SetActive(false);
		}, this);

		// Returns before any of the async loads above have finished, so callers cannot assume the
		// popups or the icon exist yet.
		return true;
	}

	/// <summary>
	/// 解放.
	/// </summary>
	public override void Release()
	{
		// Each popup is destroyed and its field nulled, so a later OnDestroy skips popups that are
		// already gone.
		if (errorWindow != null)
		{
			GameObject.Destroy(errorWindow.gameObject);
			errorWindow = null;
		}
		if (confirmWindow != null)
		{
			GameObject.Destroy(confirmWindow.gameObject);
			confirmWindow = null;
		}
		if (bonusWindow != null)
		{
			GameObject.Destroy(bonusWindow.gameObject);
			bonusWindow = null;
		}
	}

	protected override void PlayInAnimation()
	{
		this.commonUI.Open();
		baseSelectAnimation.Play("Fusion_Std_In01_00");
		// Refreshes with both auto-set flags off, so opening the screen never changes the stored
		// evolution index or materials.
		UpdateUI();
	}
	protected override void PlayOutAnimation(bool _is_close)
	{
		this.commonUI.Close(false);
		baseSelectAnimation.Play("Fusion_Std_Out01_00");
	}

	/// <summary>
	/// These four methods forward to materialUpdater. The indices they return select the slot in
	/// the pool's material arrays used by SendFusionInfo, IsFusionable and the response handlers.
	/// </summary>
	public int GetSphereMaretialIndex()
	{
		return materialUpdater.GetSphereMaretialIndex();
	}

	public bool IsSphereMaretialScrollEnd()
	{
		return materialUpdater.IsSphereMaretialScrollEnd();
	}

	public int GetBuddyMaretialIndex()
	{
		return materialUpdater.GetBuddyMaretialIndex();
	}

	public bool IsBuddyMaretialScrollEnd()
	{
		return materialUpdater.IsBuddyMaretialScrollEnd();
	}

	/// <summary>
	/// 強化情報UI更新.
	/// </summary>
	public override void UpdateUI()
	{
		UpdateUI(false, false);
	}

	/// <summary>
	/// 強化情報UI更新.
	/// </summary>
	/// <param name="_is_sphere_auto_set">特化石の素材がベースと同じだったら、自動で1個セットする.</param>
	/// <param name="_is_auto_set">強化素材をベースと同じだったら、自動で1個セットする.</param>
	public void UpdateUI(bool _is_sphere_auto_set, bool _is_auto_set)
	{
		// Rebuilds the whole screen from the pool. The branch is chosen by BaseType, and a uniq_id
		// of 0 in any branch means no base is selected.
		CardFusionDataPool pool = CardFusionDataPool.instance;
		long uniq_id = pool.EvoBaseUniqueID;
		int evo_idx = pool.EvoIndex;

		switch(pool.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			baseCardUpdater.UpdateBaseCard(uniq_id);
			backCharaIconLink_chr60.gameObject.SetActive(false);
			backCharaIconLink_chr10.gameObject.SetActive(false);
			backCharaIconLink_buddy10.gameObject.SetActive(false);
			// With a sphere base, a one-item sphere list is shown. With no base, the generic
			// evoList is shown as a one-item placeholder instead.
			if (uniq_id != 0)
			{
				evoSphereList.gameObject.SetActive(true);
				evoBuddyList.gameObject.SetActive(false);
				evoList.gameObject.SetActive(false);
				evoSphereList.setItemCount(1);
				evoSphereList.updateItems();
			}
			else
			{
				evoSphereList.gameObject.SetActive(false);
				evoBuddyList.gameObject.SetActive(false);
				evoList.gameObject.SetActive(true);
				evoList.setItemCount(1);
				evoList.updateItems();
			}
			// The price is always computed from uniq_id, even when it is 0.
			moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcSphereEvoPrice(uniq_id));
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			baseCardUpdater.UpdateBaseCard(uniq_id);
			backCharaIconLink_chr60.gameObject.SetActive(false);
			backCharaIconLink_chr10.gameObject.SetActive(false);
			if (uniq_id != 0)
			{
				evoBuddyList.gameObject.SetActive(true);
				evoSphereList.gameObject.SetActive(false);
				evoList.gameObject.SetActive(false);
				// バディ進化.
				BuddyInfo buddyInfo = CardMgr.instance.GetBuddyInfoFromUniqID(uniq_id);
				if (buddyInfo != null)
				{
					BuddyCsvData buddyData = BuddyDataContainer.instance.getBuddyCsvData(buddyInfo.buddyid);

					int buddyId = buddyInfo.buddyid;
					if (buddyData != null && buddyData.evo_id != 0)
					{
						buddyId = buddyData.evo_id;
					}

					if (buddyId != 0)
					{
						Transform iconTra = SetBuddyImage(buddyId);
						if(iconTra != null)
						{
							// Stop followed by Play restarts the icon's default clip from the
							// beginning on every refresh, instead of letting a clip already
							// running continue.
							iconTra.gameObject.GetComponent<Animation>().Stop();
							iconTra.gameObject.GetComponent<Animation>().Play();
						}
						backCharaIconLink_buddy10.gameObject.SetActive(true);
						backCharaColorChange.updateWidgetList(true);
					}
					else
					{
						backCharaIconLink_buddy10.gameObject.SetActive(false);
					}
				}
				else
				{
					backCharaIconLink_buddy10.gameObject.SetActive(false);
				}
				evoBuddyList.setItemCount(1);
				evoBuddyList.updateItems();
			}
			else
			{
				evoSphereList.gameObject.SetActive(false);
				evoBuddyList.gameObject.SetActive(false);
				evoList.gameObject.SetActive(true);
				backCharaIconLink_buddy10.gameObject.SetActive(false);
				evoList.setItemCount(1);
				evoList.updateItems();
			}
			moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcBuddyEvoPrice(uniq_id));
			break;
		default:
			evoSphereList.gameObject.SetActive(false);
			evoBuddyList.gameObject.SetActive(false);
			evoList.gameObject.SetActive(true);
			baseCardUpdater.UpdateBaseCard(uniq_id);
			proto.CardInfo cardInfo = CardMgr.instance.GetCardInfoFromUniqID(uniq_id);
			if (cardInfo != null)
			{
				CardEvoCsvData evoData = CardEvoDataContainer.instance.getCardEvoCsvData(cardInfo.cardid);
				// For a card base, the list gets one item per entry in the card's evo_infos.
				evoList.setItemCount(evoData.evo_infos.Length);

				// When auto-setting, the first GOD-type entry wins. It is written back to
				// pool.EvoIndex so the price, the status check and SendFusionInfo all use it. For
				// example, types [NORMAL, GOD] select index 1. With no GOD entry, the stored index
				// is kept and the picker is simply moved to it.
				if (_is_auto_set)
				{// 強化ボタンからだったら、進化を優先させる.
					int godEvoIndex = System.Array.FindIndex(evoData.evo_infos, (CardEvoCsvData.EvoInfo info) => { return info.type == EVOLUTION_TYPE.GOD; });
					if(godEvoIndex != -1)
						evo_idx = pool.EvoIndex = godEvoIndex;
					evoList.setItemIndex(evo_idx, false);
				}

				// The back icon shows the normal picture of the card that the chosen evolution
				// entry produces.
				CardCsvData showCardData = CardDataContainer.instance.getCardCsvData(evoData.evo_infos[evo_idx].cardid);

				backCharaIconLink_chr60.gameObject.SetActive(true);
				backCharaIconLink_chr10.gameObject.SetActive(true);
				backCharaIconLink_buddy10.gameObject.SetActive(false);
				backCharaColorChange.updateWidgetList(true);

				// SetImage may place the icon under the 10-size anchor instead of the 60 one. The
				// returned anchor is the one whose animation is restarted.
				Transform iconTra = SetImage(showCardData.pict_id.normal);
				if (iconTra != null)
				{
					iconTra.gameObject.GetComponent<Animation>().Stop();
					iconTra.gameObject.GetComponent<Animation>().Play();
				}
			}
			else
			{
				// With no card info, a single placeholder item is shown and all back icons are
				// hidden.
				evoList.setItemCount(1);
				backCharaIconLink_chr60.gameObject.SetActive(false);
				backCharaIconLink_chr10.gameObject.SetActive(false);
				backCharaIconLink_buddy10.gameObject.SetActive(false);
			}
			evoList.updateItems();
			// evo_idx here already reflects any GOD auto-selection made above.
			moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcEvoPrice(uniq_id, evo_idx));
			break;
		}

		// AutoSetMaterial lets the material updater fill a slot itself. UpdateMaterial only
		// redraws the current selection.
		if (_is_sphere_auto_set)
			materialUpdater.AutoSetMaterial();
		else
			materialUpdater.UpdateMaterial();

		// The status label passes -1 as the selected material index, whereas IsFusionable passes
		// the picker's current index. The branch is chosen by pool.IsBuddy rather than BaseType.
		if (pool.IsBuddy == true)
		{
			evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsBuddyEvoFusionable(uniq_id, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, -1));
		}
		else
		{
			evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsEvoFusionable(uniq_id, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, evo_idx, -1));
		}
	}

	/// <summary>
	/// ベースと素材のUI更新　ソート時に呼ぶ用.
	/// </summary>
	public void UpdateBaseAndMaterialUI()
	{
		// This is a lighter refresh for use after sorting. It leaves the evolution lists, back
		// icon and price alone, and checks using the stored pool.EvoIndex.
		CardFusionDataPool pool = CardFusionDataPool.instance;
		long uniq_id = pool.EvoBaseUniqueID;
		baseCardUpdater.UpdateBaseCard(uniq_id);
		materialUpdater.UpdateMaterial();

		if (pool.IsBuddy == true)
		{
			evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsBuddyEvoFusionable(uniq_id, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, -1));
		}
		else
		{

			evoInfoLabel.text = GetSimpleErrorText(FusionChecker.IsEvoFusionable(uniq_id, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, pool.EvoIndex, -1));
		}
		
	}
	/// <summary>
	/// 警告メッセージ作成
	/// </summary>
	public override string CreateWarningText(List<WarningType> _warningList)
	{
		// Messages are appended in a fixed order regardless of the list order. An empty list
		// passes an empty string to DecorateWarningText.
		string warning_text = string.Empty;
		if (_warningList.Contains(WarningType.ExistSphereR))
		{
			warning_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 0));
		}
		if (_warningList.Contains(WarningType.ExistSphereMR))
		{
			warning_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 1));
		}
		if (_warningList.Contains(WarningType.Level))
		{
			warning_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 0));
		}
		if (_warningList.Contains(WarningType.LimitCount))
		{
			warning_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 2, 0));
		}
		if (_warningList.Contains(WarningType.EvoOverFame))
		{
			warning_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 10, 10));
		}
		return DecorateWarningText(warning_text);
	}

	/// <summary>
	/// 強化情報送信
	/// </summary>
	public override void SendFusionInfo()
	{
		CardFusionDataPool pool = CardFusionDataPool.instance;
		// Sender events are cleared before exactly one branch subscribes its handler. Each handler
		// also unsubscribes itself when the reply arrives.
		CardFusionSender.ClearEvent();
		switch (pool.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			// Sphere and buddy evolutions send only the one material slot selected in the matching
			// picker.
			int sphereIdx = materialUpdater.GetSphereMaretialIndex();
			CardFusionSender.sphereEvoFusionReceiveFunc += OnSphereEvoFusionReceive;
			CardFusionSender.SphrEvoFusionSend(pool.EvoBaseUniqueID, pool.EvoMaterialUniqueIDArray[sphereIdx], pool.EvoMaterialCardIDArray[sphereIdx]);
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			int buddyIdx = materialUpdater.GetBuddyMaretialIndex();

			CardFusionSender.buddyEvoFusionReceiveFunc += OnBuddyEvoFusionReceive;
			CardFusionSender.BuddyEvoFusionSend(pool.EvoBaseUniqueID, pool.EvoMaterialUniqueIDArray[buddyIdx], pool.EvoMaterialCardIDArray[buddyIdx]);
			break;
		default:
			proto.CardInfo cardInfo = CardMgr.instance.GetCardInfoFromUniqID(pool.EvoBaseUniqueID);
			CardWarehouseMgr cardWarehouse = CardWarehouseMgr.instance;
			CardEvoCsvData evoData = CardEvoDataContainer.instance.getCardEvoCsvData(cardInfo.cardid);
			int evoIndex = pool.EvoIndex;
			List<long> materialUniqIdList = new List<long>();
			List<long> sameEvoCardUniqIdList = new List<long>();
			List<int> consumeMaterialList = new List<int>();
			// Each slot is sorted into one list. A nonzero uniq id found in the warehouse goes to
			// sameEvoCardUniqIdList, and a nonzero uniq id not found there goes to
			// materialUniqIdList. A zero uniq id with a nonzero card id sends the id only, in
			// consumeMaterialList, and empty slots are skipped. Example: slots (11,0),(0,42),(0,0)
			// with 11 in the warehouse give same=[11], material=[], consume=[42].
			for (int i = 0; i < Const.CARD_EVOLUTION_ADD_CARD_MAX; i++)
			{
				long materialUniqId = pool.EvoMaterialUniqueIDArray[i];
				if (materialUniqId != 0)
				{
					if (cardWarehouse.GetCardInfoFromUniqID(materialUniqId) != null)
					{
						sameEvoCardUniqIdList.Add(materialUniqId);
					}
					else
					{
						materialUniqIdList.Add(materialUniqId);
					}
				}
				else if (pool.EvoMaterialCardIDArray[i] != 0)
				{
					consumeMaterialList.Add(pool.EvoMaterialCardIDArray[i]);
				}
			}
			CardFusionSender.evoFusionReceiveFunc += OnEvoFusionReceive;
			// The target card id comes from the evolution entry at pool.EvoIndex, not from the
			// base card.
			CardFusionSender.EvoFusionSend(pool.EvoBaseUniqueID, evoData.evo_infos[evoIndex].cardid, materialUniqIdList.ToArray(), sameEvoCardUniqIdList.ToArray(), consumeMaterialList.ToArray());
			break;
		}
	}

	/// <summary>
	/// 進化レスポンス
	/// </summary>
	private void OnSphereEvoFusionReceive(SphrEvolutionReceiveData recv, CommonReceiveData header)
	{
		// イベント削除.
		CardFusionSender.sphereEvoFusionReceiveFunc -= OnSphereEvoFusionReceive;
		// エラーチェック.
		if (header.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref header, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		// 成功
		CardMgr cardMgr = CardMgr.instance;
		CardFusionDataPool pool = CardFusionDataPool.instance;
		// なにが合成されたのかを保存
		pool.ResultFusionResultType = FusionResultType.SphereEvolution;
		// レスポンスで渡されてきたのはコンテナに入っているオブジェクトの数だけ
		//   編集メニューの数や、ガチャ召喚演出で使う為カード、バディ、変身石の最大数を取得して保存
		GameMgr.instance.user_info.sphr_num = recv.sphr_num;
		GameMgr.instance.user_info.gold = recv.gold;

		// 進化結果を保存しておく
		pool.SphereEvoReceiveData = recv;
		pool.ResultMaterialCount = 1;
		// 素材コンテナ、APIコンテナの合成前をコピー
		pool.ResultSphereInfo = CardUtility.CloneSphrInfo(cardMgr.GetSphereInfo(pool.EvoBaseUniqueID));
		//  レスポンスで返ってきた合成後のデータでカード一覧を更新
		cardMgr.updateSphrInfo(pool.SphereEvoReceiveData.base_sphr);
		// 演出で使う素材のIDを取得
		int materialIdx = materialUpdater.GetSphereMaretialIndex();
		long uniqId = pool.EvoMaterialUniqueIDArray[materialIdx];
		long serialId = pool.EvoMaterialCardIDArray[materialIdx];
		Debug.Log(string.Format("uniqid({0}) serialid({1})", uniqId, serialId));
		pool.ClearEvoBaseArray();
		pool.ClearEvoMaterialArray();
		// 進化演出へ
		SimpleSceneMgr.instance.pushNowAndChange((int)SCENE_ID.SCENE_CARDFUSIONRESULT);
	}

	/// <summary>
	/// バディ進化レスポンス
	/// </summary>
	private void OnBuddyEvoFusionReceive(BuddyEvolutionReceiveData recv, CommonReceiveData header)
	{
		// イベント削除.
		CardFusionSender.buddyEvoFusionReceiveFunc -= OnBuddyEvoFusionReceive;
		// エラーチェック.
		if (header.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref header, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		// 成功
		CardMgr cardMgr = CardMgr.instance;
		CardFusionDataPool pool = CardFusionDataPool.instance;
		// なにが合成されたのかを保存
		pool.ResultFusionResultType = FusionResultType.BuddyEvolution;
		// レスポンスで渡されてきたのはコンテナに入っているオブジェクトの数だけ
		//   編集メニューの数や、ガチャ召喚演出で使う為カード、バディ、変身石の最大数を取得して保存
		GameMgr.instance.user_info.buddy_num = recv.buddy_num;
		GameMgr.instance.user_info.gold = recv.gold;

		// The material slot is read first, because the over-limit path below removes it locally
		// and the pool is cleared only on the normal path.
		int materialIdx = materialUpdater.GetBuddyMaretialIndex();
		long uniqId = pool.EvoMaterialUniqueIDArray[materialIdx];
		int serialId = pool.EvoMaterialCardIDArray[materialIdx];
		Debug.Log(string.Format("uniqid({0}) serialid({1})", uniqId, serialId));


		BuddyInfo buddy = CardMgr.instance.GetBuddyInfo(pool.EvoBaseUniqueID);
		// If the base buddy or its CSV row is missing, the handler returns without clearing the
		// pool or changing scene.
		if (buddy == null)
			return;
		BuddyCsvData data = BuddyDataContainer.instance.getBuddyCsvData(buddy.buddyid);
		if (data == null)
			return;
		//　上限値なら素材を壊して、スフィア報酬を表示
		if (data.overlimit_item != 0) 
		{
			if (uniqId != 0)
			{
				CardMgr.instance.removeBuddyData(uniqId);
			}
			else if (serialId != 0)
			{
				CardMgr.instance.removeCardData(serialId, 1);
			}

			// The server's reward is used when it names a nonzero reward type. Otherwise a reward
			// is built from the CSV over-limit item and count.
			if(recv.reward != null && recv.reward.reward != null && recv.reward.reward.reward_typeid != 0)
			{
				bonusWindow.setReward(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 13), recv.reward);
			}
			else 
			{
				ResultRewardInfo rewardInfo = new ResultRewardInfo();
				rewardInfo.reward = new RewardInfo();
				rewardInfo.reward.type = 8;
				rewardInfo.reward.reward_typeid = data.overlimit_item;
				rewardInfo.reward.num = data.overlimit_item_num;
				bonusWindow.setReward(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 13), rewardInfo);
			}
			bonusWindow.Open();
			// The screen is refreshed with sphere auto-set on, so a fresh material is set after
			// the old one was consumed.
			this.UpdateUI(true, false);
			return;
		}

		pool.BuddyEvoReceiveData = recv;
		pool.ResultMaterialCount = 1;
		// 素材コンテナ、APIコンテナの合成前をコピー
		pool.ResultBuddyInfo = CardUtility.CloneBuddyInfo(cardMgr.GetBuddyInfo(pool.EvoBaseUniqueID));
		//  レスポンスで返ってきた合成後のデータでカード一覧を更新
		cardMgr.updateBuddyInfo(pool.BuddyEvoReceiveData.base_buddy);

		pool.ClearEvoBaseArray();
		pool.ClearEvoMaterialArray();
		// 進化演出へ
		SimpleSceneMgr.instance.pushNowAndChange((int)SCENE_ID.SCENE_CARDFUSIONRESULT);
	}

	private void OnEvoFusionReceive(CardEvolutionReceiveData recv, CommonReceiveData header)
	{
		// イベント削除.
		CardFusionSender.evoFusionReceiveFunc -= OnEvoFusionReceive;
		// エラーチェック.
		if (header.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref header, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		// 成功
		CardMgr cardMgr = CardMgr.instance;
		CardFusionDataPool pool = CardFusionDataPool.instance;
		// なにが合成されたのかを保存
		pool.ResultFusionResultType = FusionResultType.Evolution;
		// レスポンスで渡されてきたのはコンテナに入っているオブジェクトの数だけ
		//   編集メニューの数や、ガチャ召喚演出で使う為カード、バディ、変身石の最大数を取得して保存
		GameMgr.instance.user_info.card_num = recv.card_num;
		GameMgr.instance.user_info.gold = recv.gold;

		// 進化結果を保存しておく
		pool.CardEvoReceiveData = recv;
		// The base card's recipe is read before updateCardInfo, and the chosen entry's evolution
		// type is stored for the result scene.
		proto.CardInfo cardInfo = cardMgr.GetCardInfoFromUniqID(pool.EvoBaseUniqueID);
		CardEvoCsvData evoData = CardEvoDataContainer.instance.getCardEvoCsvData(cardInfo.cardid);
		CardWarehouseMgr cardWarehouse = CardWarehouseMgr.instance;

		pool.ResutlEvoResultType = evoData.evo_infos[pool.EvoIndex].type;

		// 素材コンテナ、APIコンテナの合成前をコピー
		pool.ResultCardInfo = CardUtility.CloneCardInfo(cardMgr.GetCardInfoFromUniqID(pool.EvoBaseUniqueID));
		//  レスポンスで返ってきた合成後のデータでカード一覧を更新
		cardMgr.updateCardInfo(pool.CardEvoReceiveData.base_card);
		
		// 素材コンテナ、APIコンテナの進化で使った素材をAPIコンテナから削除
		int realConsumeMaterialNum = 0;
		int deleteMaterialNum = 0;
		CardEvoCsvData.EvoInfo.MatInfo[] matArray = evoData.evo_infos[pool.EvoIndex].mat_infos;
		// Worked example: recipe card ids [100, 0, 200] need fame [0, 0, 3], and the pool slots
		// are uniq [11, 12]. Entry 100 maps to slot 0, and card 11 with fame 0 is removed. Entry 0
		// is skipped. Entry 200 maps to slot 1, and card 12 with fame 5 drops to 2 and is kept.
		// The result is realConsumeMaterialNum 2 and deleteMaterialNum 1.
		foreach (CardEvoCsvData.EvoInfo.MatInfo mat in matArray)
		{
			if (mat.cardid == 0)
			{
				continue;
			}
			// Recipe materials are matched to pool slots by position, skipping recipe entries with
			// cardid 0. Slots beyond the pool array are still counted in ResultMaterialCount but nothing
			// is removed locally.
			if (pool.EvoMaterialUniqueIDArray.Length > realConsumeMaterialNum)
			{
				if (cardWarehouse.GetCardInfoFromUniqID(pool.EvoMaterialUniqueIDArray[realConsumeMaterialNum]) != null)
				{
					proto.CardInfo consumeCard = cardWarehouse.GetCardInfoFromUniqID(pool.EvoMaterialUniqueIDArray[realConsumeMaterialNum]);
					// The comparison is strict, so a card whose fame exactly equals the
					// requirement is removed rather than left at 0.
					if (consumeCard.fame > mat.fame)
					{
						consumeCard.fame -= mat.fame;   // 名声を使用してる場合は名声値を減らすのみにする.
					}
					else
					{
						cardWarehouse.RemoveCardInfo(consumeCard.uniqid);
						deleteMaterialNum += 1;
					}
				}
			}
			realConsumeMaterialNum += 1;
		}
		// The container count drops only by the cards actually removed. Cards that only lost fame
		// still occupy a slot.
		GameMgr.instance.user_info.card_container_num -= deleteMaterialNum;
		// This counts every recipe entry with a nonzero card id, including those beyond the pool
		// arrays.
		pool.ResultMaterialCount = realConsumeMaterialNum;
		pool.ClearEvoBaseArray();
		pool.ClearEvoMaterialArray();
		// 進化演出へ
		SimpleSceneMgr.instance.pushNowAndChange((int)SCENE_ID.SCENE_CARDFUSIONRESULT);
	}

	/// <summary>
	/// カード進化可能判定
	/// </summary>
	public override bool IsFusionable()
	{
		// A buddy base is checked with the buddy picker's index. Sphere and card bases both go
		// through IsEvoFusionable with pool.EvoIndex and the sphere picker's index.
		CardFusionDataPool pool = CardFusionDataPool.instance;
		ErrorType result = ErrorType.None;
		switch(pool.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			result = FusionChecker.IsBuddyEvoFusionable(pool.EvoBaseUniqueID, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, materialUpdater.GetBuddyMaretialIndex());
			break;
		default:
			result = FusionChecker.IsEvoFusionable(pool.EvoBaseUniqueID, pool.EvoMaterialUniqueIDArray, pool.EvoMaterialCardIDArray, pool.EvoIndex, GetSphereMaretialIndex());
			break;
		}


		if (result != ErrorType.None)
		{
			// NoLvMax opens the confirm popup, which offers the exp fusion screen instead of the
			// plain error. Every other error shows GetErrorText in the error popup. The method
			// returns true only for ErrorType.None.
			if (result == ErrorType.NoLvMax)
			{// 名声値を継承している場合は警告ウインドウのみにする.
				confirmWindow.Open();
			}
			else
			{
				errorWindow.SetBodyText(GetErrorText(result));
				errorWindow.Open();
			}
		}
		return result == ErrorType.None;
	}
	private string GetErrorText(ErrorType errorType)
	{
		// This gives the long messages used in the error popup. Any error type not listed returns
		// null.
		switch (errorType)
		{
		case ErrorType.LessTenType:
			return StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 1));
		case ErrorType.NoMoney:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 0);
		case ErrorType.NoBase:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 1);
		case ErrorType.NoMaterial:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 3);
		case ErrorType.NoLvMax:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 7);
		case ErrorType.MaterialNotCondition:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 8);
		case ErrorType.MaterialLock:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 4);
		case ErrorType.UseMaterial:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 5);
		case ErrorType.SameEvolutionCard:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 6);
		}
		return null;
	}

	private string GetSimpleErrorText(ErrorType errorType)
	{
		// The short messages cover the listed errors. Every other value, including None, falls
		// through to a default chosen by base type: entry 120 for buddy, 110 for sphere and 100
		// otherwise. For example, None with a sphere base gives entry 110.
		switch (errorType)
		{
		case ErrorType.NoMoney:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 101);
		case ErrorType.NoMaterial:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 102);
		case ErrorType.NoLvMax:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 103);
		case ErrorType.MaterialNotCondition:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 105);
		case ErrorType.MaterialLock:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 104);
		}

		CardFusionDataPool pool = CardFusionDataPool.instance;
		switch (pool.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 120);
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 110);
		}

		return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 100);
	}


	protected void OnDestroy()
	{
		// Fields already nulled by Release are skipped here.
		if (errorWindow != null)
		{
			GameObject.Destroy(errorWindow.gameObject);
			errorWindow = null;
		}
		if (confirmWindow != null)
		{
			GameObject.Destroy(confirmWindow.gameObject);
			confirmWindow = null;
		}
	}

	/// <summary>
	/// 名声値継承強化へ.
	/// </summary>
	private void OpenExpFusion()
	{
		CardFusionDataPool pool = CardFusionDataPool.instance;
		// The base uniq id is handed to the exp fusion scene as its argument, and the confirm
		// popup is closed.
		SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_CARDEXPFUSION, 0, pool.EvoBaseUniqueID);
		confirmWindow.Close();
	}

	private Transform SetImage(int _charaId)
	{
		// A value of -1 means no picture, and nothing is moved.
		if (backCharaIcon == null)
			return null;

		if(_charaId == -1)
			return null;

		int iconSize = 60;
		Transform parent = backCharaIconLink_chr60;
		FileLoader fileLoader = ServiceLocator<FileLoader>.instance;
		UIPanel ownPan = null;

		ownPan = backCharaIconLink_chr60.gameObject.GetComponentInParent<UIPanel>();

		// The 60-size icon is preferred. Only when a FileLoader exists and reports the 60-size
		// file missing does the code fall back to the 10-size icon and anchor. Without a loader,
		// it stays at 60.
		if (fileLoader != null)
		{
			string filepath = PictImage.getLoadIconPath(_charaId, iconSize);
			if (!fileLoader.isExistFile(filepath))
			{
				iconSize = 10;
				parent = backCharaIconLink_chr10;
				ownPan = backCharaIconLink_chr10.gameObject.GetComponentInParent<UIPanel>();
			}
		}
		GameObject obj = backCharaIcon.gameObject;
		// The single shared icon object is reparented under the chosen anchor, and its panel is
		// refreshed so the move is redrawn.
		GameObjectMgr.setTransform(ref obj, parent, true);
		backCharaIcon.setImage(_charaId, iconSize);

		if (ownPan != null) {
			ownPan.Refresh();
		}
		// The anchor is returned so the caller can restart that anchor's Animation.
		return parent;
	}

	private Transform SetBuddyImage(int _charaId)
	{
		if (backCharaIcon == null)
			return null;

		// A buddy id of 0 means no picture. Buddies always use the 10-size icon under the buddy
		// anchor, with no file existence check.
		if (_charaId == 0)
			return null;

		int iconSize = 10;
		Transform parent = backCharaIconLink_buddy10;
		FileLoader fileLoader = ServiceLocator<FileLoader>.instance;
		UIPanel ownPan = null;

		ownPan = backCharaIconLink_buddy10.gameObject.GetComponentInParent<UIPanel>();

		GameObject obj = backCharaIcon.gameObject;
		GameObjectMgr.setTransform(ref obj, parent, true);
		backCharaIcon.setImage(_charaId, iconSize, true);

		if (ownPan != null)
		{
			ownPan.Refresh();
		}
		return parent;
	}
}
