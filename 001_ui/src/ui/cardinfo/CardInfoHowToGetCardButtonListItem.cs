/*
 * Drives one how-to-get entry. UpdateItem shows either a tappable button with a label or, for
 * unobtainable entries, a plain text line in its place. OnJumpButton sends the player to where the
 * card can be obtained: it first closes this window and the card info window, then checks the
 * unlock flags for the target feature. If a required flag is missing it shows an error dialog and
 * stops. Otherwise it updates the current scene in place or queues a scene change, storing the
 * content id on GameMgr for some targets.
 */
using System;
using UnityEngine;
using proto;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** 「どこで交換できる？」ボタンリストのアイテム
	 */
	//-----------------------------------------------------------------------
	public class CardInfoHowToGetCardButtonListItem : INSMonoBehaviour
	{
		// 機能解放フラグ
		private const long FEATURE_CARD_POOL			= 524288L;
		/// <summary>
		/// These masks are tested against the player's unlock flags; a feature counts as unlocked
		/// only when its AND with the flags is non-zero.
		/// </summary>
		private const long FEATURE_CARD_POOL_VIEW		= 1048576L;
		private const long FEATURE_TRADE_SHOP			= 33554432L;
		private const long FEATURE_MULTI_MISSION		= 134217728L;
		private const long FEATURE_BATTLE_STAGE			= 16384L;
		private const long FEATURE_MULTI_BATTLE			= 4096L;
		/// <summary>
		/// This is bit 31 of the flags, held as a positive long so the AND keeps only that bit.
		/// </summary>
		private const long FEATURE_MULTI_BATTLE_TOWER	= 2147483648L;
		private const long FEATURE_EVO_FUSION			= 131072L;

		[SerializeField] UILabel getLocationName; // ボタン内の説明
		[SerializeField] GameObject buttonObj;		// ボタンオブジェクト
		[SerializeField] UILabel cannotGetText;			// ボタンの代わりに入手できない方法を表示する欄
		[SerializeField] private float textMaxWidht = 580;								// テキストの最大幅
		[SerializeField]  CardInfoHowToGetCardWindow parentWindow;		// 親ウィンドウの情報


		HowToGetCard howToGetCardInfo;					// いろいろ取得するための情報
		/// <summary>
		/// Index set by the owning button list when it clones this item.
		/// </summary>
		int m_btn_num;
		static System.Action<CommonReceiveData> _delegate_startequestbuttonclick = null;

		public int buttonNum
		{
			get { return this.m_btn_num; }
			set { this.m_btn_num = value; }
		}

		/// <summary>
		/// Only a true notification triggers the jump; the list calls this with false for every
		/// item that was not hit.
		/// </summary>
		public void notifyClick(bool is_click)
		{
			if (!is_click)
				return;

			this.OnJumpButton();
		}

		/// <summary>
		/// Always returns true; the type decides which of the two display modes is used.
		/// </summary>
		public bool UpdateItem( HowToGetCard itemInfo)
		{
			howToGetCardInfo = itemInfo;

			switch ((HOW_TO_GET_CARD_TYPE)howToGetCardInfo.type)
			{
				case HOW_TO_GET_CARD_TYPE.GACHA:
				case HOW_TO_GET_CARD_TYPE.TRADE_SHOP:
				case HOW_TO_GET_CARD_TYPE.MISSION:
				case HOW_TO_GET_CARD_TYPE.TEAMBATTLE:
					SetText(itemInfo.text);
					break;
				// 進化系はStrTableから取得
				case HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.GOD_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.KNIGHT_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.LIMIT_EVOLUTION:
				{
					// DBから該当カードを取得
					CardCsvData cardData = TSingleton<CardDataContainer>.instance.getCardCsvData(howToGetCardInfo.contentid);
					// Evolution labels are built from string-table parts: a rarity text, then a
					// limit text only when limit_count is above zero, then the type name. If the
					// card is not found, only the type name remains.
					string evoString = string.Empty;
					if( cardData != null )
                    {
						// カードのランクを名称に加える
						evoString = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 50, cardData.rarity);
						// かっとう等級を名称に加える
						if ( cardData.limit_count > 0)
                        {
							evoString += StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 51, cardData.limit_count);
						}
					}
					// 名称を加える
					evoString += StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 30, howToGetCardInfo.type);
					SetText(evoString);
				}
				break;
				// 入手できない
				case HOW_TO_GET_CARD_TYPE.UNAVAILABLE:
				default:
					// Unobtainable or unknown types hide the button, so the entry cannot be
					// tapped, and show the type's text instead.
					this.cannotGetText.gameObject.SetActive(true);
					this.buttonObj.SetActive(false);
					this.cannotGetText.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 30, howToGetCardInfo.type);
					break;
			}
			
			return true;
		}
		
		// 文字の長さを求めながら文字の大きさを設定する
		private void SetText( string text )
		{
			this.cannotGetText.gameObject.SetActive(false);
			this.buttonObj.SetActive(true);
			this.getLocationName.text = text;
			// Shrinks the label's parent in steps of a tenth until the measured width drops below
			// textMaxWidht. Example: text 700 wide at full scale measures 630 at 0.9 and 560 at
			// 0.8, where the loop stops.
			float labelWidth = GetLabelWidth(getLocationName.text);
			int cnt = 0;
			Vector3 localScale = new Vector3(1, 1, 1);
			this.getLocationName.gameObject.transform.parent.transform.localScale = localScale;
			while (labelWidth >= this.textMaxWidht)
			{
				cnt++;
				localScale.x = localScale.y = (10 - cnt) / 10f;
				this.getLocationName.gameObject.transform.parent.transform.localScale = localScale;
				labelWidth = GetLabelWidth(getLocationName.text);
			}

		}

		// UILabelの幅を得る
		private float GetLabelWidth(string inputText)
		{
			// Width is the font's printed size scaled by the label's and its parent's x scales, so
			// each shrink step in SetText shows up in the next measurement.
			float tmpWidth = Mathf.Abs(this.getLocationName.cachedTransform.localScale.x
							 * this.getLocationName.gameObject.transform.parent.transform.localScale.x);
			var areaWidth = this.getLocationName.trueTypeFont.CalculatePrintedSize(inputText, this.getLocationName.fontSize, this.getLocationName.fontStyle) * tmpWidth;
			return areaWidth.x;
		}

		//error表示
		private void OpenErrDialog()
		{
			string message = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			Sound.onShotSE( Sound.SE_ID.BUTTON_ERROR);
		}


		public  void OnJumpButton()
		{

			//おなじWindowを消す
			parentWindow.Close();
			// Both windows are closed before the unlock checks, so a locked feature leaves the
			// player with only the error dialog.
			TMonoBehaviourSingleton< CardInfoWindow>.instance.close();
			switch ((HOW_TO_GET_CARD_TYPE)howToGetCardInfo.type)
			{
				case HOW_TO_GET_CARD_TYPE.GACHA:
				{
					// ガチャの解放条件を満たしているか確認
					long FeatureFlags = TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag;
					// Gacha needs both the pool flag and the pool view flag.
					if((FeatureFlags & FEATURE_CARD_POOL) == 0L || ( FeatureFlags & FEATURE_CARD_POOL_VIEW) == 0L)
					{
						OpenErrDialog();
						return;
					}
					// ガチャ打開
					if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_GACHA)
					{
						//ガチャ中なら表示を変更させる
						TSceneBaseBehaviourSingleton<Gacha>.instance.MoveGachaID(howToGetCardInfo.contentid);
					}
					else
					{
						
						// Leaving the evolution/fusion scene for another target clears its
						// isReturnPart flag first; the same step recurs in the other branches.
						if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARDEVOFUSION
							&& (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null))
						{
							TSceneBaseBehaviourSingleton<EvoFusion>.instance.isReturnPart = false;
						}

						// The gacha content id is passed along with the scene change.
						TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_GACHA, howToGetCardInfo.contentid, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
					}
					break;
				}
				case HOW_TO_GET_CARD_TYPE.TRADE_SHOP:
				{
					//カード交換　経路から入手の条件を達成していなければはじく
					long FeatureFlags = TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag;
					if ((FeatureFlags & FEATURE_TRADE_SHOP) == 0L)
					{
						OpenErrDialog();
						return;
					}
					//ここに交換崎のカードIDを入力
					TSingleton<GameMgr>.instance.how_to_get_content_id = howToGetCardInfo.contentid;
					// カード交換中ならそのままサーバー通信し表示を変更させる
					if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARD_EXCHANGE)
					{
						// The content id is stored on GameMgr just above, before choosing between
						// refreshing the open exchange scene and queuing a change to it.
						TSceneBaseBehaviourSingleton< CardExchange>.instance.OpenProduct() ;
					}
					else
					{
						
						if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARDEVOFUSION
							&& (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null))
						{
							TSceneBaseBehaviourSingleton<EvoFusion>.instance.isReturnPart = false;
						}

						TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARD_EXCHANGE, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
					}
				}
				break;
				case	HOW_TO_GET_CARD_TYPE.MISSION:
				{
					//ミッションの条件を満たしていない
					long FeatureFlags = TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag;
					if ((FeatureFlags & FEATURE_MULTI_MISSION) == 0L)
					{
						OpenErrDialog();
						return;
					}

					if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARDEVOFUSION
						&& (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null))
					{
						TSceneBaseBehaviourSingleton<EvoFusion>.instance.isReturnPart = false;
					}
					// ミッションで絞り込んで移動

					long transition_arg = Utility.Param.Make(1, howToGetCardInfo.contentid);
					// The mission scene receives a value built from the content id by
					// Utility.Param.Make, not the raw id.
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_MISSION, 0, transition_arg, scene.SimpleSceneMgr.RENDITION.DEFAULT, false);

					//遷移先ー＞SCENE_ID.SCENE_MISSION
				}
				break;
				case	HOW_TO_GET_CARD_TYPE.TEAMBATTLE:
				{
					//必要な機能がロックされている
					long FeatureFlags = TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag;
					// Team battle needs both the battle stage flag and the multi battle flag; the
					// tower sub-type also checks its own flag below.
					if ((FeatureFlags & FEATURE_BATTLE_STAGE) == 0L || (FeatureFlags & FEATURE_MULTI_BATTLE) == 0L)
					{

						OpenErrDialog();
						return;
					}
					if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARDEVOFUSION
						&& (TSceneBaseBehaviourSingleton<EvoFusion>.instance != null))
					{
						TSceneBaseBehaviourSingleton<EvoFusion>.instance.isReturnPart = false;
					}
					// 交換場所に誘導
					switch ((HOW_TO_GET_CARD_SUB_TYPE)howToGetCardInfo.subtype)
					{
						case HOW_TO_GET_CARD_SUB_TYPE.STAGE:
							// If no StageMgr exists, this sub-type does nothing beyond closing the
							// windows.
							if (TSingleton<StageMgr>.instanceIfExists != null)
							{
								TSingleton<StageMgr>.instanceIfExists.SetReturnParam(howToGetCardInfo.contentid);
								// The stage scene is entered only after the request returns; a
								// non-zero res_code deletes the StageMgr singleton and shows the
								// team battle error instead.
								TSingleton<StageMgr>.instanceIfExists.StageQuestShowSend(false
								, (CommonReceiveData _data) =>
								{
									// 失敗時
									if (_data.res_code != 0)
									{
										TSingleton<StageMgr>.delete();
										TSingleton<GameMgr>.instance.OpenHowToGetError(HOW_TO_GET_CARD_TYPE.TEAMBATTLE);
									}
									else
									{
										TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_STAGE, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
									}
								});
							}
							break;
						case HOW_TO_GET_CARD_SUB_TYPE.TOWER:
						{
							//試練の塔がアンロックされていない
							if ((TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag & FEATURE_MULTI_BATTLE_TOWER) == 0L)
							{
								OpenErrDialog();
								return;
							}

							//塔の誘導
							TSingleton<GameMgr>.instance.how_to_get_tower_id = howToGetCardInfo.contentid;
							// The tower id is handed over through GameMgr, not through the
							// transition arguments.
							TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);

						}
						break;
						default:
						{
							// Other sub-types go to stage team selection, with the content id both
							// stored on GameMgr and passed with the scene change.
							TSingleton<GameMgr>.instance.how_to_get_content_id = howToGetCardInfo.contentid;
							TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAMSELECTSTAGE, howToGetCardInfo.contentid, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
						}
						break;
					}

				}
				break;

				case HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.GOD_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.KNIGHT_EVOLUTION:
				case HOW_TO_GET_CARD_TYPE.LIMIT_EVOLUTION:
				{
					//進化・合成の条件を満たしていない
					long FeatureFlags = TSingleton<GameMgr>.instanceIfExists.NotificationInfo.unlock_feature_flag;
					// All four evolution types share the evolution/fusion flag and destination.
					if ((FeatureFlags & FEATURE_EVO_FUSION) == 0L)
					{

						OpenErrDialog();
						return;
					}

					// 交換場所に誘導
					TSingleton<GameMgr>.instance.how_to_get_card_id = howToGetCardInfo.contentid;
					// Inside the evolution/fusion scene the inventory is reopened in place after
					// the card id is stored on GameMgr; in any other scene a change to it is
					// queued.
					if (TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID == (int)scene.SCENE_ID.SCENE_CARDEVOFUSION)
					{
						//進化合成中なら表示を変更
						TSceneBaseBehaviourSingleton<EvoFusion>.instance.OpenHowToGetCardInventory();
					}
					else
					{
						TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDEVOFUSION, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);
					}
					break;
				}
			}


		}

	}// class CardInfoHowToGetCardButtonListItem
}; // ui.cardinfo
