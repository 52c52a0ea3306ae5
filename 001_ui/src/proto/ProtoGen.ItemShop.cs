/*
 * Sends and parses the item shop view, item purchase and event shop messages for ProtoGen. Each
 * Send method builds a MiniJSON request string and passes it to SendCall together with a
 * PROTO_METHOD_DEF id and its matching Receive method wrapped in a ProtoRecvFunc. Each Receive
 * method splits the raw reply on newlines into a common header, a JSON body and a response part,
 * and runs CommonReceive and then PopupReceive. It then copies the decoded body field by field
 * into a fresh receive-data object. Each path that returns hands that object to a protected
 * virtual hook, and the hook's result becomes the Receive method's return value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto {
	public partial class ProtoGen {
		// ----------------------------------------
		// アイテム

		public int ItemShopShowReceive(string protocol) {
			// The reply is line based: for "C\nB\nR" common is "C", body "B" and response "R". A
			// fourth or later line is ignored, so the JSON body has to sit on one line, because a
			// raw newline inside it would cut it in two. A null protocol throws here.
			string[] splits = protocol.Split('\n');
			string common   = splits[0];
			// With only a header line, body and response become empty strings instead of causing
			// an index error, and the empty body then leads to the early return below.
			string body     = (splits.Length > 1) ? splits[1] : string.Empty;
			// The third line goes to PopupReceive, which also runs on an empty string whenever the
			// common check passes.
			string response = (splits.Length > 2) ? splits[2] : string.Empty;

			// Created before any check, so the hook gets an object even when nothing is parsed.
			ItemShopShowReceiveData recvData = new ItemShopShowReceiveData();

			// コモン受付
			if( CommonReceive(common) < 0 || PopupReceive(response) < 0 || body.Length == 0 ){
				// The || chain stops at the first failure, so PopupReceive runs only if
				// CommonReceive returned zero or more. On any failure, or on an empty body, the
				// hook gets the unfilled recvData, so an override must cope with fields left at
				// their defaults.
				return onItemShopShow(recvData);
			}

			// 値の展開
			IDictionary hashData = (IDictionary)Json.Deserialize(body);
			// Reused for each top-level list below (tabs, then the user's jobs), so each use
			// reassigns it before checking it.
			IList     wkIList = null;

			// tabs
			wkIList = (IList)hashData["tabs"];
			// A missing, null or empty tabs list skips the allocation and leaves recvData.tabs as
			// the receive-data type sets it, not as an empty array. Otherwise the array length
			// matches the JSON list: three tab objects give tabs[0..2].
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.tabs = new ItemShopTabInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.tabs[i] = new ItemShopTabInfo();
					IDictionary wkHash2 = (IDictionary)wkIList[i];
					// ToString and then Enum.Parse accepts either a member name or numeric text,
					// so a MiniJSON integer 2 becomes "2" and maps to value 2. Enum.Parse does not
					// check that the number is a defined member, and text that is neither a name
					// nor a number throws ArgumentException. A null tab_type throws on ToString
					// before parsing.
					recvData.tabs[i].tab_type = (ITEM_SHOP_TAB_TYPE)Enum.Parse( typeof(ITEM_SHOP_TAB_TYPE), wkHash2["tab_type"].ToString() );	// タブの種類

					// lineup
					IList lineupIList = (IList)wkHash2["lineup"];
					if( null != lineupIList && lineupIList.Count > 0 ){
						// The lineup array is sized from each tab's own list, so tabs can differ:
						// tab 0 may hold 4 lineups while tab 1 holds none.
						recvData.tabs[i].lineup = new ItemShopLineupInfo[lineupIList.Count];
						for( int j=0; j<lineupIList.Count; j++ ){
							recvData.tabs[i].lineup[j] = new ItemShopLineupInfo();
							IDictionary wkHash3 = (IDictionary)lineupIList[j];
							// MiniJSON returns integers as long. Convert.ToInt32 narrows them and
							// throws OverflowException past the int range, and a JSON null
							// converts to 0. A number with a fraction arrives as double and is
							// rounded to the nearest integer, with ties going to the even one.
							recvData.tabs[i].lineup[j].item_shop_lineupid = System.Convert.ToInt32(wkHash3["item_shop_lineupid"]);						// ラインナップマスタID
							recvData.tabs[i].lineup[j].pictid             = System.Convert.ToInt32(wkHash3["pictid"]);											// 画像ID
							// Strings are taken with a plain cast, so a JSON null gives null, but
							// a number in this slot throws InvalidCastException rather than being
							// converted.
							recvData.tabs[i].lineup[j].lineup_name        = (string)wkHash3["lineup_name"];													// ラインナップタブの名前
							recvData.tabs[i].lineup[j].pay_type           = (PAY_TYPE)Enum.Parse( typeof(PAY_TYPE), wkHash3["pay_type"].ToString() );		// 購入タイプ
							recvData.tabs[i].lineup[j].pay_typeid         = System.Convert.ToInt32(wkHash3["pay_typeid"]);										// 購入対象ID
							recvData.tabs[i].lineup[j].price              = System.Convert.ToInt32(wkHash3["price"]);											// 価格
							recvData.tabs[i].lineup[j].stock_num          = System.Convert.ToInt32(wkHash3["stock_num"]);										// 在庫数
							// stock_num and stock_remain_num are copied as given; nothing here
							// compares them or checks that the remainder fits within the stock.
							recvData.tabs[i].lineup[j].stock_remain_num   = System.Convert.ToInt32(wkHash3["stock_remain_num"]);										// 在庫残り数
							// ToSByte limits stock_type to -128..127; a value outside that range
							// throws OverflowException and aborts the whole receive before the
							// hook runs.
							recvData.tabs[i].lineup[j].stock_type         = System.Convert.ToSByte(wkHash3["stock_type"]);										// 在庫タイプ(SHOP_STOCK_TYPE)
							recvData.tabs[i].lineup[j].appear_end         = System.Convert.ToInt32(wkHash3["appear_end"]);										// 枠削除日時
							recvData.tabs[i].lineup[j].note               = (string)wkHash3["note"];															// 備考
							recvData.tabs[i].lineup[j].buy_num_max        = System.Convert.ToInt32(wkHash3["buy_num_max"]);										// 最大購入可能数

							// interiors
							IList interiorIList = (IList)wkHash3["interiors"];
							// Interiors sit one level deeper, under each lineup entry. The same
							// null-or-empty rule applies, so a lineup with no interiors keeps
							// interiors at its default while its own fields above are still
							// filled.
							if( null != interiorIList && interiorIList.Count > 0 ){
								recvData.tabs[i].lineup[j].interiors = new ItemShopLineupInteriorInfo[interiorIList.Count];
								for( int k=0; k<interiorIList.Count; k++ ){
									recvData.tabs[i].lineup[j].interiors[k] = new ItemShopLineupInteriorInfo();
									IDictionary wkHash4 = (IDictionary)interiorIList[k];
									// Same name-or-number parsing as tab_type, here against
									// ITEM_SHOP_BUY_TYPE.
									recvData.tabs[i].lineup[j].interiors[k].buy_type     = (ITEM_SHOP_BUY_TYPE)Enum.Parse( typeof(ITEM_SHOP_BUY_TYPE), wkHash4["buy_type"].ToString() );	// 購入アイテムの種別
									recvData.tabs[i].lineup[j].interiors[k].buy_typeid   = System.Convert.ToInt32(wkHash4["buy_typeid"]);					// 購入アイテムの種類ID
									recvData.tabs[i].lineup[j].interiors[k].num          = System.Convert.ToInt32(wkHash4["num"]);							// 数
									recvData.tabs[i].lineup[j].interiors[k].own_num      = System.Convert.ToInt32(wkHash4["own_num"]);						// 所持数
								}
							}
						}
					}
				}
			}

			// ユーザー情報
			IDictionary userHash = (IDictionary)hashData["user"];
			// Unlike the lists, the user object is read without a null check: a missing or null
			// user makes userHash null, the first lookup throws, and onItemShopShow is not
			// reached. Fields are written into recvData.user in place, so that member must already
			// exist once recvData is constructed.
			recvData.user.userid                          = System.Convert.ToInt32(userHash["userid"]);							// ユーザーID
			recvData.user.name                            = (string)userHash["name"];							// ユーザー名
			recvData.user.active_arthur_type              = System.Convert.ToSByte(userHash["active_arthur_type"]);							// アクティブなアーサーの型
			recvData.user.arthur_rank                     = System.Convert.ToInt32(userHash["arthur_rank"]);							// アーサーランク
			recvData.user.lv                              = System.Convert.ToInt32(userHash["lv"]);							// レベル
			recvData.user.exp                             = System.Convert.ToInt32(userHash["exp"]);							// 経験値
			recvData.user.now_lv_exp                      = System.Convert.ToInt32(userHash["now_lv_exp"]);							// 現在のレベルに必要な経験値
			recvData.user.next_lv_exp                     = System.Convert.ToInt32(userHash["next_lv_exp"]);							// 次のレベルまで必要な経験値
			recvData.user.fame                            = System.Convert.ToInt32(userHash["fame"]);							// 名声度
			// leader_card_uniqid is the only 64-bit user field, read with ToInt64 so it keeps the
			// full long that MiniJSON decoded.
			recvData.user.leader_card_uniqid              = System.Convert.ToInt64(userHash["leader_card_uniqid"]);							// リーダーカードのユニークID
			recvData.user.leader_cardid                   = System.Convert.ToInt32(userHash["leader_cardid"]);							// リーダーカードのカードID
			recvData.user.comment                         = (string)userHash["comment"];							// ユーザーコメント
			recvData.user.ap                              = System.Convert.ToInt32(userHash["ap"]);							// AP
			recvData.user.ap_max                          = System.Convert.ToInt32(userHash["ap_max"]);							// AP上限
			recvData.user.ap_next_sec                     = System.Convert.ToInt32(userHash["ap_next_sec"]);							// AP次回自然回復秒
			recvData.user.ap_heal_sec                     = System.Convert.ToInt32(userHash["ap_heal_sec"]);							// AP1回復にかかる時間(秒)
			recvData.user.bp                              = System.Convert.ToInt32(userHash["bp"]);							// BP
			recvData.user.bp_max                          = System.Convert.ToInt32(userHash["bp_max"]);							// BP上限
			recvData.user.bp_next_sec                     = System.Convert.ToInt32(userHash["bp_next_sec"]);							// BP次回自然回復秒
			recvData.user.bp_heal_sec                     = System.Convert.ToInt32(userHash["bp_heal_sec"]);							// BP1回復にかかる時間(秒)
			recvData.user.card_max_extend                 = System.Convert.ToInt32(userHash["card_max_extend"]);							// 課金による所持可能カート拡張数
			recvData.user.card_num                        = System.Convert.ToInt32(userHash["card_num"]);							// 所持数
			recvData.user.card_max                        = System.Convert.ToInt32(userHash["card_max"]);							// 所持可能上限数
			recvData.user.card_extend_limit               = System.Convert.ToInt32(userHash["card_extend_limit"]);							// カード拡張可能上限
			recvData.user.card_container_num              = System.Convert.ToInt32(userHash["card_container_num"]);							// 所持数
			recvData.user.card_container_max_extend       = System.Convert.ToInt32(userHash["card_container_max_extend"]);							// 課金による所持可能上限拡張数
			recvData.user.card_container_max              = System.Convert.ToInt32(userHash["card_container_max"]);							// 所持可能上限数
			recvData.user.card_container_extend_limit     = System.Convert.ToInt32(userHash["card_container_extend_limit"]);							// カードコンテナ拡張可能上限
			recvData.user.sphr_num                        = System.Convert.ToInt32(userHash["sphr_num"]);							// 聖晶石所持数
			recvData.user.sphr_max                        = System.Convert.ToInt32(userHash["sphr_max"]);							// 聖晶石所持上限
			recvData.user.friend_max                      = System.Convert.ToInt32(userHash["friend_max"]);							// 所持可能上限数
			recvData.user.friend_max_extend               = System.Convert.ToInt32(userHash["friend_max_extend"]);							// 課金による所持可能フレンド拡張数
			recvData.user.friend_extend_limit             = System.Convert.ToInt32(userHash["friend_extend_limit"]);							// フレンド拡張可能上限
			recvData.user.gold                            = System.Convert.ToInt32(userHash["gold"]);							// ゴールド
			recvData.user.fp                              = System.Convert.ToInt32(userHash["fp"]);							// friendPoint
			recvData.user.coin                            = System.Convert.ToInt32(userHash["coin"]);							// 有償コイン
			recvData.user.coin_free                       = System.Convert.ToInt32(userHash["coin_free"]);							// 無償コイン
			// enter_state and navi_type are sbyte like stock_type, with the same -128..127 limit.
			recvData.user.enter_state                     = System.Convert.ToSByte(userHash["enter_state"]);							// 後衛配置状態(ENTER_STATE)
			recvData.user.navi_type                       = System.Convert.ToSByte(userHash["navi_type"]);							// ナビタイプ(NAVI_TYPE)
			recvData.user.inviteid                        = (string)userHash["inviteid"];							// 招待ID

			// jobs
			wkIList = (IList)userHash["jobs"];
			// jobs lives inside the user object rather than at the top level. As with tabs, a
			// missing or empty list leaves user.jobs at its default.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.user.jobs = new JobInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					// The array index follows the order of the JSON list, and the four stat values
					// are copied straight across.
					recvData.user.jobs[i] = new JobInfo();
					IDictionary wkHash2   = (IDictionary)wkIList[i];
					recvData.user.jobs[i].hp   = System.Convert.ToInt32(wkHash2["hp"]);							// HPパラメーター
					recvData.user.jobs[i].atkp = System.Convert.ToInt32(wkHash2["atkp"]);							// ATKパラメーター
					recvData.user.jobs[i].intp = System.Convert.ToInt32(wkHash2["intp"]);							// 知力パラメーター
					recvData.user.jobs[i].mndp = System.Convert.ToInt32(wkHash2["mndp"]);							// 精神力パラメーター
				}
			}

			// These fields come after the jobs block in the code, but each is looked up by key, so
			// their position in the JSON does not matter.
			recvData.user.deck_max_per_arthur             = System.Convert.ToInt32(userHash["deck_max_per_arthur"]);							// アーサー毎に保持するデッキ数
			recvData.user.tag_name                        = (string)userHash["tag_name"];							// 紹介文タグ
			recvData.user.support_deck_set_card_num       = System.Convert.ToInt32(userHash["support_deck_set_card_num"]);							// サポート配置で配置しているカードの数
			recvData.user.bridgeid                        = (string)userHash["bridgeid"];							// ブリッジログイン認証用ID
			recvData.user.buddy_num                       = System.Convert.ToInt32(userHash["buddy_num"]);							// バディ登録数
			recvData.user.buddy_max                       = System.Convert.ToInt32(userHash["buddy_max"]);							// バディ登録数上限

			// ボーナス
			IDictionary bonusHash = (IDictionary)hashData["bonus"];
			// bonus, like user, has no null check, so a reply lacking it throws here after tabs
			// and user are already filled.
			recvData.bonus.bonus_end_time                 = System.Convert.ToInt32(bonusHash["bonus_end_time"]);							// ボーナス終了日時
			recvData.bonus.present_end_time               = System.Convert.ToInt32(bonusHash["present_end_time"]);							// プレゼントボックス操作解放終了日時
			// info_url is kept as the raw string from the reply.
			recvData.bonus.info_url                       = (string)bonusHash["info_url"];							// 補足情報URL

			// Reached only after every section parsed without an exception; the hook's return
			// value goes straight back to the caller.
			return onItemShopShow(recvData);
		}

		/// <summary>
		/// The default hook ignores the data and returns 0. It is called on both the early-failure
		/// path and the fully parsed path, so an override sees both.
		/// </summary>
		protected virtual int onItemShopShow(ItemShopShowReceiveData recvData){ return 0; }

		public int ItemShopShowSend(ItemShopShowSendData item_shop_showSendData){
			// Starts empty, and no field is ever added for this request, so it serializes to "{}".
			Dictionary<string, object> sets = new Dictionary<string, object>();

			string protocol = null;
			// A null request object sends the serialized empty object "{}".
			if(null == item_shop_showSendData){
				protocol = MiniJSON.Json.Serialize(sets);
				return SendCall(protocol, PROTO_METHOD_DEF.ITEMSHOPSHOW, new ProtoRecvFunc(ItemShopShowReceive) );
			}

			// A non-null request sends an empty string as the protocol text instead of "{}", and
			// no field of item_shop_showSendData is read. Both branches pass the same method id
			// and ItemShopShowReceive as the reply handler, and both return whatever SendCall
			// returns.
			protocol = string.Empty;
			return SendCall(protocol, PROTO_METHOD_DEF.ITEMSHOPSHOW, new ProtoRecvFunc(ItemShopShowReceive) );
		}
		/// <summary>
		/// Framing, the early exit and the hook call work as in ItemShopShowReceive. Here the body
		/// carries the top-level keys items, new_stampids, pay_item, is_item_in_present_box, user
		/// and tabs.
		/// </summary>
		public int ItemShopBuyReceive(string protocol) {
			string[] splits = protocol.Split('\n');
			string common   = splits[0];
			string body     = (splits.Length > 1) ? splits[1] : string.Empty;
			string response = (splits.Length > 2) ? splits[2] : string.Empty;

			ItemShopBuyReceiveData recvData = new ItemShopBuyReceiveData();

			// コモン受付
			if( CommonReceive(common) < 0 || PopupReceive(response) < 0 || body.Length == 0 ){
				// A failed common or popup check, or an empty body, gives onItemShopBuy an
				// unfilled ItemShopBuyReceiveData.
				return onItemShopBuy(recvData);
			}

			// 値の展開
			IDictionary hashData = (IDictionary)Json.Deserialize(body);
			IList     wkIList = null;

			// items
			wkIList = (IList)hashData["items"];
			// Each items entry holds a nested exchange object, which in turn holds a reward
			// object. Both are written into items[i].exchange and exchange.reward in place, so a
			// new ItemInfo must already provide them.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.items = new ItemInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.items[i] = new ItemInfo();
					IDictionary wkHash2 = (IDictionary)wkIList[i];
					recvData.items[i].itemid     = System.Convert.ToInt32(wkHash2["itemid"]);							// アイテムID
					// num is taken as sent, with no sign or range check beyond the int limit.
					recvData.items[i].num        = System.Convert.ToInt32(wkHash2["num"]);							// 増減した数
					recvData.items[i].limit_time = System.Convert.ToInt32(wkHash2["limit_time"]);							// 保持期限
					// exchange is cast and used without a null check, so an items entry lacking it
					// throws at the next line.
					IDictionary exchange1Hash    = (IDictionary)wkHash2["exchange"];														// 交換情報
					recvData.items[i].exchange.is_appear_event                               = System.Convert.ToSByte(exchange1Hash["is_appear_event"]);					// イベント期間中のアイテムかどうか
					recvData.items[i].exchange.eventid                                       = System.Convert.ToInt32(exchange1Hash["eventid"]);							// 必要ポイント増減に対応するイベントID
					recvData.items[i].exchange.need_num                                      = System.Convert.ToInt32(exchange1Hash["need_num"]);							// 交換に必要な数
					// reward is likewise required inside exchange; a missing reward throws on the
					// type lookup.
					IDictionary reward1Hash                                                  = (IDictionary)exchange1Hash["reward"];																	// 交換報酬情報
					recvData.items[i].exchange.reward.type                                   = System.Convert.ToInt32(reward1Hash["type"]);								// 報酬のタイプ
					recvData.items[i].exchange.reward.num                                    = System.Convert.ToInt32(reward1Hash["num"]);								// 報酬の数
					recvData.items[i].exchange.reward.reward_typeid                          = System.Convert.ToInt32(reward1Hash["reward_typeid"]);						// 報酬の種別ID
					// card_lv and card_fame are narrowed to short (-32768..32767) while card_love
					// stays int; a value past the short range throws OverflowException.
					recvData.items[i].exchange.reward.card_lv                                = System.Convert.ToInt16(reward1Hash["card_lv"]);							// ミントカードの場合付与されているレベル
					recvData.items[i].exchange.reward.card_fame                              = System.Convert.ToInt16(reward1Hash["card_fame"]);							// ミントカードの場合付与されている名声度
					recvData.items[i].exchange.reward.card_love                              = System.Convert.ToInt32(reward1Hash["card_love"]);							// ミントカードの場合付与されている愛情度
					// カードのスキルLV
					IList reward1HashIList			= (IList)reward1Hash["card_skill_lv"];
					// card_skill_lv is optional: when missing or empty it keeps its default rather
					// than becoming an empty array.
					if( null != reward1HashIList && reward1HashIList.Count > 0 ){
						recvData.items[i].exchange.reward.card_skill_lv = new short[reward1HashIList.Count];
						for( int k=0; k<reward1HashIList.Count; k++ ){
							// The list position is kept as the array index, so [1, 3] gives
							// card_skill_lv[0] = 1 and card_skill_lv[1] = 3.
							recvData.items[i].exchange.reward.card_skill_lv[k] = System.Convert.ToInt16(reward1HashIList[k]);						// スキルレベル(適用中のインデックスで格納)
						}
					}
				}
			}

			// new_stampids
			wkIList = (IList)hashData["new_stampids"];
			// new_stampids is a flat list of numbers, so each element is converted directly with
			// no dictionary cast: [5, 9] gives an int array of length 2.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.new_stampids = new int[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.new_stampids[i] = System.Convert.ToInt32(wkIList[i]);
				}
			}

			// pay_item
			wkIList = (IList)hashData["pay_item"];
			// pay_item has the same shape as items and is parsed by a copy of that loop. A change
			// to how ItemInfo is read has to be made in both loops to keep them alike.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.pay_item = new ItemInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.pay_item[i] = new ItemInfo();
					IDictionary wkHash2 = (IDictionary)wkIList[i];
					recvData.pay_item[i].itemid     = System.Convert.ToInt32(wkHash2["itemid"]);							// アイテムID
					recvData.pay_item[i].num        = System.Convert.ToInt32(wkHash2["num"]);							// 増減した数
					recvData.pay_item[i].limit_time = System.Convert.ToInt32(wkHash2["limit_time"]);							// 保持期限
					IDictionary exchange1Hash    = (IDictionary)wkHash2["exchange"];														// 交換情報
					recvData.pay_item[i].exchange.is_appear_event                               = System.Convert.ToSByte(exchange1Hash["is_appear_event"]);					// イベント期間中のアイテムかどうか
					recvData.pay_item[i].exchange.eventid                                       = System.Convert.ToInt32(exchange1Hash["eventid"]);							// 必要ポイント増減に対応するイベントID
					recvData.pay_item[i].exchange.need_num                                      = System.Convert.ToInt32(exchange1Hash["need_num"]);							// 交換に必要な数
					IDictionary reward1Hash                                                     = (IDictionary)exchange1Hash["reward"];																	// 交換報酬情報
					recvData.pay_item[i].exchange.reward.type                                   = System.Convert.ToInt32(reward1Hash["type"]);								// 報酬のタイプ
					recvData.pay_item[i].exchange.reward.num                                    = System.Convert.ToInt32(reward1Hash["num"]);								// 報酬の数
					recvData.pay_item[i].exchange.reward.reward_typeid                          = System.Convert.ToInt32(reward1Hash["reward_typeid"]);						// 報酬の種別ID
					recvData.pay_item[i].exchange.reward.card_lv                                = System.Convert.ToInt16(reward1Hash["card_lv"]);							// ミントカードの場合付与されているレベル
					recvData.pay_item[i].exchange.reward.card_fame                              = System.Convert.ToInt16(reward1Hash["card_fame"]);							// ミントカードの場合付与されている名声度
					recvData.pay_item[i].exchange.reward.card_love                              = System.Convert.ToInt32(reward1Hash["card_love"]);							// ミントカードの場合付与されている愛情度
					// カードのスキルLV
					IList reward1HashIList			= (IList)reward1Hash["card_skill_lv"];
					if( null != reward1HashIList && reward1HashIList.Count > 0 ){
						recvData.pay_item[i].exchange.reward.card_skill_lv = new short[reward1HashIList.Count];
						for( int k=0; k<reward1HashIList.Count; k++ ){
							recvData.pay_item[i].exchange.reward.card_skill_lv[k] = System.Convert.ToInt16(reward1HashIList[k]);						// スキルレベル(適用中のインデックスで格納)
						}
					}
				}
			}
			// This flag sits at the top level of the body, not inside user. It is an sbyte, so
			// only -128..127 are accepted.
			recvData.is_item_in_present_box               = System.Convert.ToSByte(hashData["is_item_in_present_box"]);							// プレゼントボックスにアイテムがあるかどうか

			// ユーザー情報
			IDictionary userHash = (IDictionary)hashData["user"];
			// Same user copy as in ItemShopShowReceive, key for key. Here too user has no null
			// check, so a reply missing it throws before tabs are parsed.
			recvData.user.userid                          = System.Convert.ToInt32(userHash["userid"]);							// ユーザーID
			recvData.user.name                            = (string)userHash["name"];							// ユーザー名
			recvData.user.active_arthur_type              = System.Convert.ToSByte(userHash["active_arthur_type"]);							// アクティブなアーサーの型
			recvData.user.arthur_rank                     = System.Convert.ToInt32(userHash["arthur_rank"]);							// アーサーランク
			recvData.user.lv                              = System.Convert.ToInt32(userHash["lv"]);							// レベル
			recvData.user.exp                             = System.Convert.ToInt32(userHash["exp"]);							// 経験値
			recvData.user.now_lv_exp                      = System.Convert.ToInt32(userHash["now_lv_exp"]);							// 現在のレベルに必要な経験値
			recvData.user.next_lv_exp                     = System.Convert.ToInt32(userHash["next_lv_exp"]);							// 次のレベルまで必要な経験値
			recvData.user.fame                            = System.Convert.ToInt32(userHash["fame"]);							// 名声度
			recvData.user.leader_card_uniqid              = System.Convert.ToInt64(userHash["leader_card_uniqid"]);							// リーダーカードのユニークID
			recvData.user.leader_cardid                   = System.Convert.ToInt32(userHash["leader_cardid"]);							// リーダーカードのカードID
			recvData.user.comment                         = (string)userHash["comment"];							// ユーザーコメント
			recvData.user.ap                              = System.Convert.ToInt32(userHash["ap"]);							// AP
			recvData.user.ap_max                          = System.Convert.ToInt32(userHash["ap_max"]);							// AP上限
			recvData.user.ap_next_sec                     = System.Convert.ToInt32(userHash["ap_next_sec"]);							// AP次回自然回復秒
			recvData.user.ap_heal_sec                     = System.Convert.ToInt32(userHash["ap_heal_sec"]);							// AP1回復にかかる時間(秒)
			recvData.user.bp                              = System.Convert.ToInt32(userHash["bp"]);							// BP
			recvData.user.bp_max                          = System.Convert.ToInt32(userHash["bp_max"]);							// BP上限
			recvData.user.bp_next_sec                     = System.Convert.ToInt32(userHash["bp_next_sec"]);							// BP次回自然回復秒
			recvData.user.bp_heal_sec                     = System.Convert.ToInt32(userHash["bp_heal_sec"]);							// BP1回復にかかる時間(秒)
			recvData.user.card_max_extend                 = System.Convert.ToInt32(userHash["card_max_extend"]);							// 課金による所持可能カート拡張数
			recvData.user.card_num                        = System.Convert.ToInt32(userHash["card_num"]);							// 所持数
			recvData.user.card_max                        = System.Convert.ToInt32(userHash["card_max"]);							// 所持可能上限数
			recvData.user.card_extend_limit               = System.Convert.ToInt32(userHash["card_extend_limit"]);							// カード拡張可能上限
			recvData.user.card_container_num              = System.Convert.ToInt32(userHash["card_container_num"]);							// 所持数
			recvData.user.card_container_max_extend       = System.Convert.ToInt32(userHash["card_container_max_extend"]);							// 課金による所持可能上限拡張数
			recvData.user.card_container_max              = System.Convert.ToInt32(userHash["card_container_max"]);							// 所持可能上限数
			recvData.user.card_container_extend_limit     = System.Convert.ToInt32(userHash["card_container_extend_limit"]);							// カードコンテナ拡張可能上限
			recvData.user.sphr_num                        = System.Convert.ToInt32(userHash["sphr_num"]);							// 聖晶石所持数
			recvData.user.sphr_max                        = System.Convert.ToInt32(userHash["sphr_max"]);							// 聖晶石所持上限
			recvData.user.friend_max                      = System.Convert.ToInt32(userHash["friend_max"]);							// 所持可能上限数
			recvData.user.friend_max_extend               = System.Convert.ToInt32(userHash["friend_max_extend"]);							// 課金による所持可能フレンド拡張数
			recvData.user.friend_extend_limit             = System.Convert.ToInt32(userHash["friend_extend_limit"]);							// フレンド拡張可能上限
			recvData.user.gold                            = System.Convert.ToInt32(userHash["gold"]);							// ゴールド
			recvData.user.fp                              = System.Convert.ToInt32(userHash["fp"]);							// friendPoint
			recvData.user.coin                            = System.Convert.ToInt32(userHash["coin"]);							// 有償コイン
			recvData.user.coin_free                       = System.Convert.ToInt32(userHash["coin_free"]);							// 無償コイン
			recvData.user.enter_state                     = System.Convert.ToSByte(userHash["enter_state"]);							// 後衛配置状態(ENTER_STATE)
			recvData.user.navi_type                       = System.Convert.ToSByte(userHash["navi_type"]);							// ナビタイプ(NAVI_TYPE)
			recvData.user.inviteid                        = (string)userHash["inviteid"];							// 招待ID

			// jobs
			wkIList = (IList)userHash["jobs"];
			// jobs again comes from the user object, reusing wkIList after the new_stampids and
			// pay_item lists.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.user.jobs = new JobInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.user.jobs[i] = new JobInfo();
					IDictionary wkHash2   = (IDictionary)wkIList[i];
					recvData.user.jobs[i].hp   = System.Convert.ToInt32(wkHash2["hp"]);							// HPパラメーター
					recvData.user.jobs[i].atkp = System.Convert.ToInt32(wkHash2["atkp"]);							// ATKパラメーター
					recvData.user.jobs[i].intp = System.Convert.ToInt32(wkHash2["intp"]);							// 知力パラメーター
					recvData.user.jobs[i].mndp = System.Convert.ToInt32(wkHash2["mndp"]);							// 精神力パラメーター
				}
			}

			recvData.user.deck_max_per_arthur             = System.Convert.ToInt32(userHash["deck_max_per_arthur"]);							// アーサー毎に保持するデッキ数
			recvData.user.tag_name                        = (string)userHash["tag_name"];							// 紹介文タグ
			recvData.user.support_deck_set_card_num       = System.Convert.ToInt32(userHash["support_deck_set_card_num"]);							// サポート配置で配置しているカードの数
			recvData.user.bridgeid                        = (string)userHash["bridgeid"];							// ブリッジログイン認証用ID
			recvData.user.buddy_num                       = System.Convert.ToInt32(userHash["buddy_num"]);							// バディ登録数
			recvData.user.buddy_max                       = System.Convert.ToInt32(userHash["buddy_max"]);							// バディ登録数上限

			// tabs
			wkIList = (IList)hashData["tabs"];
			// Tabs are parsed last here, after user, while ItemShopShowReceive parses them first.
			// Since each section is keyed, the order only decides which sections are already
			// filled when an exception stops parsing.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.tabs = new ItemShopTabInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.tabs[i] = new ItemShopTabInfo();
					IDictionary wkHash2 = (IDictionary)wkIList[i];
					recvData.tabs[i].tab_type = (ITEM_SHOP_TAB_TYPE)Enum.Parse( typeof(ITEM_SHOP_TAB_TYPE), wkHash2["tab_type"].ToString() );	// タブの種類

					// lineup
					IList lineupIList = (IList)wkHash2["lineup"];
					if( null != lineupIList && lineupIList.Count > 0 ){
						recvData.tabs[i].lineup = new ItemShopLineupInfo[lineupIList.Count];
						for( int j=0; j<lineupIList.Count; j++ ){
							recvData.tabs[i].lineup[j] = new ItemShopLineupInfo();
							IDictionary wkHash3 = (IDictionary)lineupIList[j];
							recvData.tabs[i].lineup[j].item_shop_lineupid = System.Convert.ToInt32(wkHash3["item_shop_lineupid"]);						// ラインナップマスタID
							recvData.tabs[i].lineup[j].pictid             = System.Convert.ToInt32(wkHash3["pictid"]);											// 画像ID
							recvData.tabs[i].lineup[j].lineup_name        = (string)wkHash3["lineup_name"];													// ラインナップタブの名前
							recvData.tabs[i].lineup[j].pay_type           = (PAY_TYPE)Enum.Parse( typeof(PAY_TYPE), wkHash3["pay_type"].ToString() );		// 購入タイプ
							recvData.tabs[i].lineup[j].pay_typeid         = System.Convert.ToInt32(wkHash3["pay_typeid"]);										// 購入対象ID
							recvData.tabs[i].lineup[j].price              = System.Convert.ToInt32(wkHash3["price"]);											// 価格
							recvData.tabs[i].lineup[j].stock_num          = System.Convert.ToInt32(wkHash3["stock_num"]);										// 在庫数
							recvData.tabs[i].lineup[j].stock_remain_num   = System.Convert.ToInt32(wkHash3["stock_remain_num"]);										// 在庫残り数
							recvData.tabs[i].lineup[j].stock_type         = System.Convert.ToSByte(wkHash3["stock_type"]);										// 在庫タイプ(SHOP_STOCK_TYPE)
							recvData.tabs[i].lineup[j].appear_end         = System.Convert.ToInt32(wkHash3["appear_end"]);										// 枠削除日時
							recvData.tabs[i].lineup[j].note               = (string)wkHash3["note"];															// 備考
							recvData.tabs[i].lineup[j].buy_num_max        = System.Convert.ToInt32(wkHash3["buy_num_max"]);										// 最大購入可能数

							// interiors
							IList interiorIList = (IList)wkHash3["interiors"];
							if( null != interiorIList && interiorIList.Count > 0 ){
								recvData.tabs[i].lineup[j].interiors = new ItemShopLineupInteriorInfo[interiorIList.Count];
								for( int k=0; k<interiorIList.Count; k++ ){
									recvData.tabs[i].lineup[j].interiors[k] = new ItemShopLineupInteriorInfo();
									IDictionary wkHash4 = (IDictionary)interiorIList[k];
									// Same name-or-number parsing into ITEM_SHOP_BUY_TYPE as in
									// the shop view.
									recvData.tabs[i].lineup[j].interiors[k].buy_type     = (ITEM_SHOP_BUY_TYPE)Enum.Parse( typeof(ITEM_SHOP_BUY_TYPE), wkHash4["buy_type"].ToString() );	// 購入アイテムの種別
									recvData.tabs[i].lineup[j].interiors[k].buy_typeid   = System.Convert.ToInt32(wkHash4["buy_typeid"]);					// 購入アイテムの種類ID
									recvData.tabs[i].lineup[j].interiors[k].num          = System.Convert.ToInt32(wkHash4["num"]);							// 数
									recvData.tabs[i].lineup[j].interiors[k].own_num      = System.Convert.ToInt32(wkHash4["own_num"]);						// 所持数
								}
							}
						}
					}
				}
			}
			// Returns the hook's result; this reply has no bonus section to parse.
			return onItemShopBuy(recvData);
		}

		/// <summary>
		/// The default returns 0. An override receives the purchase reply, including the tabs and
		/// user read above.
		/// </summary>
		protected virtual int onItemShopBuy(ItemShopBuyReceiveData recvData){ return 0; }

		public int ItemShopBuySend(ItemShopBuySendData item_shop_buySendData){
			// Request keys are added only when a request object is given.
			Dictionary<string, object> sets = new Dictionary<string, object>();

			string protocol = null;
			// A null request sends "{}", so the JSON carries no lineup id, count or popup id.
			if(null == item_shop_buySendData){
				protocol = MiniJSON.Json.Serialize(sets);
				return SendCall(protocol, PROTO_METHOD_DEF.ITEMSHOPBUY, new ProtoRecvFunc(ItemShopBuyReceive) );
			}

			// Each key is added once, so Dictionary.Add cannot meet a duplicate. For
			// item_shop_lineupid 1001, buy_num 2 and popupid 0, the serialized text holds exactly
			// those three pairs.
			sets.Add( "item_shop_lineupid", item_shop_buySendData.item_shop_lineupid );
			sets.Add( "buy_num", item_shop_buySendData.buy_num );
			sets.Add( "popupid", item_shop_buySendData.popupid );
			protocol = MiniJSON.Json.Serialize(sets);
			// Sends under ITEMSHOPBUY with ItemShopBuyReceive as the reply parser and returns
			// SendCall's result unchanged.
			return SendCall(protocol, PROTO_METHOD_DEF.ITEMSHOPBUY, new ProtoRecvFunc(ItemShopBuyReceive) );
		}
		/// <summary>
		/// Framing and the early exit match the item shop receivers. The body has one top-level
		/// list, shops, and each shop has its own nested lineups list.
		/// </summary>
		public int EventShopShowReceive(string protocol) {
			string[] splits = protocol.Split('\n');
			string common   = splits[0];
			string body     = (splits.Length > 1) ? splits[1] : string.Empty;
			string response = (splits.Length > 2) ? splits[2] : string.Empty;

			EventShopShowReceiveData recvData = new EventShopShowReceiveData();

			// コモン受付
			if( CommonReceive(common) < 0 || PopupReceive(response) < 0 || body.Length == 0 ){
				// On failure onEventShopShow gets an EventShopShowReceiveData with nothing parsed
				// into it.
				return onEventShopShow(recvData);
			}

			// 値の展開
			IDictionary hashData = (IDictionary)Json.Deserialize(body);
			// Used only for shops in this method.
			IList     wkIList = null;

			// shops
			wkIList = (IList)hashData["shops"];
			// A missing or empty shops list leaves shops at its default, and the hook still runs
			// with it.
			if( null != wkIList && wkIList.Count > 0 ){
				recvData.shops = new EventShopInfo[wkIList.Count];
				for( int i=0; i<wkIList.Count; i++ ){
					recvData.shops[i] = new EventShopInfo();
					IDictionary wkHash2 = (IDictionary)wkIList[i];
					// Each shop entry carries its event id plus the point item id and count, all
					// read as int.
					recvData.shops[i].eventid                = System.Convert.ToInt32(wkHash2["eventid"]);						// イベントID
					recvData.shops[i].point_itemid           = System.Convert.ToInt32(wkHash2["point_itemid"]);					// 所持しているアイテムID
					recvData.shops[i].point_item_num         = System.Convert.ToInt32(wkHash2["point_item_num"]);				// 所持しているアイテムの個数

					// lineups
					IList lineupsIList = (IList)wkHash2["lineups"];
					// lineups belongs to each shop. A shop with no lineups keeps lineups at its
					// default while its eventid and point fields are still filled.
					if( null != lineupsIList && lineupsIList.Count > 0 ){
						recvData.shops[i].lineups = new EventShopLineupInfo[lineupsIList.Count];
						for( int j=0; j<lineupsIList.Count; j++ ){
							recvData.shops[i].lineups[j] = new EventShopLineupInfo();
							IDictionary wkHash3 = (IDictionary)lineupsIList[j];
							recvData.shops[i].lineups[j].event_shop_lineupid    = System.Convert.ToInt32(wkHash3["event_shop_lineupid"]);		// イベントショップ配置ID
							recvData.shops[i].lineups[j].lineup_name            = (string)wkHash3["lineup_name"];								// ラインナップ名
							// image_url, like lineup_name, is a string cast, so it must be a JSON
							// string or null.
							recvData.shops[i].lineups[j].image_url              = (string)wkHash3["image_url"];								// 画像URL（交換ショップ画像に登録）
							recvData.shops[i].lineups[j].price                  = System.Convert.ToInt32(wkHash3["price"]);					// 交換に必要なポイント
							recvData.shops[i].lineups[j].stock_num              = System.Convert.ToInt32(wkHash3["stock_num"]);				// 在庫数
							recvData.shops[i].lineups[j].stock_remain_num       = System.Convert.ToInt32(wkHash3["stock_remain_num"]);		// 在庫残り数
							recvData.shops[i].lineups[j].stock_type             = System.Convert.ToSByte(wkHash3["stock_type"]);				// 在庫タイプ（SHOP_STOCK_TYPE）
							// stock_type and is_feature are both sbyte, so each must fit
							// -128..127.
							recvData.shops[i].lineups[j].is_feature             = System.Convert.ToSByte(wkHash3["is_feature"]);				// 目玉商品かどうか
						}
					}
				}
			}
			// The hook's result is returned as is.
			return onEventShopShow(recvData);
		}

		/// <summary>
		/// The default hook returns 0, for the early-failure path as well as for parsed data.
		/// </summary>
		protected virtual int onEventShopShow(EventShopShowReceiveData recvData){ return 0; }

		public int EventShopShowSend(EventShopShowSendData event_shop_showSendData){
			Dictionary<string, object> sets = new Dictionary<string, object>();

			string protocol = null;
			// A null request sends "{}" without an eventid.
			if(null == event_shop_showSendData){
				protocol = MiniJSON.Json.Serialize(sets);
				return SendCall(protocol, PROTO_METHOD_DEF.EVENTSHOPSHOW, new ProtoRecvFunc(EventShopShowReceive) );
			}

			// A non-null request always adds its eventid, so eventid 7 produces a body whose only
			// key is eventid, with the value 7.
			sets.Add( "eventid", event_shop_showSendData.eventid );
			protocol = MiniJSON.Json.Serialize(sets);
			// Sends under EVENTSHOPSHOW with EventShopShowReceive as the reply parser.
			return SendCall(protocol, PROTO_METHOD_DEF.EVENTSHOPSHOW, new ProtoRecvFunc(EventShopShowReceive) );
		}
	}
}
