/*
 * Builds the requests for two gacha server methods and parses their replies into typed data. Each
 * Send method serializes a parameter dictionary to JSON and passes it to SendCall with a method id
 * and the matching Receive method as the callback. Each Receive method splits the reply into a
 * state line, a JSON body line and a popup line, checks the first and third with CommonReceive and
 * PopupReceive, and then walks the body decoded by MiniJSON into nested arrays of info objects.
 * Every Receive path ends by calling a virtual on… hook with the data, and the hook's return value
 * becomes the Receive result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace proto
{
	public partial class ProtoGen
	{
		// @brief gacha.show
		public int GachaShowReceive( string strJson )
		{
			// The reply is up to three newline-separated parts. For example, "s\n{...}\np" gives
			// state "s", body "{...}" and popup "p". A reply with no newline leaves strDatas and
			// popup empty, and the empty body sends control to the early return below.
			string[] enterStateSplit = strJson.Split('\n');

			string enterState = enterStateSplit[0];
			string strDatas = ( enterStateSplit.Length >  1) ? enterStateSplit[1] : String.Empty ;
			string popup = ( enterStateSplit.Length >  2) ? enterStateSplit[2] : String.Empty ;

			GachaShowReceiveData obj_Data = new GachaShowReceiveData();
			// The checks short-circuit, so PopupReceive is not called once CommonReceive returns a
			// negative value. On any failure or an empty body, the hook still receives a fresh
			// data object whose fields are all defaults.
			if( ( CommonReceive ( enterState ) < 0 ) || ( PopupReceive (popup) < 0 ) || (0 == strDatas.Length) )
			{
				/**** 失敗したら終了 ****/
				return onGachaShow( obj_Data );
			}
			// MiniJSON returns objects as dictionaries, arrays as lists and numbers as long or
			// double, so each field goes through Convert. A missing key reads as null through the
			// IDictionary indexer, and a missing or empty array leaves the target field unset.
			IDictionary json_datas = (IDictionary)Json.Deserialize( strDatas );
			IList gacha_category_list_array = (IList)json_datas["gacha_category_list"];
			if( ( null != gacha_category_list_array ) && ( 0 < gacha_category_list_array.Count ) )
			{
				// The array is sized from the JSON count, and each element is created before its
				// fields are written.
				obj_Data.gacha_category_list = new GachaCategoryInfo[gacha_category_list_array.Count];
				for( int i = 0; i < gacha_category_list_array.Count; i++ )
				{
					obj_Data.gacha_category_list[i] = new GachaCategoryInfo();

					IDictionary gacha_category_list_single = (IDictionary)gacha_category_list_array[i];
					// Convert.ToInt32 turns a null value into 0, so a missing numeric key reads as
					// zero, while a missing string key cast with (string) stays null.
					obj_Data.gacha_category_list[i].category_num = Convert.ToInt32( gacha_category_list_single["category_num"] );
					obj_Data.gacha_category_list[i].pictid = Convert.ToInt32( gacha_category_list_single["pictid"] );  //!< カテゴリ画像ID
				}
			}
			IList gacha_list_array = (IList)json_datas["gacha_list"];
			if( ( null != gacha_list_array ) && ( 0 < gacha_list_array.Count ) )
			{
				obj_Data.gacha_list = new GachaInfo[gacha_list_array.Count];
				for( int i = 0; i < gacha_list_array.Count; i++ )
				{
					obj_Data.gacha_list[i] = new GachaInfo();

					IDictionary gacha_list_single = (IDictionary)gacha_list_array[i];
					obj_Data.gacha_list[i].gachaid = Convert.ToInt32( gacha_list_single["gachaid"] );  //!< ガチャID
					obj_Data.gacha_list[i].gacha_name = (string)( gacha_list_single["gacha_name"] );  //!< ガチャ名
					obj_Data.gacha_list[i].buymsg = (string)( gacha_list_single["buymsg"] );  //!< ガチャ確認メッセージ
					obj_Data.gacha_list[i].submsg = (string)( gacha_list_single["submsg"] );
					obj_Data.gacha_list[i].category_num = Convert.ToInt32( gacha_list_single["category_num"] );  //!< カテゴリ番号
					obj_Data.gacha_list[i].order_num = Convert.ToInt32( gacha_list_single["order_num"] );  //!< 表示順
					obj_Data.gacha_list[i].groupid = Convert.ToInt32( gacha_list_single["groupid"] );
					// The flag-like fields are narrowed to sbyte. A value outside -128..127, such
					// as 200, throws OverflowException and aborts the whole parse.
					obj_Data.gacha_list[i].gacha_type = Convert.ToSByte( gacha_list_single["gacha_type"] );
					obj_Data.gacha_list[i].arthur_type = Convert.ToSByte( gacha_list_single["arthur_type"] );  //!< ガチャアーサータイプ
					// pay_type has no zero fallback. The key must be present, and its text is
					// parsed into PAY_TYPE, so either an enum member name or a numeric string such
					// as "2" is accepted.
					obj_Data.gacha_list[i].pay_type = (PAY_TYPE)Enum.Parse( typeof(PAY_TYPE), gacha_list_single["pay_type"].ToString() );  //!< 支払いタイプ
					obj_Data.gacha_list[i].pay_typeid = Convert.ToInt32( gacha_list_single["pay_typeid"] );  //!< 支払いアイテムID
					obj_Data.gacha_list[i].price = Convert.ToInt32( gacha_list_single["price"] );  //!< ガチャ値段
					obj_Data.gacha_list[i].card_num = Convert.ToInt32( gacha_list_single["card_num"] );  //!< 現在のカード所有数
					obj_Data.gacha_list[i].card_num_max = Convert.ToInt32( gacha_list_single["card_num_max"] );  //!< カードの最大保持数
					obj_Data.gacha_list[i].play_count = Convert.ToInt32( gacha_list_single["play_count"] );  //!< 回せる回数
					obj_Data.gacha_list[i].play_count_priority_price = Convert.ToInt32( gacha_list_single["play_count_priority_price"] );
					obj_Data.gacha_list[i].play_count_1day = Convert.ToInt32( gacha_list_single["play_count_1day"] );  //!< 1日に回せるガチャ回数
					obj_Data.gacha_list[i].play_count_max = Convert.ToInt32( gacha_list_single["play_count_max"] );
					obj_Data.gacha_list[i].play_count_1day_max = Convert.ToInt32( gacha_list_single["play_count_1day_max"] );
					obj_Data.gacha_list[i].user_select_max = Convert.ToInt32( gacha_list_single["user_select_max"] );
					obj_Data.gacha_list[i].is_stepup_price = Convert.ToSByte( gacha_list_single["is_stepup_price"] );
					obj_Data.gacha_list[i].is_daily_first = Convert.ToSByte( gacha_list_single["is_daily_first"] );
					obj_Data.gacha_list[i].image_l_url = (string)( gacha_list_single["image_l_url"] );  //!< ガチャ画像URL
					obj_Data.gacha_list[i].image_s_url = (string)( gacha_list_single["image_s_url"] );  //!< ガチャ画像URL
					obj_Data.gacha_list[i].info_url = (string)( gacha_list_single["info_url"] );  //!< ガチャ詳細URL
					obj_Data.gacha_list[i].end_time = Convert.ToInt32( gacha_list_single["end_time"] );  //!< ガチャ終了までの残り秒数
					// Gifts nest three levels deeper: each gift holds rewards, each reward wraps a
					// reward object, and that object holds a card_skill_lv array. The indices i,
					// j, k and l track these levels, and each level is skipped when its list is
					// null or empty.
					IList gifts_array = (IList)gacha_list_single["gifts"];
					if( ( null != gifts_array ) && ( 0 < gifts_array.Count ) )
					{
						obj_Data.gacha_list[i].gifts = new GachaGiftInfo[gifts_array.Count];
						for( int j = 0; j < gifts_array.Count; j++ )
						{
							obj_Data.gacha_list[i].gifts[j] = new GachaGiftInfo();

							IDictionary gifts_single = (IDictionary)gifts_array[j];
							obj_Data.gacha_list[i].gifts[j].is_random = Convert.ToInt32( gifts_single["is_random"] );
							IList rewards_array = (IList)gifts_single["rewards"];
							if( ( null != rewards_array ) && ( 0 < rewards_array.Count ) )
							{
								obj_Data.gacha_list[i].gifts[j].rewards = new GachaGiftRewardInfo[rewards_array.Count];
								for( int k = 0; k < rewards_array.Count; k++ )
								{
									obj_Data.gacha_list[i].gifts[j].rewards[k] = new GachaGiftRewardInfo();

									IDictionary rewards_single = (IDictionary)rewards_array[k];
									// is_empty is stored as an int read straight from the JSON,
									// without being converted to a bool.
									obj_Data.gacha_list[i].gifts[j].rewards[k].is_empty = Convert.ToInt32( rewards_single["is_empty"] );  //!< 空かどうか
									// The reward object is indexed with no null check, so every
									// entry in rewards must carry a "reward" object.
									IDictionary reward_single = (IDictionary)rewards_single["reward"];
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.type = Convert.ToInt32( reward_single["type"] );
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.num = Convert.ToInt32( reward_single["num"] );
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.reward_typeid = Convert.ToInt32( reward_single["reward_typeid"] );
									// The card level and fame are narrowed to short, so values
									// above 32767 throw OverflowException. card_love stays an int.
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.card_lv = Convert.ToInt16( reward_single["card_lv"] );
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.card_fame = Convert.ToInt16( reward_single["card_fame"] );
									obj_Data.gacha_list[i].gifts[j].rewards[k].reward.card_love = Convert.ToInt32( reward_single["card_love"] );
									IList card_skill_lv_array = (IList)reward_single["card_skill_lv"];
									if( ( null != card_skill_lv_array ) && ( 0 < card_skill_lv_array.Count ) )
									{
										obj_Data.gacha_list[i].gifts[j].rewards[k].reward.card_skill_lv = new short[card_skill_lv_array.Count];
										for( int l = 0; l < card_skill_lv_array.Count; l++ )
										{
											// Each skill level is converted on its own. A JSON
											// array [1,3,2] becomes short[] {1,3,2}, keeping the
											// server's order.
											obj_Data.gacha_list[i].gifts[j].rewards[k].reward.card_skill_lv[l] = Convert.ToInt16( card_skill_lv_array[l] );
										}
									}
								}
							}
						}
					}
					// These three fields come after the gifts block in the code, but each one
					// reads its own key, so the order of the statements does not change the
					// result.
					obj_Data.gacha_list[i].is_odds_view = Convert.ToSByte( gacha_list_single["is_odds_view"] );  //!< 排出確率のビュー用
					obj_Data.gacha_list[i].stepup_count = Convert.ToInt32( gacha_list_single["stepup_count"] );
					obj_Data.gacha_list[i].is_last_step = Convert.ToSByte( gacha_list_single["is_last_step"] );  //!< 最大ステップか
				}
			}
			// This top-level flag is read whether or not either list was present. A missing key
			// yields 0.
			obj_Data.is_valid_lineup_cache = Convert.ToSByte( json_datas["is_valid_lineup_cache"] );  //!< ガチャラインナップキャッシュが有効かどうか
			// Unlike the arrays, user and bonus are indexed without a null check, so a non-empty
			// body has to contain both objects or the parse throws.
			IDictionary user_single = (IDictionary)json_datas["user"];
			obj_Data.user.userid = Convert.ToInt32( user_single["userid"] );  //!< ユーザーID
			obj_Data.user.name = (string)( user_single["name"] );  //!< ユーザー名
			obj_Data.user.active_arthur_type = Convert.ToSByte( user_single["active_arthur_type"] );  //!< アクティブアーサー
			obj_Data.user.arthur_rank = Convert.ToInt32( user_single["arthur_rank"] );  //!< アーサー階級
			obj_Data.user.lv = Convert.ToInt32( user_single["lv"] );  //!< アーサーLv
			obj_Data.user.exp = Convert.ToInt32( user_single["exp"] );  //!< 現在EXP
			obj_Data.user.now_lv_exp = Convert.ToInt32( user_single["now_lv_exp"] );  //!< 現LvのEXP
			obj_Data.user.next_lv_exp = Convert.ToInt32( user_single["next_lv_exp"] );  //!< 次LvのEXP
			obj_Data.user.fame = Convert.ToInt32( user_single["fame"] );  //!< 名声値
			// The leader card's unique id is read as a 64-bit value, unlike the other ids, which
			// are 32-bit.
			obj_Data.user.leader_card_uniqid = Convert.ToInt64( user_single["leader_card_uniqid"] );  //!< リーダーカードユニークID
			obj_Data.user.leader_cardid = Convert.ToInt32( user_single["leader_cardid"] );  //!< リーダーカードID
			obj_Data.user.comment = (string)( user_single["comment"] );  //!< コメント
			obj_Data.user.ap = Convert.ToInt32( user_single["ap"] );  //!< AP
			obj_Data.user.ap_max = Convert.ToInt32( user_single["ap_max"] );  //!< 最大AP
			obj_Data.user.ap_next_sec = Convert.ToInt32( user_single["ap_next_sec"] );  //!< 次の自動回復までの秒数
			obj_Data.user.ap_heal_sec = Convert.ToInt32( user_single["ap_heal_sec"] );  //!< 最大回復までに必要な秒数
			obj_Data.user.bp = Convert.ToInt32( user_single["bp"] );  //!< BP
			obj_Data.user.bp_max = Convert.ToInt32( user_single["bp_max"] );  //!< 最大BP
			obj_Data.user.bp_next_sec = Convert.ToInt32( user_single["bp_next_sec"] );  //!< 次の自動回復までの秒数
			obj_Data.user.bp_heal_sec = Convert.ToInt32( user_single["bp_heal_sec"] );  //!< 最大回復までに必要な秒数
			obj_Data.user.card_max_extend = Convert.ToInt32( user_single["card_max_extend"] );  //!< カード拡張数
			obj_Data.user.card_num = Convert.ToInt32( user_single["card_num"] );  //!< 所持カード数
			obj_Data.user.card_max = Convert.ToInt32( user_single["card_max"] );  //!< カードの最大所持数
			obj_Data.user.card_extend_limit = Convert.ToInt32( user_single["card_extend_limit"] );  //!< アーサーのカード拡張可能数
			obj_Data.user.card_container_num = Convert.ToInt32( user_single["card_container_num"] );  //!< コンテナ内カード数
			obj_Data.user.card_container_max_extend = Convert.ToInt32( user_single["card_container_max_extend"] );  //!< コンテナカード拡張数
			obj_Data.user.card_container_max = Convert.ToInt32( user_single["card_container_max"] );  //!< コンテナ内最大カード数
			obj_Data.user.card_container_extend_limit = Convert.ToInt32( user_single["card_container_extend_limit"] );  //!< アーサーのコンテナカード拡張可能数
			obj_Data.user.sphr_num = Convert.ToInt32( user_single["sphr_num"] );
			obj_Data.user.sphr_max = Convert.ToInt32( user_single["sphr_max"] );
			obj_Data.user.friend_max = Convert.ToInt32( user_single["friend_max"] );  //!< フレンド最大数
			obj_Data.user.friend_max_extend = Convert.ToInt32( user_single["friend_max_extend"] );  //!< フレンド拡張数
			obj_Data.user.friend_extend_limit = Convert.ToInt32( user_single["friend_extend_limit"] );  //!< アーサーのフレンド拡張可能数
			obj_Data.user.gold = Convert.ToInt32( user_single["gold"] );
			obj_Data.user.fp = Convert.ToInt32( user_single["fp"] );
			obj_Data.user.coin = Convert.ToInt32( user_single["coin"] );  //!< コイン
			obj_Data.user.coin_free = Convert.ToInt32( user_single["coin_free"] );  //!< 無償コイン
			obj_Data.user.enter_state = Convert.ToSByte( user_single["enter_state"] );
			obj_Data.user.navi_type = Convert.ToSByte( user_single["navi_type"] );
			obj_Data.user.inviteid = (string)( user_single["inviteid"] );  //!< 招待ID
			// jobs follows the same pattern as the other lists: it is allocated only when present
			// and non-empty, and each entry holds four stats.
			IList jobs_array = (IList)user_single["jobs"];
			if( ( null != jobs_array ) && ( 0 < jobs_array.Count ) )
			{
				obj_Data.user.jobs = new JobInfo[jobs_array.Count];
				for( int i = 0; i < jobs_array.Count; i++ )
				{
					obj_Data.user.jobs[i] = new JobInfo();

					IDictionary jobs_single = (IDictionary)jobs_array[i];
					obj_Data.user.jobs[i].hp = Convert.ToInt32( jobs_single["hp"] );  //!< HP
					obj_Data.user.jobs[i].atkp = Convert.ToInt32( jobs_single["atkp"] );  //!< 物理攻撃力
					obj_Data.user.jobs[i].intp = Convert.ToInt32( jobs_single["intp"] );  //!< 魔法力
					obj_Data.user.jobs[i].mndp = Convert.ToInt32( jobs_single["mndp"] );  //!< 精神力
				}
			}
			obj_Data.user.deck_max_per_arthur = Convert.ToInt32( user_single["deck_max_per_arthur"] );  //!< デッキ作成数上限
			obj_Data.user.tag_name = (string)( user_single["tag_name"] );  //!< タグ名
			obj_Data.user.support_deck_set_card_num = Convert.ToInt32( user_single["support_deck_set_card_num"] );  //!< 現在のサポートカード使用可能上限数
			obj_Data.user.bridgeid = (string)( user_single["bridgeid"] );  //!< ブリッジID
			obj_Data.user.buddy_num = Convert.ToInt32( user_single["buddy_num"] );  //!< フレンド数
			obj_Data.user.buddy_max = Convert.ToInt32( user_single["buddy_max"] );  //!< フレンド最大数
			// The bonus block carries two remaining-time values and a URL. Missing numbers read as
			// 0 and a missing URL reads as null.
			IDictionary bonus_single = (IDictionary)json_datas["bonus"];
			obj_Data.bonus.bonus_end_time = Convert.ToInt32( bonus_single["bonus_end_time"] );
			obj_Data.bonus.present_end_time = Convert.ToInt32( bonus_single["present_end_time"] );
			obj_Data.bonus.info_url = (string)( bonus_single["info_url"] );
			// A full parse reaches the same hook as the failure path, so a handler can tell the
			// two apart only by the contents of the data.
			return onGachaShow( obj_Data );
		}
		/// <summary>
		/// Base hook that ignores the data and returns 0. A subclass overrides it to consume the
		/// parsed result and choose the value that GachaShowReceive returns.
		/// </summary>
		protected virtual int onGachaShow( GachaShowReceiveData data )
		{
			return 0;
		}
		/// <summary>
		/// Sends the gacha.show request and registers GachaShowReceive to handle the reply. No
		/// fields of sendData are read.
		/// </summary>
		public int GachaShowSend( GachaShowSendData sendData )
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			String parameter_data;
			int ret_;

			if( null == sendData )
			{
				// With no send data, the empty dictionary is serialized as the parameter string.
				parameter_data = Json.Serialize( parameters );
				// The bound method this.GachaShowReceive is handed to SendCall as the reply
				// handler, so the reply is parsed by the method above.
				ret_ = SendCall( parameter_data, PROTO_METHOD_DEF.GACHASHOW, this.GachaShowReceive );
			}
			else
			{
				parameter_data = String.Empty;
				ret_ = SendCall( parameter_data, PROTO_METHOD_DEF.GACHASHOW, this.GachaShowReceive );
			}
			return ret_;
		}
		// @brief gacha.lineup_show2
		public int GachaLineupShow2Receive( string strJson )
		{
			// Uses the same three-part reply layout and the same failure handling as
			// GachaShowReceive.
			string[] enterStateSplit = strJson.Split('\n');

			string enterState = enterStateSplit[0];
			string strDatas = ( enterStateSplit.Length >  1) ? enterStateSplit[1] : String.Empty ;
			string popup = ( enterStateSplit.Length >  2) ? enterStateSplit[2] : String.Empty ;

			GachaLineupShow2ReceiveData obj_Data = new GachaLineupShow2ReceiveData();
			if( ( CommonReceive ( enterState ) < 0 ) || ( PopupReceive (popup) < 0 ) || (0 == strDatas.Length) )
			{
				/**** 失敗したら終了 ****/
				return onGachaLineupShow2( obj_Data );
			}
			IDictionary json_datas = (IDictionary)Json.Deserialize( strDatas );
			// Each gacha entry pairs a gachaid with its own lineup list. Entries without a lineup
			// keep a null gacha_lineup_list.
			IList gachas_array = (IList)json_datas["gachas"];
			if( ( null != gachas_array ) && ( 0 < gachas_array.Count ) )
			{
				obj_Data.gachas = new GachaLineupGachaInfo[gachas_array.Count];
				for( int i = 0; i < gachas_array.Count; i++ )
				{
					obj_Data.gachas[i] = new GachaLineupGachaInfo();

					IDictionary gachas_single = (IDictionary)gachas_array[i];
					obj_Data.gachas[i].gachaid = Convert.ToInt32( gachas_single["gachaid"] );  //!< ガチャID
					IList gacha_lineup_list_array = (IList)gachas_single["gacha_lineup_list"];
					if( ( null != gacha_lineup_list_array ) && ( 0 < gacha_lineup_list_array.Count ) )
					{
						obj_Data.gachas[i].gacha_lineup_list = new GachaLineupInfo[gacha_lineup_list_array.Count];
						for( int j = 0; j < gacha_lineup_list_array.Count; j++ )
						{
							obj_Data.gachas[i].gacha_lineup_list[j] = new GachaLineupInfo();

							IDictionary gacha_lineup_list_single = (IDictionary)gacha_lineup_list_array[j];
							// prize is indexed without a null check, so every lineup entry must
							// carry a "prize" object.
							IDictionary prize_single = (IDictionary)gacha_lineup_list_single["prize"];
							obj_Data.gachas[i].gacha_lineup_list[j].prize.type = Convert.ToInt32( prize_single["type"] );
							obj_Data.gachas[i].gacha_lineup_list[j].prize.num = Convert.ToInt32( prize_single["num"] );
							obj_Data.gachas[i].gacha_lineup_list[j].prize.reward_typeid = Convert.ToInt32( prize_single["reward_typeid"] );
							obj_Data.gachas[i].gacha_lineup_list[j].prize.card_lv = Convert.ToInt16( prize_single["card_lv"] );
							obj_Data.gachas[i].gacha_lineup_list[j].prize.card_fame = Convert.ToInt16( prize_single["card_fame"] );
							obj_Data.gachas[i].gacha_lineup_list[j].prize.card_love = Convert.ToInt32( prize_single["card_love"] );
							// Skill levels are copied in order into a short array only when the
							// list is present and non-empty.
							IList card_skill_lv_array = (IList)prize_single["card_skill_lv"];
							if( ( null != card_skill_lv_array ) && ( 0 < card_skill_lv_array.Count ) )
							{
								obj_Data.gachas[i].gacha_lineup_list[j].prize.card_skill_lv = new short[card_skill_lv_array.Count];
								for( int k = 0; k < card_skill_lv_array.Count; k++ )
								{
									obj_Data.gachas[i].gacha_lineup_list[j].prize.card_skill_lv[k] = Convert.ToInt16( card_skill_lv_array[k] );
								}
							}
							// is_new sits on the lineup entry itself, not inside prize, so it is
							// read from gacha_lineup_list_single.
							obj_Data.gachas[i].gacha_lineup_list[j].is_new = Convert.ToSByte( gacha_lineup_list_single["is_new"] );  //!< NEWかどうか
						}
					}
				}
			}
			return onGachaLineupShow2( obj_Data );
		}
		/// <summary>
		/// Base hook that returns 0. Overriding it is how the parsed lineup reaches the caller and
		/// sets GachaLineupShow2Receive's result.
		/// </summary>
		protected virtual int onGachaLineupShow2( GachaLineupShow2ReceiveData data )
		{
			return 0;
		}
		/// <summary>
		/// Sends gacha.lineup_show2, optionally limited to a set of gacha ids, and routes the reply
		/// to GachaLineupShow2Receive.
		/// </summary>
		public int GachaLineupShow2Send( GachaLineupShow2SendData sendData )
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			String parameter_data;
			int ret_;

			if( null == sendData )
			{
				// A null sendData sends "{}", with neither gachaids nor popupid in it.
				parameter_data = Json.Serialize( parameters );
				ret_ = SendCall( parameter_data, PROTO_METHOD_DEF.GACHALINEUPSHOW2, this.GachaLineupShow2Receive );
			}
			else
			{
				// The gachaids key is added only for a non-empty array, so a null or zero-length
				// array omits it entirely.
				if( ( null != sendData.gachaids ) && ( 0 < sendData.gachaids.Length ) )
				{
					// The list is added to the dictionary before it is filled. Since the
					// dictionary holds the same list, the later Add calls show up when it is
					// serialized; for example, gachaids {3,7} is sent as "gachaids":[3,7].
					List<int> gachaids_array = new List<int>( sendData.gachaids.Length );
					parameters.Add( "gachaids", gachaids_array );
					for( int i = 0; i < sendData.gachaids.Length; i++ )
					{
						gachaids_array.Add( sendData.gachaids[i] );
					}
				}
				// popupid is always sent when sendData is non-null, even if the gachaids key was
				// left out.
				parameters.Add( "popupid", sendData.popupid );
				parameter_data = Json.Serialize( parameters );
				ret_ = SendCall( parameter_data, PROTO_METHOD_DEF.GACHALINEUPSHOW2, this.GachaLineupShow2Receive );
			}
			return ret_;
		}
	}
}
