/*
 * Backs a single popup window. Init stores its PopupInfo, and the window's buttons call the
 * actions here: buy an item, buy crystals, play or list a gacha, open a web page, or jump to a
 * mission or team quest. CreateUpdateDictionaly turns the info into string pairs keyed by
 * UpdateParam. PopupMgr uses those pairs as the window's initial parameters, and updateUIEvent
 * gets a fresh set after a crystal purchase. Mission and quest actions first report the popup
 * through PopupMgr.PopupExecSend and continue in its callback. Most methods read the first entry
 * of item_lineup, gacha or mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using popup;

public class PopupModel : MonoBehaviour {

	/// <summary>
	/// Subtracted from the lineup window's local z once it has loaded.
	/// </summary>
	const int GACHA_LINENUP_WINDOW_OFFSET = 30;
	ui.gacha.GachaLineupWindow m_lineup_window = null;

	/// <summary>
	/// NotEnoughMoney and NotRemainStock are stored with their own key as the value, so a reader
	/// only needs to check that the key is present.
	/// </summary>
	public static class UpdateParam{
		public static readonly string Body = "body";
		public static readonly string Button = "button";
		public static readonly string Title = "title";
		public static readonly string Price = "price";
		public static readonly string CrystalNum = "crystal num";
		public static readonly string NotEnoughMoney = "not enough money";
		public static readonly string NotRemainStock = "not remain stock";
		public static readonly string MissionName = "mission name";
		public static readonly string BannerUrl = "banner url";
		public static readonly string BannerOpenUrl = "banner open url";
	}

	/// <summary>
	/// A destination such as "teambattle:12" gives boss id 12; without the prefix the id stays 0.
	/// </summary>
	static readonly string TeamBattleDestinationFormat = "teambattle:";

	proto.PopupInfo popupinfo;
	/// <summary>
	/// Starts as a no-op delegate, so UpdateUI can invoke it without a null check.
	/// </summary>
	public Action<Dictionary<string,string>> updateUIEvent = delegate(Dictionary<string, string> obj) {
		return;
	};
	public Action processEndEvent = delegate {
		return;
	};
	GachaExecutor gachaExecuter;

	public void Init(proto.PopupInfo info){
		popupinfo = info;
	}

	void UpdateUI(){
		updateUIEvent(CreateUpdateDictionaly());
	}

	/// <summary>
	/// Keys are added only when their source field has a value, except CrystalNum, which is always
	/// added. Example: a price of 300 with 250 coins sets NotEnoughMoney, while the same price with
	/// 500 coins and stock_remain_num 0 sets NotRemainStock.
	/// </summary>
	public static  Dictionary<string,string> CreateUpdateDictionaly(proto.PopupInfo popupinfo){
		Dictionary<string,string> updateDic = new Dictionary<string, string>();
		if(popupinfo != null){
			if(!string.IsNullOrEmpty(popupinfo.body_text)){
				updateDic[UpdateParam.Body] = popupinfo.body_text;
			}
			if(!string.IsNullOrEmpty(popupinfo.button_text)){
				updateDic[UpdateParam.Button] = popupinfo.button_text;
			}
			if(!string.IsNullOrEmpty(popupinfo.title_text)){
				updateDic[UpdateParam.Title] = popupinfo.title_text;
			}

			updateDic[UpdateParam.CrystalNum] = popup.PopupUtility.coin().ToString();

			if(popupinfo.item_lineup != null){
				Dbg.Log("■_popupinfo item_lineup price = "+popupinfo.item_lineup[0].price+" : "+PopupUtility.coin());
				Dbg.Log("■_popupinfo item_lineup stock = "+popupinfo.item_lineup[0].stock_remain_num);
				// The money check is tested first, so at most one of the two flags is set.
				if(popupinfo.item_lineup[0].price > PopupUtility.coin()){			
					updateDic[UpdateParam.NotEnoughMoney] = UpdateParam.NotEnoughMoney;
				}else if(popupinfo.item_lineup[0].stock_remain_num == 0){
					updateDic[UpdateParam.NotRemainStock] = UpdateParam.NotRemainStock;
				}
			}else if(popupinfo.gacha != null){
				Dbg.Log("■_popupinfo gacha price    = "+popupinfo.gacha[0].price+" : "+popup.PopupUtility.coin());
				Dbg.Log("■_popupinfo gacha 1day_max : 1day_count = "+popupinfo.gacha[0].play_count_1day_max+" : "+popupinfo.gacha[0].play_count_1day);
				Dbg.Log("■_popupinfo gacha all_max  : all_count  = "+popupinfo.gacha[0].play_count_max+" : "+popupinfo.gacha[0].play_count);
				if(popupinfo.gacha[0].price > PopupUtility.coin()){			
					updateDic[UpdateParam.NotEnoughMoney] = UpdateParam.NotEnoughMoney;
				}else if((popupinfo.gacha[0].play_count_1day_max > 0 && popupinfo.gacha[0].play_count_1day_max <= popupinfo.gacha[0].play_count_1day)
				    || (popupinfo.gacha[0].play_count_max > 0 && popupinfo.gacha[0].play_count_max <= popupinfo.gacha[0].play_count)){
					updateDic[UpdateParam.NotRemainStock] = UpdateParam.NotRemainStock;
				}
			}
			if(!string.IsNullOrEmpty(popupinfo.banner_url)){			
				updateDic[UpdateParam.BannerUrl] = popupinfo.banner_url;
			}

			if(!string.IsNullOrEmpty(popupinfo.open_url)){			
				updateDic[UpdateParam.BannerOpenUrl] = popupinfo.open_url;
			}
			if(popupinfo.item_lineup != null){			
				updateDic[UpdateParam.Price] = popupinfo.item_lineup[0].price.ToString();
			}		
			// When both lists exist, the gacha price overwrites the item price.
			if(popupinfo.gacha != null){			
				updateDic[UpdateParam.Price] = popupinfo.gacha[0].price.ToString();
			}					
			if(popupinfo.mission != null){			
				updateDic[UpdateParam.MissionName] = popupinfo.mission[0].title;
			}	
		}

		return updateDic;
	}

	Dictionary<string,string> CreateUpdateDictionaly(){
		return CreateUpdateDictionaly(popupinfo);
	}

	public void BuyItem(){
		ShopMgr mgr = ServiceLocator<ShopMgr>.Instance;
		mgr.ItemShopBuy(popupinfo.item_lineup[0],popupinfo.popupid);
	}

	public void BuyCrystal(){
		// Subscribes before starting the purchase; OnBuyCrystalFunc unsubscribes and then
		// refreshes the UI with the new coin total.
		TSingleton<ui.cmn.ShortageCrystalExecutor>.Instance.onBuyCrystalFunc += OnBuyCrystalFunc;
		TSingleton<ui.cmn.ShortageCrystalExecutor>.Instance.ExecShortageProcess();
	}

	IEnumerator GetGachaExecutor(Action<GachaExecutor> action){
		gachaExecuter = new GachaExecutor();
		gachaExecuter.Initialize ();

		// Yields one frame at a time until the executor finishes loading, then passes it to
		// action.
		while (gachaExecuter.IsLoading ()) {
			yield return null;
		}
		if(action != null)action(gachaExecuter);
	}

	public void PlayGacha(){
		StartCoroutine(GetGachaExecutor((executer)=>{
			gachaExecuter = executer;
			proto.GachaInfo gacha_info = popupinfo.gacha[0];
			// Subscribes before ExecGacha so the result handler is in place before the call is
			// made.
			gachaExecuter.onGachaReceiveFunc += OnGachaReceiveFunc;
			gachaExecuter.ExecGacha( gacha_info, popupinfo.popupid);
		}));
	}

	int price(){
		switch ((POPUP_TYPE)popupinfo.popup_type) {
		case POPUP_TYPE.ITEM_SHOP:
			return popupinfo.item_lineup[0].price;
		case POPUP_TYPE.GACHA:
			return popupinfo.gacha[0].price;
		}
		return 0;
	}

	void OnBuyCrystalFunc(){
		Dbg.Log("購入更新処理");
		TSingleton<ui.cmn.ShortageCrystalExecutor>.Instance.onBuyCrystalFunc -= OnBuyCrystalFunc;
		UpdateUI();
	}

	void OnGachaReceiveFunc(proto.GachaPlay2ReceiveData recieve){
		// Switches to the gacha result scene with pushNowAndChange, then releases and drops the
		// executor.
		scene.SimpleSceneMgr.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_GACHARESULT, 0, 0, 0L,scene.SimpleSceneMgr.RENDITION.DEFAULT);
		gachaExecuter.Release();
		gachaExecuter = null;
	}

	public void OpenWebView(){
		// With no open_url, nothing happens, not even the button sound.
		if(string.IsNullOrEmpty(popupinfo.open_url)){return;}
		Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1.0f );
		WebMgr webmgr = TSingleton<WebMgr>.Instance;

		webmgr.openWeb(popupinfo.open_url, false);
	}


	public void OpenGachaLineUpWindow(){
		// The first call creates the window asynchronously; later calls reuse it and only reload
		// the data.
		if( m_lineup_window == null )
		{
			// A blocking wall is shown while loading, and the load callbacks remove it.
			TSingleton<ScreenEffectMgr>.Instance.createWall( );
			UIMgr.create2DAsync( "Gacha_WindowLineup", Global.ANCHOR.C, Global.LAYER.N, ( GameObject obj )=>
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall( );
					if( obj == null )
					{
						return;
					}
					
					m_lineup_window = obj.GetComponent<ui.gacha.GachaLineupWindow>( );
					if( m_lineup_window == null )
					{
						GameObject.Destroy( obj );
						return;
					}
					m_lineup_window.Initialize();
					m_lineup_window.transform.localPosition += Vector3.back * GACHA_LINENUP_WINDOW_OFFSET;

					// The group is built from the first gacha's groupid, and every gacha entry is
					// added to it.
					GachaSelector.GroupData gacha_listdata = new GachaSelector.GroupData(popupinfo.gacha[0].groupid);
					foreach(var gacha in popupinfo.gacha){
						gacha_listdata.Add(gacha);
					}
					m_lineup_window.OpenAndSetData( popupinfo.gacha[0].gachaid, gacha_listdata, popupinfo.popupid);
				}, this );

			//カード情報ウィンドウが無ければ生成
			if( TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance == null )
			{
				// Creates the card info window only if none exists. Its callback just clears the
				// wall.
				UIMgr.create2DAsync( "CardInfo_All", Global.getUICamera().transform, ( GameObject obj )=>
					{
						TSingleton<ScreenEffectMgr>.Instance.clearCreateWall( );
						if( obj == null )
						{
							return;
						}
					}, this );
			}
		}
        else
        {
			GachaSelector.GroupData gacha_listdata = new GachaSelector.GroupData(popupinfo.gacha[0].groupid);
			foreach(var gacha in popupinfo.gacha){
				gacha_listdata.Add(gacha);
			}
			m_lineup_window.OpenAndSetData( popupinfo.gacha[0].gachaid, gacha_listdata, popupinfo.popupid);
        }
	}

	public void ChallengeMission(){
		if(popupinfo.mission == null){return;}

		// The read notice is sent first; the URL check is registered and sent only after the
		// server confirms it.
		ServiceLocator<PopupMgr>.Instance.PopupExecSend(()=>{
			TSingleton<MissionMgr>.Instance.OnURLOpenCheckReceiveFunc += OnURLOpenCheckReceive;
			TSingleton<MissionMgr>.Instance.SendURLOpenCheck(popupinfo.mission[0].open_url);
		});
	}

	void OnURLOpenCheckReceive(proto.MissionURLOpenReceiveData data){
		if(TSingleton<MissionMgr>.Instance != null){
			TSingleton<MissionMgr>.Instance.OnURLOpenCheckReceiveFunc -= OnURLOpenCheckReceive;
		}

		if(popupinfo.mission[0] == null) return;

		// Runs the mission's open_url through CommandExecutor once the check reply arrives.
		CommandExecutor.ExecCommand(popupinfo.mission[0].open_url,false);
	}

	public bool ChallengeQuest()
	{
		// Returns false for non-quest popups. True means only that the scene change was queued
		// behind the read notice.
		if( popupinfo.popup_type != (int)POPUP_TYPE.QUEST ) { return false; }
		string destination = popupinfo.destination;
		int boss_id = 0;
		if( destination.Contains(TeamBattleDestinationFormat) )
		{ boss_id = Global.parseInt( destination.Replace(TeamBattleDestinationFormat,string.Empty), 0 ); }
			
		ServiceLocator<PopupMgr>.Instance.PopupExecSend (()=>
            {
                // boss_id is passed as the second argument of the team-start-search scene request.
                scene.SimpleSceneMgr.Instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH, boss_id, 0L,scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L );
            } 
        );
		return true;
	}
}
