/*
 * Builds the requests and parses the replies for five server calls: a trade-shop exchange, and
 * reading and saving two auto-setting popups, one for card fusion and one for skill growth. Each
 * ...Send method packs its request into a dictionary, serializes it with MiniJSON and passes it to
 * SendCall together with a method id and the matching ...Receive method as the callback. Each
 * ...Receive splits the reply into a common line, an object line and a popup line, and lets
 * CommonReceive and PopupReceive run first. It then decodes the object line into a typed data
 * class and returns whatever the virtual on... hook returns. Subclasses override the hooks to act
 * on results; the base hooks return 0.
 */
using System;
using System.Collections.Generic;

namespace proto
{
	public partial class ProtoGen
	{
		//
		// トレードショップで交換する
		//
		public int TradeShopBuy2Receive(string a_recvData)
		{				
			// 各種データを分割
			string[] tokens = a_recvData.Split( '\n' );								// プロトコルデータを分割
			// Split always yields at least one element, so tokens[0] exists even for an empty
			// reply. For "A\nB" the tokens are ["A","B"], giving tokenCmn "A", tokenObj "B" and an
			// empty tokenPop; any lines after the third are ignored.
			string tokenCmn = tokens[0];											// 共通応答データ
			// A missing line becomes an empty string rather than null, so the Length test below
			// needs no null check.
			string tokenObj = tokens.Length > 1 ? tokens[ 1 ] : string.Empty;		// オブジェクトデータ
			// The popup line is handed to PopupReceive even when it is empty; what happens to
			// empty input is decided there.
			string tokenPop = tokens.Length > 2 ? tokens[ 2 ] : string.Empty;		// 汎用アイテム・ジェム獲得ポップアップ用の通信データ

			//
			// レスポンスのオブジェクトデータ部分を作成
			//

			// メモリ確保
			TradeShopBuy2ReceiveData data = new TradeShopBuy2ReceiveData();

			// ゲーム側のエラーで処理しない場合				
			if( CommonReceive(tokenCmn) < 0 || PopupReceive(tokenPop) < 0 || tokenObj.Length == 0 ) {
				// The || chain short-circuits, so PopupReceive is not called when CommonReceive
				// already returned a negative value. On all of these paths the hook still runs,
				// but with a freshly constructed object that holds no values from this reply.
				return this.onTradeShopBuy2( data );
			}
			
			// オブジェクトを解析 (デコード)
			System.Collections.IDictionary objdata = ( System.Collections.IDictionary )MiniJSON.Json.Deserialize( tokenObj );

			// buy_lineup_name
			data.buy_lineup_name = ( string )objdata["buy_lineup_name"];

			// shops
			System.Collections.IList shopsData = ( System.Collections.IList )objdata["shops"];
			// Only a non-empty "shops" list allocates an array, and its length matches the list
			// exactly. A missing or empty list leaves data.shops as the constructor set it. Every
			// nested list below follows the same guard.
			if( shopsData != null && shopsData.Count > 0 ) {
				// One slot per JSON element, so data.shops[i] always corresponds to the i-th shop
				// in the reply.
				data.shops = new TradeShopInfo2[ shopsData.Count ];
				for( int idx = 0; idx < shopsData.Count; idx++ ) {
					// Each slot gets its own new instance before its fields are written; without
					// this the field assignments below would hit a null element.
					data.shops[idx] = new TradeShopInfo2();
					// Each list element is cast to IDictionary, so an element that is not a JSON
					// object throws InvalidCastException here, and that exception is not caught in
					// this method.
					System.Collections.IDictionary tmpshops = (System.Collections.IDictionary)shopsData[idx];

					// trade_shopid
					data.shops[idx].trade_shopid = System.Convert.ToInt32( tmpshops[ "trade_shopid" ] );

					// name
					data.shops[idx].name = ( string )tmpshops[ "name" ];

					// text
					data.shops[idx].text = ( string )tmpshops[ "text" ];

					// shop_type
					data.shops[idx].shop_type = System.Convert.ToInt32( tmpshops[ "shop_type" ] );

					// tab_type
					data.shops[idx].tab_type = System.Convert.ToInt32( tmpshops[ "tab_type" ] );

					// end_time
					data.shops[idx].end_time = System.Convert.ToInt32( tmpshops[ "end_time" ] );

					// is_new
					data.shops[idx].is_new = System.Convert.ToInt32( tmpshops[ "is_new" ] );

					// pictid
					data.shops[idx].pictid = System.Convert.ToInt32( tmpshops[ "pictid" ] );

					// lineups
					System.Collections.IList lineupsData = ( System.Collections.IList )tmpshops[ "lineups" ];
					// Lineups are parsed into the current shop's own array, and idx1 restarts at 0
					// for every shop, so shops never share lineup arrays.
					if( lineupsData != null && lineupsData.Count > 0 ) {
						data.shops[idx].lineups = new TradeShopLineupInfo2[ lineupsData.Count ];
						for( int idx1 = 0; idx1 < lineupsData.Count; idx1++ ) {
							// The lineup object is created before its fields are filled, for the
							// same reason as the shop slots above.
							data.shops[idx].lineups[idx1] = new TradeShopLineupInfo2();
							// The lineup id and counts are read with Convert.ToInt32; the three
							// flags are read with ToSByte, which accepts only -128..127.
							System.Collections.IDictionary tmplineups = (System.Collections.IDictionary)lineupsData[idx1];

							// lineupid
							data.shops[idx].lineups[idx1].lineupid = System.Convert.ToInt32( tmplineups[ "lineupid" ] );

							// lineup_name
							data.shops[idx].lineups[idx1].lineup_name = ( string )tmplineups[ "lineup_name" ];

							// stock_num
							data.shops[idx].lineups[idx1].stock_num = System.Convert.ToInt32( tmplineups[ "stock_num" ] );

							// stock_remain_num
							data.shops[idx].lineups[idx1].stock_remain_num = System.Convert.ToInt32( tmplineups[ "stock_remain_num" ] );

							// is_lineup_new
							data.shops[idx].lineups[idx1].is_lineup_new = System.Convert.ToSByte( tmplineups[ "is_lineup_new" ] );

							// is_lineup_old
							data.shops[idx].lineups[idx1].is_lineup_old = System.Convert.ToSByte( tmplineups[ "is_lineup_old" ] );

							// is_new
							data.shops[idx].lineups[idx1].is_new = System.Convert.ToSByte( tmplineups[ "is_new" ] );

							// pictid
							data.shops[idx].lineups[idx1].pictid = System.Convert.ToInt32( tmplineups[ "pictid" ] );

							// prices
							System.Collections.IList pricesData = ( System.Collections.IList )tmplineups[ "prices" ];
							// prices and reward are two separate lists on the same lineup, each
							// walked by its own idx2 loop. Their counts are independent, and
							// either list may be absent.
							if( pricesData != null && pricesData.Count > 0 ) {
								data.shops[idx].lineups[idx1].prices = new TradeShopPointInfo[ pricesData.Count ];
								for( int idx2 = 0; idx2 < pricesData.Count; idx2++ ) {
									// Prices use TradeShopPointInfo, the same type that owns uses
									// further down, so a price and an owned amount share the
									// type/id/num shape.
									data.shops[idx].lineups[idx1].prices[idx2] = new TradeShopPointInfo();
									// Convert.ToInt32 throws OverflowException for a JSON number
									// outside int range, and it turns a null value into 0.
									System.Collections.IDictionary tmpprices = (System.Collections.IDictionary)pricesData[idx2];

									// type
									data.shops[idx].lineups[idx1].prices[idx2].type = System.Convert.ToInt32( tmpprices[ "type" ] );

									// id
									data.shops[idx].lineups[idx1].prices[idx2].id = System.Convert.ToInt32( tmpprices[ "id" ] );

									// num
									data.shops[idx].lineups[idx1].prices[idx2].num = System.Convert.ToInt32( tmpprices[ "num" ] );

									// point_card_condition
									System.Collections.IList pointcardconditionData = ( System.Collections.IList )tmpprices[ "point_card_condition" ];
									// This is the fourth nesting level (shop → lineup → price →
									// condition), and each condition carries only rarity_plus.
									if( pointcardconditionData != null && pointcardconditionData.Count > 0 ) {
										data.shops[idx].lineups[idx1].prices[idx2].point_card_condition = new TradeShopPointCardConditionInfo[ pointcardconditionData.Count ];
										for( int idx3 = 0; idx3 < pointcardconditionData.Count; idx3++ ) {
											// Written through the full index chain, so the
											// condition lands under the exact price, lineup and
											// shop being parsed.
											data.shops[idx].lineups[idx1].prices[idx2].point_card_condition[idx3] = new TradeShopPointCardConditionInfo();
											System.Collections.IDictionary tmppointcardcondition = (System.Collections.IDictionary)pointcardconditionData[idx3];

											// rarity_plus
											data.shops[idx].lineups[idx1].prices[idx2].point_card_condition[idx3].rarity_plus = System.Convert.ToInt32( tmppointcardcondition[ "rarity_plus" ] );

										}
									}
								}
							}

							// reward
							System.Collections.IList rewardData = ( System.Collections.IList )tmplineups[ "reward" ];
							// Rewards are built only when the list is non-empty; otherwise reward
							// stays as the constructor left it.
							if( rewardData != null && rewardData.Count > 0 ) {
								data.shops[idx].lineups[idx1].reward = new RewardInfo[ rewardData.Count ];
								for( int idx2 = 0; idx2 < rewardData.Count; idx2++ ) {
									data.shops[idx].lineups[idx1].reward[idx2] = new RewardInfo();
									// card_lv and card_fame are narrowed with ToInt16, so values
									// outside -32768..32767 throw; the other reward numbers are
									// read as int.
									System.Collections.IDictionary tmpreward = (System.Collections.IDictionary)rewardData[idx2];

									// type
									data.shops[idx].lineups[idx1].reward[idx2].type = System.Convert.ToInt32( tmpreward[ "type" ] );

									// num
									data.shops[idx].lineups[idx1].reward[idx2].num = System.Convert.ToInt32( tmpreward[ "num" ] );

									// reward_typeid
									data.shops[idx].lineups[idx1].reward[idx2].reward_typeid = System.Convert.ToInt32( tmpreward[ "reward_typeid" ] );

									// card_lv
									data.shops[idx].lineups[idx1].reward[idx2].card_lv = System.Convert.ToInt16( tmpreward[ "card_lv" ] );

									// card_fame
									data.shops[idx].lineups[idx1].reward[idx2].card_fame = System.Convert.ToInt16( tmpreward[ "card_fame" ] );

									// card_love
									data.shops[idx].lineups[idx1].reward[idx2].card_love = System.Convert.ToInt32( tmpreward[ "card_love" ] );

									// card_skill_lv
									System.Collections.IList cardskilllvData = ( System.Collections.IList )tmpreward[ "card_skill_lv" ];
									// card_skill_lv is a plain array of numbers, so each element
									// is converted straight to short without an intermediate
									// dictionary.
									if( cardskilllvData != null && cardskilllvData.Count > 0 ) {
										data.shops[idx].lineups[idx1].reward[idx2].card_skill_lv = new short[ cardskilllvData.Count ];
										for( int idx3 = 0; idx3 < cardskilllvData.Count; idx3++ ) {
											// Element order is kept, so card_skill_lv[k] is the
											// k-th number in the JSON array.
											data.shops[idx].lineups[idx1].reward[idx2].card_skill_lv[idx3] = System.Convert.ToInt16( cardskilllvData[idx3] );
										}
									}
								}
							}

						}
					}

					// owns
					System.Collections.IList ownsData = ( System.Collections.IList )tmpshops[ "owns" ];
					// owns is parsed after all lineups of the same shop and belongs to that shop,
					// not to a lineup.
					if( ownsData != null && ownsData.Count > 0 ) {
						data.shops[idx].owns = new TradeShopPointInfo[ ownsData.Count ];
						for( int idx1 = 0; idx1 < ownsData.Count; idx1++ ) {
							data.shops[idx].owns[idx1] = new TradeShopPointInfo();
							// Each owned entry is read with the same keys as a price: type, id,
							// num and an optional point_card_condition list.
							System.Collections.IDictionary tmpowns = (System.Collections.IDictionary)ownsData[idx1];

							// type
							data.shops[idx].owns[idx1].type = System.Convert.ToInt32( tmpowns[ "type" ] );

							// id
							data.shops[idx].owns[idx1].id = System.Convert.ToInt32( tmpowns[ "id" ] );

							// num
							data.shops[idx].owns[idx1].num = System.Convert.ToInt32( tmpowns[ "num" ] );

							// point_card_condition
							System.Collections.IList pointcardconditionData = ( System.Collections.IList )tmpowns[ "point_card_condition" ];
							// Same condition parsing as for prices, but here it is one level
							// shallower: shop → owned entry → condition.
							if( pointcardconditionData != null && pointcardconditionData.Count > 0 ) {
								data.shops[idx].owns[idx1].point_card_condition = new TradeShopPointCardConditionInfo[ pointcardconditionData.Count ];
								for( int idx2 = 0; idx2 < pointcardconditionData.Count; idx2++ ) {
									data.shops[idx].owns[idx1].point_card_condition[idx2] = new TradeShopPointCardConditionInfo();
									System.Collections.IDictionary tmppointcardcondition = (System.Collections.IDictionary)pointcardconditionData[idx2];

									// rarity_plus
									data.shops[idx].owns[idx1].point_card_condition[idx2].rarity_plus = System.Convert.ToInt32( tmppointcardcondition[ "rarity_plus" ] );

								}
							}
						}
					}

				}
			}

			// decks
			System.Collections.IList decksData = ( System.Collections.IList )objdata["decks"];
			// decks are read separately from shops, so a reply may carry either list without the
			// other.
			if( decksData != null && decksData.Count > 0 ) {
				data.decks = new DeckInfo[ decksData.Count ];
				for( int idx = 0; idx < decksData.Count; idx++ ) {
					data.decks[idx] = new DeckInfo();
					// arthur_type, idx, job_type, leader_card_idx and the three flags further down
					// are all narrowed to sbyte, so any value outside -128..127 throws
					// OverflowException.
					System.Collections.IDictionary tmpdecks = (System.Collections.IDictionary)decksData[idx];

					// arthur_type
					data.decks[idx].arthur_type = System.Convert.ToSByte( tmpdecks[ "arthur_type" ] );

					// idx
					data.decks[idx].idx = System.Convert.ToSByte( tmpdecks[ "idx" ] );

					// job_type
					data.decks[idx].job_type = System.Convert.ToSByte( tmpdecks[ "job_type" ] );

					// leader_card_idx
					data.decks[idx].leader_card_idx = System.Convert.ToSByte( tmpdecks[ "leader_card_idx" ] );

					// card_uniqid
					System.Collections.IList carduniqidData = ( System.Collections.IList )tmpdecks[ "card_uniqid" ];
					// The four id lists in a deck are converted with ToInt64, so ids beyond int
					// range are kept intact. Each list is allocated only when non-empty.
					if( carduniqidData != null && carduniqidData.Count > 0 ) {
						data.decks[idx].card_uniqid = new long[ carduniqidData.Count ];
						for( int idx1 = 0; idx1 < carduniqidData.Count; idx1++ ) {
							// Order is kept, so card_uniqid[k] is the k-th id in the JSON array.
							data.decks[idx].card_uniqid[idx1] = System.Convert.ToInt64( carduniqidData[idx1] );
						}
					}

					// support_card_uniqid
					System.Collections.IList supportcarduniqidData = ( System.Collections.IList )tmpdecks[ "support_card_uniqid" ];
					// Same pattern as card_uniqid; an absent list leaves support_card_uniqid
					// unassigned by this method.
					if( supportcarduniqidData != null && supportcarduniqidData.Count > 0 ) {
						data.decks[idx].support_card_uniqid = new long[ supportcarduniqidData.Count ];
						for( int idx1 = 0; idx1 < supportcarduniqidData.Count; idx1++ ) {
							data.decks[idx].support_card_uniqid[idx1] = System.Convert.ToInt64( supportcarduniqidData[idx1] );
						}
					}

					// sphr_uniqid
					System.Collections.IList sphruniqidData = ( System.Collections.IList )tmpdecks[ "sphr_uniqid" ];
					// Same pattern again for sphr_uniqid.
					if( sphruniqidData != null && sphruniqidData.Count > 0 ) {
						data.decks[idx].sphr_uniqid = new long[ sphruniqidData.Count ];
						for( int idx1 = 0; idx1 < sphruniqidData.Count; idx1++ ) {
							data.decks[idx].sphr_uniqid[idx1] = System.Convert.ToInt64( sphruniqidData[idx1] );
						}
					}

					// buddy_uniqid
					System.Collections.IList buddyuniqidData = ( System.Collections.IList )tmpdecks[ "buddy_uniqid" ];
					// Same pattern again for buddy_uniqid.
					if( buddyuniqidData != null && buddyuniqidData.Count > 0 ) {
						data.decks[idx].buddy_uniqid = new long[ buddyuniqidData.Count ];
						for( int idx1 = 0; idx1 < buddyuniqidData.Count; idx1++ ) {
							data.decks[idx].buddy_uniqid[idx1] = System.Convert.ToInt64( buddyuniqidData[idx1] );
						}
					}

					// name
					data.decks[idx].name = ( string )tmpdecks[ "name" ];

					// is_active
					data.decks[idx].is_active = System.Convert.ToSByte( tmpdecks[ "is_active" ] );

					// is_rental
					data.decks[idx].is_rental = System.Convert.ToSByte( tmpdecks[ "is_rental" ] );

					// deck_rank
					data.decks[idx].deck_rank = System.Convert.ToSByte( tmpdecks[ "deck_rank" ] );

				}
			}

			// user
			System.Collections.IDictionary tmpuser = (System.Collections.IDictionary)objdata[ "user" ];

			// userid
			data.user.userid = System.Convert.ToInt32( tmpuser[ "userid" ] );

			// name
			data.user.name = ( string )tmpuser[ "name" ];

			// active_arthur_type
			data.user.active_arthur_type = System.Convert.ToSByte( tmpuser[ "active_arthur_type" ] );

			// arthur_rank
			data.user.arthur_rank = System.Convert.ToInt32( tmpuser[ "arthur_rank" ] );

			// lv
			data.user.lv = System.Convert.ToInt32( tmpuser[ "lv" ] );

			// exp
			data.user.exp = System.Convert.ToInt32( tmpuser[ "exp" ] );

			// now_lv_exp
			data.user.now_lv_exp = System.Convert.ToInt32( tmpuser[ "now_lv_exp" ] );

			// next_lv_exp
			data.user.next_lv_exp = System.Convert.ToInt32( tmpuser[ "next_lv_exp" ] );

			// fame
			data.user.fame = System.Convert.ToInt32( tmpuser[ "fame" ] );

			// leader_card_uniqid
			data.user.leader_card_uniqid = System.Convert.ToInt64( tmpuser[ "leader_card_uniqid" ] );

			// leader_cardid
			data.user.leader_cardid = System.Convert.ToInt32( tmpuser[ "leader_cardid" ] );

			// comment
			data.user.comment = ( string )tmpuser[ "comment" ];

			// ap
			data.user.ap = System.Convert.ToInt32( tmpuser[ "ap" ] );

			// ap_max
			data.user.ap_max = System.Convert.ToInt32( tmpuser[ "ap_max" ] );

			// ap_next_sec
			data.user.ap_next_sec = System.Convert.ToInt32( tmpuser[ "ap_next_sec" ] );

			// ap_heal_sec
			data.user.ap_heal_sec = System.Convert.ToInt32( tmpuser[ "ap_heal_sec" ] );

			// bp
			data.user.bp = System.Convert.ToInt32( tmpuser[ "bp" ] );

			// bp_max
			data.user.bp_max = System.Convert.ToInt32( tmpuser[ "bp_max" ] );

			// bp_next_sec
			data.user.bp_next_sec = System.Convert.ToInt32( tmpuser[ "bp_next_sec" ] );

			// bp_heal_sec
			data.user.bp_heal_sec = System.Convert.ToInt32( tmpuser[ "bp_heal_sec" ] );

			// card_max_extend
			data.user.card_max_extend = System.Convert.ToInt32( tmpuser[ "card_max_extend" ] );

			// card_num
			data.user.card_num = System.Convert.ToInt32( tmpuser[ "card_num" ] );

			// card_max
			data.user.card_max = System.Convert.ToInt32( tmpuser[ "card_max" ] );

			// card_extend_limit
			data.user.card_extend_limit = System.Convert.ToInt32( tmpuser[ "card_extend_limit" ] );

			// card_container_num
			data.user.card_container_num = System.Convert.ToInt32( tmpuser[ "card_container_num" ] );

			// card_container_max_extend
			data.user.card_container_max_extend = System.Convert.ToInt32( tmpuser[ "card_container_max_extend" ] );

			// card_container_max
			data.user.card_container_max = System.Convert.ToInt32( tmpuser[ "card_container_max" ] );

			// card_container_extend_limit
			data.user.card_container_extend_limit = System.Convert.ToInt32( tmpuser[ "card_container_extend_limit" ] );

			// sphr_num
			data.user.sphr_num = System.Convert.ToInt32( tmpuser[ "sphr_num" ] );

			// sphr_max
			data.user.sphr_max = System.Convert.ToInt32( tmpuser[ "sphr_max" ] );

			// friend_max
			data.user.friend_max = System.Convert.ToInt32( tmpuser[ "friend_max" ] );

			// friend_max_extend
			data.user.friend_max_extend = System.Convert.ToInt32( tmpuser[ "friend_max_extend" ] );

			// friend_extend_limit
			data.user.friend_extend_limit = System.Convert.ToInt32( tmpuser[ "friend_extend_limit" ] );

			// gold
			data.user.gold = System.Convert.ToInt32( tmpuser[ "gold" ] );

			// fp
			data.user.fp = System.Convert.ToInt32( tmpuser[ "fp" ] );

			// coin
			data.user.coin = System.Convert.ToInt32( tmpuser[ "coin" ] );

			// coin_free
			data.user.coin_free = System.Convert.ToInt32( tmpuser[ "coin_free" ] );

			// enter_state
			data.user.enter_state = System.Convert.ToSByte( tmpuser[ "enter_state" ] );

			// navi_type
			data.user.navi_type = System.Convert.ToSByte( tmpuser[ "navi_type" ] );

			// inviteid
			data.user.inviteid = ( string )tmpuser[ "inviteid" ];

			// jobs
			System.Collections.IList jobsData = ( System.Collections.IList )tmpuser[ "jobs" ];
			// jobs is read from inside the user object and written to data.user.jobs. The user
			// object itself is indexed without a null guard, so a reply lacking "user" throws on
			// its first field before reaching this point.
			if( jobsData != null && jobsData.Count > 0 ) {
				data.user.jobs = new JobInfo[ jobsData.Count ];
				for( int idx = 0; idx < jobsData.Count; idx++ ) {
					// One JobInfo per JSON element, holding only the four stats read below.
					data.user.jobs[idx] = new JobInfo();
					System.Collections.IDictionary tmpjobs = (System.Collections.IDictionary)jobsData[idx];

					// hp
					data.user.jobs[idx].hp = System.Convert.ToInt32( tmpjobs[ "hp" ] );

					// atkp
					data.user.jobs[idx].atkp = System.Convert.ToInt32( tmpjobs[ "atkp" ] );

					// intp
					data.user.jobs[idx].intp = System.Convert.ToInt32( tmpjobs[ "intp" ] );

					// mndp
					data.user.jobs[idx].mndp = System.Convert.ToInt32( tmpjobs[ "mndp" ] );

				}
			}

			// deck_max_per_arthur
			data.user.deck_max_per_arthur = System.Convert.ToInt32( tmpuser[ "deck_max_per_arthur" ] );

			// tag_name
			data.user.tag_name = ( string )tmpuser[ "tag_name" ];

			// support_deck_set_card_num
			data.user.support_deck_set_card_num = System.Convert.ToInt32( tmpuser[ "support_deck_set_card_num" ] );

			// bridgeid
			data.user.bridgeid = ( string )tmpuser[ "bridgeid" ];

			// buddy_num
			data.user.buddy_num = System.Convert.ToInt32( tmpuser[ "buddy_num" ] );

			// buddy_max
			data.user.buddy_max = System.Convert.ToInt32( tmpuser[ "buddy_max" ] );

			// Reached only when all three early checks passed and every field decoded without
			// throwing; the hook's return value becomes this method's result.
			return this.onTradeShopBuy2( data );
		}

		//
		// トレードショップで交換する触り
		//

		////////// この部分をオーバーライドして処理を記述します。
		protected virtual int onTradeShopBuy2( TradeShopBuy2ReceiveData req)
		{
			// The base hook ignores the parsed data and returns 0. An override receives the fully
			// built object and controls what TradeShopBuy2Receive returns.
			return 0;
		}

		// 
		// トレードショップで交換する
		//
		public int TradeShopBuy2Send(TradeShopBuy2SendData req)
		{	
			////////// リクエストデータをDictionaryに入れていく	
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			// Both branches below assign this before it is used, and both end in SendCall.
			string strJson = null;
			
			// リクエストデータがない場合(リクエストコマンドだけ行うもの)
			if( req == null ) {
				// JSONシリアライズ
				strJson = MiniJSON.Json.Serialize( dic );
				// With no request object the body is an empty JSON object ("{}"). The same method
				// id and callback are still registered, so the reply is parsed the same way.
				return SendCall( strJson, PROTO_METHOD_DEF.TRADESHOPBUY2, TradeShopBuy2Receive );
			}
		
			// lineupid
			dic.Add("lineupid", req.lineupid);
			
			// uniqids
			if( req.uniqids != null && req.uniqids.Length > 0 ) {
				// uniqids is sent only when the array has at least one element; for a null or
				// empty array the key is left out rather than sent as []. For example, {101, 205}
				// becomes "uniqids":[101,205].
				List< long > uniqidsData = new List< long >( req.uniqids.Length );
				// The list is added before it is filled. This works because the dictionary holds a
				// reference to the list, and serialization happens only after the loop.
				dic.Add( "uniqids", uniqidsData );
				for( int idx = 0; idx < req.uniqids.Length; idx++ ) {
					uniqidsData.Add( req.uniqids[idx] );
				}
			}

			// num
			dic.Add("num", req.num);

		
			////////// DictionaryをJSON形式の文字列に変換
			strJson = MiniJSON.Json.Serialize(dic);		
		
			////////// 通信用のメソッドを呼ぶと、コールスタックに登録され、入れ子構造でも通信が行える
			return SendCall( strJson, PROTO_METHOD_DEF.TRADESHOPBUY2, TradeShopBuy2Receive );
		}

		//
		// カードフュージョン自動設定ポップアップ状態取得
		//
		public int AutoFusionShowReceive(string a_recvData)
		{				
			// 各種データを分割
			string[] tokens = a_recvData.Split( '\n' );								// プロトコルデータを分割
			// Same three-way split as TradeShopBuy2Receive: common line, object line, then popup
			// line.
			string tokenCmn = tokens[0];											// 共通応答データ
			string tokenObj = tokens.Length > 1 ? tokens[ 1 ] : string.Empty;		// オブジェクトデータ
			// A third line is optional; when it is absent PopupReceive receives an empty string.
			string tokenPop = tokens.Length > 2 ? tokens[ 2 ] : string.Empty;		// 汎用アイテム・ジェム獲得ポップアップ用の通信データ

			//
			// レスポンスのオブジェクトデータ部分を作成
			//

			// メモリ確保
			AutoFusionShowReceiveData data = new AutoFusionShowReceiveData();

			// ゲーム側のエラーで処理しない場合				
			if( CommonReceive(tokenCmn) < 0 || PopupReceive(tokenPop) < 0 || tokenObj.Length == 0 ) {
				// On an error or an empty object line the hook gets a default
				// AutoFusionShowReceiveData, so none of its settings come from the server.
				return this.onAutoFusionShow( data );
			}
			
			// オブジェクトを解析 (デコード)
			System.Collections.IDictionary objdata = ( System.Collections.IDictionary )MiniJSON.Json.Deserialize( tokenObj );

			// uniqids
			System.Collections.IList uniqidsData = ( System.Collections.IList )objdata["uniqids"];
			// Without any uniqids in the reply, data.uniqids stays as constructed, while the
			// scalar settings below are still read.
			if( uniqidsData != null && uniqidsData.Count > 0 ) {
				data.uniqids = new long[ uniqidsData.Count ];
				for( int idx = 0; idx < uniqidsData.Count; idx++ ) {
					// The ids are converted with ToInt64; a null element becomes 0.
					data.uniqids[idx] = System.Convert.ToInt64( uniqidsData[idx] );
				}
			}

			// rarity_less_equal
			data.rarity_less_equal = System.Convert.ToInt32( objdata[ "rarity_less_equal" ] );

			// is_prefer_same_card
			data.is_prefer_same_card = System.Convert.ToSByte( objdata[ "is_prefer_same_card" ] );

			// is_lv1only
			data.is_lv1only = System.Convert.ToSByte( objdata[ "is_lv1only" ] );

			// is_ignore_evolution_material
			data.is_ignore_evolution_material = System.Convert.ToSByte( objdata[ "is_ignore_evolution_material" ] );

			// is_fusion_material_only
			data.is_fusion_material_only = System.Convert.ToSByte( objdata[ "is_fusion_material_only" ] );

			// notify_type
			data.notify_type = System.Convert.ToInt32( objdata[ "notify_type" ] );

			// Reading the same keys that AutoFusionSetSend writes lets a shown setting be sent
			// back unchanged. The four flags are narrowed to sbyte, while rarity_less_equal and
			// notify_type are read as int.
			return this.onAutoFusionShow( data );
		}

		//
		// カードフュージョン自動設定ポップアップ状態取得触り
		//

		////////// この部分をオーバーライドして処理を記述します。
		protected virtual int onAutoFusionShow( AutoFusionShowReceiveData req)
		{
			// The base hook ignores the settings and returns 0; an override decides what
			// AutoFusionShowReceive returns.
			return 0;
		}

		// 
		// カードフュージョン自動設定ポップアップ状態取得
		//
		public int AutoFusionShowSend(AutoFusionShowSendData req)
		{	
			////////// リクエストデータをDictionaryに入れていく	
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			// Assigned on both paths below before SendCall uses it.
			string strJson = null;
			
			// リクエストデータがない場合(リクエストコマンドだけ行うもの)
			if( req == null ) {
				// JSONシリアライズ
				strJson = MiniJSON.Json.Serialize( dic );
				// With a null request the body is "{}".
				return SendCall( strJson, PROTO_METHOD_DEF.AUTOFUSIONSHOW, AutoFusionShowReceive );
			}
		
			// With a non-null request none of its fields are read, and the body sent is an empty
			// string, not "{}".
			strJson = string.Empty;
			// Both branches register the same method id and callback, so the reply is handled the
			// same way whichever branch ran.
			return SendCall( strJson, PROTO_METHOD_DEF.AUTOFUSIONSHOW, AutoFusionShowReceive );
		}



		//
		// カードフュージョン自動設定
		//
		public int AutoFusionSetReceive(string a_recvData)
		{				
			// 各種データを分割
			string[] tokens = a_recvData.Split( '\n' );								// プロトコルデータを分割
			// Same split as the other Receive methods.
			string tokenCmn = tokens[0];											// 共通応答データ
			string tokenObj = tokens.Length > 1 ? tokens[ 1 ] : string.Empty;		// オブジェクトデータ
			// The popup line is still processed here, even though no object data is decoded.
			string tokenPop = tokens.Length > 2 ? tokens[ 2 ] : string.Empty;		// 汎用アイテム・ジェム獲得ポップアップ用の通信データ

			//
			// レスポンスのオブジェクトデータ部分を作成
			//

			// メモリ確保
			AutoFusionSetReceiveData data = null;

			// ゲーム側のエラーで処理しない場合				
			if( CommonReceive(tokenCmn) < 0 || PopupReceive(tokenPop) < 0 || tokenObj.Length == 0 ) {
				// data stays null on every path, so onAutoFusionSet always receives null. Success
				// can only be told apart through the effects of CommonReceive and PopupReceive;
				// the object line is checked for length but never decoded.
				return this.onAutoFusionSet( data );
			}
			
			// オブジェクトは使用しない場合

			return this.onAutoFusionSet( data );
		}

		//
		// カードフュージョン自動設定触り
		//

		////////// この部分をオーバーライドして処理を記述します。
		protected virtual int onAutoFusionSet( AutoFusionSetReceiveData req)
		{
			// The base hook returns 0; an override must not read fields from its argument, because
			// that argument is null.
			return 0;
		}

		// 
		// カードフュージョン自動設定
		//
		public int AutoFusionSetSend(AutoFusionSetSendData req)
		{	
			////////// リクエストデータをDictionaryに入れていく	
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			// Assigned on both paths below before SendCall uses it.
			string strJson = null;
			
			// リクエストデータがない場合(リクエストコマンドだけ行うもの)
			if( req == null ) {
				// JSONシリアライズ
				strJson = MiniJSON.Json.Serialize( dic );
				// A null request sends "{}", so none of the settings below reach the server.
				return SendCall( strJson, PROTO_METHOD_DEF.AUTOFUSIONSET, AutoFusionSetReceive );
			}
		
			// uniqids
			if( req.uniqids != null && req.uniqids.Length > 0 ) {
				// As in TradeShopBuy2Send, the key is omitted for a null or empty array; the list
				// is filled after being added, and serialization follows the loop.
				List< long > uniqidsData = new List< long >( req.uniqids.Length );
				dic.Add( "uniqids", uniqidsData );
				for( int idx = 0; idx < req.uniqids.Length; idx++ ) {
					// Ids are copied in order, so the server receives them in the same sequence as
					// req.uniqids.
					uniqidsData.Add( req.uniqids[idx] );
				}
			}

			// rarity_less_equal
			dic.Add("rarity_less_equal", req.rarity_less_equal);

			// is_prefer_same_card
			dic.Add("is_prefer_same_card", req.is_prefer_same_card);

			// is_lv1only
			dic.Add("is_lv1only", req.is_lv1only);

			// is_ignore_evolution_material
			dic.Add("is_ignore_evolution_material", req.is_ignore_evolution_material);

			// is_fusion_material_only
			dic.Add("is_fusion_material_only", req.is_fusion_material_only);

			// notify_type
			dic.Add("notify_type", req.notify_type);

		
			////////// DictionaryをJSON形式の文字列に変換
			strJson = MiniJSON.Json.Serialize(dic);		
		
			////////// 通信用のメソッドを呼ぶと、コールスタックに登録され、入れ子構造でも通信が行える
			return SendCall( strJson, PROTO_METHOD_DEF.AUTOFUSIONSET, AutoFusionSetReceive );
		}

		//
		// スキル成長自動設定ポップアップ状態取得
		//
		public int AutoLoveupShowReceive(string a_recvData)
		{				
			// 各種データを分割
			string[] tokens = a_recvData.Split( '\n' );								// プロトコルデータを分割
			// Same split as the other Receive methods.
			string tokenCmn = tokens[0];											// 共通応答データ
			string tokenObj = tokens.Length > 1 ? tokens[ 1 ] : string.Empty;		// オブジェクトデータ
			// A missing popup line yields an empty string for PopupReceive.
			string tokenPop = tokens.Length > 2 ? tokens[ 2 ] : string.Empty;		// 汎用アイテム・ジェム獲得ポップアップ用の通信データ

			//
			// レスポンスのオブジェクトデータ部分を作成
			//

			// メモリ確保
			AutoLoveupShowReceiveData data = new AutoLoveupShowReceiveData();

			// ゲーム側のエラーで処理しない場合				
			if( CommonReceive(tokenCmn) < 0 || PopupReceive(tokenPop) < 0 || tokenObj.Length == 0 ) {
				// On an error or an empty object line the hook receives a default
				// AutoLoveupShowReceiveData.
				return this.onAutoLoveupShow( data );
			}
			
			// オブジェクトを解析 (デコード)
			System.Collections.IDictionary objdata = ( System.Collections.IDictionary )MiniJSON.Json.Deserialize( tokenObj );

			// uniqids
			System.Collections.IList uniqidsData = ( System.Collections.IList )objdata["uniqids"];
			// An absent or empty uniqids list leaves data.uniqids unassigned by this method.
			if( uniqidsData != null && uniqidsData.Count > 0 ) {
				data.uniqids = new long[ uniqidsData.Count ];
				for( int idx = 0; idx < uniqidsData.Count; idx++ ) {
					// Ids are converted with ToInt64 and keep their order.
					data.uniqids[idx] = System.Convert.ToInt64( uniqidsData[idx] );
				}
			}

			// is_favorite_only
			data.is_favorite_only = System.Convert.ToSByte( objdata[ "is_favorite_only" ] );

			// notify_type
			data.notify_type = System.Convert.ToInt32( objdata[ "notify_type" ] );

			// Only is_favorite_only (sbyte) and notify_type (int) accompany the ids; these match
			// the keys AutoLoveupSetSend writes.
			return this.onAutoLoveupShow( data );
		}

		//
		// スキル成長自動設定ポップアップ状態取得触り
		//

		////////// この部分をオーバーライドして処理を記述します。
		protected virtual int onAutoLoveupShow( AutoLoveupShowReceiveData req)
		{
			// The base hook returns 0; an override decides AutoLoveupShowReceive's result.
			return 0;
		}

		// 
		// スキル成長自動設定ポップアップ状態取得
		//
		public int AutoLoveupShowSend(AutoLoveupShowSendData req)
		{	
			////////// リクエストデータをDictionaryに入れていく	
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			// Assigned on both paths below before SendCall uses it.
			string strJson = null;
			
			// リクエストデータがない場合(リクエストコマンドだけ行うもの)
			if( req == null ) {
				// JSONシリアライズ
				strJson = MiniJSON.Json.Serialize( dic );
				// With a null request the body is "{}".
				return SendCall( strJson, PROTO_METHOD_DEF.AUTOLOVEUPSHOW, AutoLoveupShowReceive );
			}
		
			// With a non-null request its contents are not read, and the body is an empty string.
			strJson = string.Empty;
			// Same method id and callback as the null branch.
			return SendCall( strJson, PROTO_METHOD_DEF.AUTOLOVEUPSHOW, AutoLoveupShowReceive );
		}

		//
		// スキル成長自動設定
		//
		public int AutoLoveupSetReceive(string a_recvData)
		{				
			// 各種データを分割
			string[] tokens = a_recvData.Split( '\n' );								// プロトコルデータを分割
			// Same split as the other Receive methods.
			string tokenCmn = tokens[0];											// 共通応答データ
			string tokenObj = tokens.Length > 1 ? tokens[ 1 ] : string.Empty;		// オブジェクトデータ
			// The popup line is passed on even though the object line goes unused.
			string tokenPop = tokens.Length > 2 ? tokens[ 2 ] : string.Empty;		// 汎用アイテム・ジェム獲得ポップアップ用の通信データ

			//
			// レスポンスのオブジェクトデータ部分を作成
			//

			// メモリ確保
			AutoLoveupSetReceiveData data = null;

			// ゲーム側のエラーで処理しない場合				
			if( CommonReceive(tokenCmn) < 0 || PopupReceive(tokenPop) < 0 || tokenObj.Length == 0 ) {
				// data is null on every path, so onAutoLoveupSet always receives null whether or
				// not the call succeeded.
				return this.onAutoLoveupSet( data );
			}
			
			// オブジェクトは使用しない場合

			return this.onAutoLoveupSet( data );
		}

		//
		// スキル成長自動設定触り
		//

		////////// この部分をオーバーライドして処理を記述します。
		protected virtual int onAutoLoveupSet( AutoLoveupSetReceiveData req)
		{
			// The base hook returns 0; an override must not dereference its null argument.
			return 0;
		}

		// 
		// スキル成長自動設定
		//
		public int AutoLoveupSetSend(AutoLoveupSetSendData req)
		{	
			////////// リクエストデータをDictionaryに入れていく	
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			// Assigned on both paths below before SendCall uses it.
			string strJson = null;
			
			// リクエストデータがない場合(リクエストコマンドだけ行うもの)
			if( req == null ) {
				// JSONシリアライズ
				strJson = MiniJSON.Json.Serialize( dic );
				// A null request sends "{}" and omits every setting.
				return SendCall( strJson, PROTO_METHOD_DEF.AUTOLOVEUPSET, AutoLoveupSetReceive );
			}
		
			// uniqids
			if( req.uniqids != null && req.uniqids.Length > 0 ) {
				// Key omitted for a null or empty array. The list is filled after being added,
				// which is sound because serialization happens only after the loop.
				List< long > uniqidsData = new List< long >( req.uniqids.Length );
				dic.Add( "uniqids", uniqidsData );
				for( int idx = 0; idx < req.uniqids.Length; idx++ ) {
					// Ids are copied in their original order.
					uniqidsData.Add( req.uniqids[idx] );
				}
			}

			// is_favorite_only
			dic.Add("is_favorite_only", req.is_favorite_only);

			// notify_type
			dic.Add("notify_type", req.notify_type);

		
			////////// DictionaryをJSON形式の文字列に変換
			strJson = MiniJSON.Json.Serialize(dic);		
		
			////////// 通信用のメソッドを呼ぶと、コールスタックに登録され、入れ子構造でも通信が行える
			return SendCall( strJson, PROTO_METHOD_DEF.AUTOLOVEUPSET, AutoLoveupSetReceive );
		}

	};
}
