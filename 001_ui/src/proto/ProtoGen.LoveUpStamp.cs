/*
 * Client side of four request/response calls. Each XSend method turns a send-data object into a
 * JSON object string and passes it to SendCall, together with a method code and its matching
 * XReceive as the callback. Each XReceive splits the reply into a header, a JSON payload and popup
 * text, fills a receive-data object and hands it to a virtual onX hook. That hook returns 0 unless
 * a subclass overrides it. The card love-up and stamp-show receivers copy the payload field by
 * field into typed arrays and nested objects, while the game-option and stamp-deck receivers pass
 * null to their hooks whatever the reply holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto{
public partial class ProtoGen {
	// 325:CARDLOVEUP 	

	// recv response format
	public int CardLoveUpReceive( string recv )
	{
		// The reply is split on newlines: the first line is the header, the second the JSON
		// payload and the third the popup text, so a reply with no newline yields only a header.
		string[] split = recv.Split( '\n' );
		string header = split[ 0 ];
		// A missing line becomes an empty string, so a one-line reply always ends in the early
		// return below because its payload is empty.
		string payload = split.Length > 1 ? split[ 1 ] : string.Empty;
		string popup = split.Length > 2 ? split[ 2 ] : string.Empty;

		// Created before the checks so the hook gets a non-null object even when the reply fails
		// or carries no payload; its array fields are only assigned below when the JSON lists have
		// entries.
		CardLoveUpReceiveData packData = new CardLoveUpReceiveData();

		// The checks short-circuit left to right: a negative header result skips PopupReceive
		// entirely, and the payload is parsed only after both checks pass and it is non-empty.
		if( CommonReceive( header ) < 0 || PopupReceive( popup ) < 0 || payload.Length == 0 ){
			return onCardLoveUp( packData );
		}

		// MiniJSON yields objects as dictionaries and arrays as lists, with whole numbers as
		// 64-bit values, so each field is narrowed with Convert. A JSON null converts to 0, but a
		// number outside the target range throws OverflowException; for example, a card_lv of
		// 40000 does not fit Int16.
		IDictionary json = (IDictionary)MiniJSON.Json.Deserialize( payload );
		// These locals are reused across sections: skill_lv and passive serve both base_card and
		// result_card.card, and reward and card_skill_lv serve all three reward shapes, each being
		// reassigned before it is read.
		IDictionary base_card;
		IList skill_lv;
		IList passive;
		IList item;
		IDictionary exchange;
		IDictionary reward;
		IList card_skill_lv;
		IDictionary result_card;
		IDictionary card;
		IList _love_up;
		IList _rewards;
		//base_card
			base_card = (IDictionary) json[ "base_card" ];	
				// Ids use Int64, most stats Int32 and flags such as is_lock SByte, so a flag value
				// must fit in -128 to 127 or the conversion throws.
				packData.base_card.uniqid = Convert.ToInt64( base_card[ "uniqid" ] );
				packData.base_card.cardid = Convert.ToInt32( base_card[ "cardid" ] );
				packData.base_card.lv = Convert.ToInt32( base_card[ "lv" ] );
				packData.base_card.lv_max = Convert.ToInt32( base_card[ "lv_max" ] );
				packData.base_card.exp = Convert.ToInt32( base_card[ "exp" ] );
				packData.base_card.love = Convert.ToInt32( base_card[ "love" ] );
			skill_lv = (IList)base_card[ "skill_lv" ];
			// An absent or empty skill list leaves skill_lv unassigned here, so consumers see
			// whatever the receive-data object already held rather than a zero-length array.
			if( skill_lv != null && skill_lv.Count > 0 ){
				packData.base_card.skill_lv = new short[skill_lv.Count];

				for( int ii=0; ii < skill_lv.Count; ii++ ){
					// Each entry is narrowed to short in order; for example, [3, 1, 2] becomes a
					// three-element short array holding 3, 1, 2.
					packData.base_card.skill_lv[ ii ] = Convert.ToInt16( skill_lv[ 	ii ] );
				}
			}				packData.base_card.hp = Convert.ToInt32( base_card[ "hp" ] );
				packData.base_card.atkp = Convert.ToInt32( base_card[ "atkp" ] );
				packData.base_card.intp = Convert.ToInt32( base_card[ "intp" ] );
				packData.base_card.mndp = Convert.ToInt32( base_card[ "mndp" ] );
				packData.base_card.next_lv_exp = Convert.ToInt32( base_card[ "next_lv_exp" ] );
				packData.base_card.now_lv_exp = Convert.ToInt32( base_card[ "now_lv_exp" ] );
				packData.base_card.add_exp = Convert.ToInt32( base_card[ "add_exp" ] );
				packData.base_card.base_add_price = Convert.ToInt32( base_card[ "base_add_price" ] );
				packData.base_card.is_lock = Convert.ToSByte( base_card[ "is_lock" ] );
				packData.base_card.create_time = Convert.ToInt32( base_card[ "create_time" ] );
				packData.base_card.fame = Convert.ToInt32( base_card[ "fame" ] );
				packData.base_card.slot = Convert.ToInt32( base_card[ "slot" ] );
			// Passive entries are read as objects with only hp and atkp; any other keys in an
			// entry are ignored.
			passive = (IList)base_card[ "passive" ];
			if( passive != null && passive.Count > 0 ){
				packData.base_card.passive = new PassiveInfo[passive.Count];

				for( int ii=0; ii < passive.Count; ii++ ){
					packData.base_card.passive[ ii ] = new PassiveInfo();
					IDictionary _passive = (IDictionary)passive[ 	ii ];
					packData.base_card.passive[ ii ].hp = Convert.ToInt32( _passive[ "hp" ] );
					packData.base_card.passive[ ii ].atkp = Convert.ToInt32( _passive[ "atkp" ] );
				}
			}			
//item
		item = (IList) json[ "item" ];
		// The item list sits at the top level of the payload beside base_card and result_card, and
		// each entry carries its own exchange object with a nested reward.
		if( item != null && item.Count > 0 ){
			packData.item = new ItemInfo[ item.Count ];

			for( int ii=0; ii<item.Count; ii++ ){
				packData.item[ ii ] = new ItemInfo();
				IDictionary _item = (IDictionary) item[ ii ];
				packData.item[ ii ].itemid = Convert.ToInt32( _item[ "itemid" ] );
				packData.item[ ii ].num = Convert.ToInt32( _item[ "num" ] );
				packData.item[ ii ].limit_time = Convert.ToInt32( _item[ "limit_time" ] );
				//item.exchange
				exchange = (IDictionary) _item[ "exchange" ];	
					packData.item[ ii ].exchange.is_appear_event = Convert.ToSByte( exchange[ "is_appear_event" ] );
					packData.item[ ii ].exchange.eventid = Convert.ToInt32( exchange[ "eventid" ] );
					packData.item[ ii ].exchange.need_num = Convert.ToInt32( exchange[ "need_num" ] );
					//exchange.reward
					reward = (IDictionary) exchange[ "reward" ];	
						packData.item[ ii ].exchange.reward.type = Convert.ToInt32( reward[ "type" ] );
						packData.item[ ii ].exchange.reward.num = Convert.ToInt32( reward[ "num" ] );
						packData.item[ ii ].exchange.reward.reward_typeid = Convert.ToInt32( reward[ "reward_typeid" ] );
						packData.item[ ii ].exchange.reward.card_lv = Convert.ToInt16( reward[ "card_lv" ] );
						packData.item[ ii ].exchange.reward.card_fame = Convert.ToInt16( reward[ "card_fame" ] );
						packData.item[ ii ].exchange.reward.card_love = Convert.ToInt32( reward[ "card_love" ] );
						// The reward's card_skill_lv follows the same present-and-non-empty rule
						// as the card skill lists, with jj as the inner index so ii still tracks
						// the item.
						card_skill_lv = (IList)reward[ "card_skill_lv" ];
						if( card_skill_lv != null && card_skill_lv.Count > 0 ){
							packData.item[ ii ].exchange.reward.card_skill_lv = new short[card_skill_lv.Count];

							for( int jj=0; jj < card_skill_lv.Count; jj++ ){
								packData.item[ ii ].exchange.reward.card_skill_lv[ jj ] = Convert.ToInt16( card_skill_lv[ jj ] );
							}
						}		
			}
		}
//result_card
		result_card = (IDictionary) json[ "result_card" ];	
//card
			card = (IDictionary) result_card[ "card" ];	
				// result_card.card repeats the base_card mapping field for field, so a new card
				// field has to be added in both places to be read from both.
				packData.result_card.card.uniqid = Convert.ToInt64( card[ "uniqid" ] );
				packData.result_card.card.cardid = Convert.ToInt32( card[ "cardid" ] );
				packData.result_card.card.lv = Convert.ToInt32( card[ "lv" ] );
				packData.result_card.card.lv_max = Convert.ToInt32( card[ "lv_max" ] );
				packData.result_card.card.exp = Convert.ToInt32( card[ "exp" ] );
				packData.result_card.card.love = Convert.ToInt32( card[ "love" ] );
			skill_lv = (IList)card[ "skill_lv" ];
			if( skill_lv != null && skill_lv.Count > 0 ){
				packData.result_card.card.skill_lv = new short[skill_lv.Count];

				for( int ii=0; ii < skill_lv.Count; ii++ ){
					packData.result_card.card.skill_lv[ ii ] = Convert.ToInt16( skill_lv[ 	ii ] );
				}
			}				packData.result_card.card.hp = Convert.ToInt32( card[ "hp" ] );
				packData.result_card.card.atkp = Convert.ToInt32( card[ "atkp" ] );
				packData.result_card.card.intp = Convert.ToInt32( card[ "intp" ] );
				packData.result_card.card.mndp = Convert.ToInt32( card[ "mndp" ] );
				packData.result_card.card.next_lv_exp = Convert.ToInt32( card[ "next_lv_exp" ] );
				packData.result_card.card.now_lv_exp = Convert.ToInt32( card[ "now_lv_exp" ] );
				packData.result_card.card.add_exp = Convert.ToInt32( card[ "add_exp" ] );
				packData.result_card.card.base_add_price = Convert.ToInt32( card[ "base_add_price" ] );
				packData.result_card.card.is_lock = Convert.ToSByte( card[ "is_lock" ] );
				packData.result_card.card.create_time = Convert.ToInt32( card[ "create_time" ] );
				packData.result_card.card.fame = Convert.ToInt32( card[ "fame" ] );
				packData.result_card.card.slot = Convert.ToInt32( card[ "slot" ] );
			passive = (IList)card[ "passive" ];
			if( passive != null && passive.Count > 0 ){
				packData.result_card.card.passive = new PassiveInfo[passive.Count];

				for( int ii=0; ii < passive.Count; ii++ ){
					packData.result_card.card.passive[ ii ] = new PassiveInfo();
					IDictionary _passive = (IDictionary)passive[ 	ii ];
					packData.result_card.card.passive[ ii ].hp = Convert.ToInt32( _passive[ "hp" ] );
					packData.result_card.card.passive[ ii ].atkp = Convert.ToInt32( _passive[ "atkp" ] );
				}
			}
//love_up
			_love_up = (IList)result_card[ "love_up" ];
			// Each love_up entry becomes one CardLoveupInfo; for example, {old_love: 2, new_love:
			// 3, is_max: 0} yields old_love 2, new_love 3 and is_max 0.
			if( _love_up != null && _love_up.Count > 0 ){
				packData.result_card.love_up = new CardLoveupInfo[_love_up.Count];

				for( int ii=0; ii < _love_up.Count; ii++ ){
					packData.result_card.love_up[ ii ] = new CardLoveupInfo();
					IDictionary __love_up = (IDictionary) _love_up[ ii ];
					packData.result_card.love_up[ ii ].old_love = Convert.ToInt32( __love_up[ "old_love" ] );
					packData.result_card.love_up[ ii ].new_love = Convert.ToInt32( __love_up[ "new_love" ] );
					packData.result_card.love_up[ ii ].is_max = Convert.ToSByte( __love_up[ "is_max" ] );
				}
			}		
//rewards
			_rewards = (IList)result_card[ "rewards" ];
			// Each rewards entry nests a reward object, a uniqid list, scalar fields and an
			// optional add list whose entries nest another reward.
			if( _rewards != null && _rewards.Count > 0 ){
				packData.result_card.rewards = new ResultRewardInfo[_rewards.Count];

				for( int ii=0; ii < _rewards.Count; ii++ ){
					packData.result_card.rewards[ ii ] = new ResultRewardInfo();
					IDictionary __rewards = (IDictionary) _rewards[ ii ];
					//rewards.reward
					reward = (IDictionary) __rewards[ "reward" ];	
						packData.result_card.rewards[ ii ].reward.type = Convert.ToInt32( reward[ "type" ] );
						packData.result_card.rewards[ ii ].reward.num = Convert.ToInt32( reward[ "num" ] );
						packData.result_card.rewards[ ii ].reward.reward_typeid = Convert.ToInt32( reward[ "reward_typeid" ] );
						packData.result_card.rewards[ ii ].reward.card_lv = Convert.ToInt16( reward[ "card_lv" ] );
						packData.result_card.rewards[ ii ].reward.card_fame = Convert.ToInt16( reward[ "card_fame" ] );
						packData.result_card.rewards[ ii ].reward.card_love = Convert.ToInt32( reward[ "card_love" ] );
						card_skill_lv = (IList)reward[ "card_skill_lv" ];
						if( card_skill_lv != null && card_skill_lv.Count > 0 ){
							packData.result_card.rewards[ ii ].reward.card_skill_lv = new short[card_skill_lv.Count];

							for( int jj=0; jj < card_skill_lv.Count; jj++ ){
								packData.result_card.rewards[ ii ].reward.card_skill_lv[ jj ] = Convert.ToInt16( card_skill_lv[ jj ] );
							}
						}		
					// uniqid is a list of 64-bit ids per reward entry; like the other lists, it
					// stays unassigned when absent or empty.
					var _uniqid = (IList)__rewards["uniqid"];
					if( _uniqid != null && _uniqid.Count > 0 ){
						packData.result_card.rewards[ ii ].uniqid = new long[_uniqid.Count];

						for( int ui=0; ui < _uniqid.Count; ui++ ){
							packData.result_card.rewards[ ii ].uniqid[ ui ] = Convert.ToInt64( _uniqid[ ui ] );
						}
					}					packData.result_card.rewards[ ii ].is_new = Convert.ToSByte( __rewards[ "is_new" ] );
					packData.result_card.rewards[ ii ].auto_fusion_used = Convert.ToInt32( __rewards[ "auto_fusion_used" ] );
					packData.result_card.rewards[ ii ].auto_loveup_used = Convert.ToInt32( __rewards[ "auto_loveup_used" ] );
		//rewards.add
					var add = (IList)__rewards["add"];
					// add is the third level of nesting: jj indexes the add entries and kk their
					// skill levels, keeping ii free for the outer rewards loop.
					if( add != null && add.Count > 0 ){
						packData.result_card.rewards[ ii ].add = new AddResultRewardInfo[add.Count];

						for( int jj=0; jj<add.Count; jj++ ){
							packData.result_card.rewards[ ii ].add[ jj ] = new AddResultRewardInfo();
							IDictionary _add = (IDictionary) add[ jj ];
							//rewards.add.reward
							reward = (IDictionary) _add[ "reward" ];	
								packData.result_card.rewards[ ii ].add[ jj ].reward.type = Convert.ToInt32( reward[ "type" ] );
								packData.result_card.rewards[ ii ].add[ jj ].reward.num = Convert.ToInt32( reward[ "num" ] );
								packData.result_card.rewards[ ii ].add[ jj ].reward.reward_typeid = Convert.ToInt32( reward[ "reward_typeid" ] );
								packData.result_card.rewards[ ii ].add[ jj ].reward.card_lv = Convert.ToInt16( reward[ "card_lv" ] );
								packData.result_card.rewards[ ii ].add[ jj ].reward.card_fame = Convert.ToInt16( reward[ "card_fame" ] );
								packData.result_card.rewards[ ii ].add[ jj ].reward.card_love = Convert.ToInt32( reward[ "card_love" ] );
								card_skill_lv = (IList)reward[ "card_skill_lv" ];
								if( card_skill_lv != null && card_skill_lv.Count > 0 ){
									packData.result_card.rewards[ ii ].add[ jj ].reward.card_skill_lv = new short[card_skill_lv.Count];

									for( int kk=0; kk < card_skill_lv.Count; kk++ ){
										packData.result_card.rewards[ ii ].add[ jj ].reward.card_skill_lv[ kk ] = Convert.ToInt16( card_skill_lv[ kk ] );
									}
								}				packData.result_card.rewards[ ii ].add[ jj ].is_new = Convert.ToSByte( _add[ "is_new" ] );
						}

					}
				}
			}		packData.gold = Convert.ToInt32( json[ "gold" ] );
		// gold is read from the top level after all nested sections have parsed; the hook's return
		// value becomes this method's return value.
		return onCardLoveUp( packData );
	}
	// recv call
	protected virtual int onCardLoveUp( CardLoveUpReceiveData receiveData )
	{
		// The default hook ignores the data and returns 0; a subclass overrides it to consume the
		// parsed result.
		return 0;
	}
	
	// send call
	public int CardLoveUpSend(CardLoveUpSendData sendData)
	{
		Dictionary<string, object> json = new Dictionary<string, object>();
		string sendStr = null;

		if(sendData == null)
		{
			// With no send data, the body is an empty JSON object "{}", and the same receive
			// callback is still registered.
			sendStr = MiniJSON.Json.Serialize( json );
			return SendCall(sendStr, PROTO_METHOD_DEF.CARDLOVEUP, CardLoveUpReceive);
		}

		// base_uniqid is always sent, but use_items is added only when there is at least one item,
		// so a call with no items sends just the base_uniqid key.
		json.Add("base_uniqid", sendData.base_uniqid);
		if(sendData.use_items != null && sendData.use_items.Length > 0)
		{
			// The list is added to json before it is filled, which works because the dictionary
			// holds the same list object. For example, base_uniqid 42 with one item (itemid 7, num
			// 3) serializes to {"base_uniqid":42,"use_items":[{"itemid":7,"num":3}]}.
			List<object> _use_items = new List<object>(sendData.use_items.Length);
			json.Add("use_items", _use_items);
			for(int ii=0; ii < sendData.use_items.Length; ii++)
			{
				Dictionary<string, object> _within_use_items = new Dictionary<string, object>();
				_use_items.Add(_within_use_items);
					_within_use_items.Add("itemid", sendData.use_items[ii].itemid);
					_within_use_items.Add("num", sendData.use_items[ii].num);
			}
		}
		sendStr = MiniJSON.Json.Serialize( json );

		return SendCall(sendStr, PROTO_METHOD_DEF.CARDLOVEUP, CardLoveUpReceive);
	}
	// 509:UPDGAMEOPTION	

	// recv response format
	public int UpdGameOptionReceive( string recv )
	{
		string[] split = recv.Split( '\n' );
		string header = split[ 0 ];
		string payload = split.Length > 1 ? split[ 1 ] : string.Empty;
		string popup = split.Length > 2 ? split[ 2 ] : string.Empty;

		// packData stays null on every path, because the payload is never parsed; the hook only
		// learns that a reply arrived after the header and popup checks ran.
		UpdGameOptionReceiveData packData = null;

		if( CommonReceive( header ) < 0 || PopupReceive( popup ) < 0 || payload.Length == 0 ){
			return onUpdGameOption( packData );
		}


		return onUpdGameOption( packData );
	}
	// recv call
	protected virtual int onUpdGameOption( UpdGameOptionReceiveData receiveData )
	{
		// Default hook returns 0 and receives null in every case.
		return 0;
	}
	
	// send call
	public int UpdGameOptionSend(UpdGameOptionSendData sendData)
	{
		Dictionary<string, object> json = new Dictionary<string, object>();
		string sendStr = null;

		if(sendData == null)
		{
			sendStr = MiniJSON.Json.Serialize( json );
			return SendCall(sendStr, PROTO_METHOD_DEF.UPDGAMEOPTION, UpdGameOptionReceive);
		}

			// game_option is always included and read from sendData.game_option without a null
			// check, so any non-null sendData must carry it; an enable_flag of 1 serializes to
			// {"game_option":{"enable_flag":1}}.
			Dictionary<string, object> _game_option = new Dictionary<string, object>();
			json.Add("game_option", _game_option);
				_game_option.Add("enable_flag", sendData.game_option.enable_flag);
		sendStr = MiniJSON.Json.Serialize( json );

		return SendCall(sendStr, PROTO_METHOD_DEF.UPDGAMEOPTION, UpdGameOptionReceive);
	}
	// 549:STAMPSHOW 表示スタンプ情報	

	// recv response format
	public int StampShowReceive( string recv )
	{
		string[] split = recv.Split( '\n' );
		string header = split[ 0 ];
		string payload = split.Length > 1 ? split[ 1 ] : string.Empty;
		string popup = split.Length > 2 ? split[ 2 ] : string.Empty;

		// Built before the checks, so on failure the hook gets an object with no stamp arrays
		// assigned rather than null.
		StampShowReceiveData packData = new StampShowReceiveData();

		if( CommonReceive( header ) < 0 || PopupReceive( popup ) < 0 || payload.Length == 0 ){
			return onStampShow( packData );
		}

		IDictionary json = (IDictionary)MiniJSON.Json.Deserialize( payload );
		IList stampids;
		IDictionary deck;
		//stampids
			stampids = (IList)json[ "stampids" ];
			if( stampids != null && stampids.Count > 0 ){
				packData.stampids = new int[stampids.Count];

				for( int ii=0; ii < stampids.Count; ii++ ){
					packData.stampids[ ii ] = Convert.ToInt32( stampids[ 	ii ] );
				}
			}
//deck
			deck = (IDictionary) json[ "deck" ];	
				//stampids
					stampids = (IList)deck[ "stampids" ];
					// deck is indexed without a null check, so a parsed payload must contain a
					// deck object.
					if( stampids != null && stampids.Count > 0 ){
						packData.deck.stampids = new int[stampids.Count];

						for( int ii=0; ii < stampids.Count; ii++ ){
							packData.deck.stampids[ ii ] = Convert.ToInt32( stampids[ 	ii ] );
						}
					}
		return onStampShow( packData );
	}
	// recv call
	protected virtual int onStampShow( StampShowReceiveData receiveData )
	{
		return 0;
	}
	
	// send call
	public int StampShowSend( StampShowSendData sendData ){
		Dictionary<string, object> json = new Dictionary<string, object>();
		string sendStr = null;

		if(sendData == null)
		{
			sendStr = MiniJSON.Json.Serialize( json );
			return SendCall(sendStr, PROTO_METHOD_DEF.STAMPSHOW, StampShowReceive);
		}

		// With send data supplied, the body is an empty string rather than "{}", and no field of
		// sendData is read.
		sendStr = string.Empty;
		return SendCall(sendStr, PROTO_METHOD_DEF.STAMPSHOW, StampShowReceive);
	}
	// 553:STAMPDECKSET 編成スタンプ情報更新	

	// recv response format
	public int StampDeckSetReceive( string recv )
	{
		string[] split = recv.Split( '\n' );
		string header = split[ 0 ];
		string payload = split.Length > 1 ? split[ 1 ] : string.Empty;
		string popup = split.Length > 2 ? split[ 2 ] : string.Empty;

		// As with the game-option reply, null reaches the hook on both the failure and success
		// paths.
		StampDeckSetReceiveData packData = null;

		if( CommonReceive( header ) < 0 || PopupReceive( popup ) < 0 || payload.Length == 0 ){
			return onStampDeckSet( packData );
		}


		return onStampDeckSet( packData );
	}
	// recv call
	protected virtual int onStampDeckSet( StampDeckSetReceiveData receiveData )
	{
		return 0;
	}
	
	// send call
	public int StampDeckSetSend(StampDeckSetSendData sendData)
	{
		Dictionary<string, object> json = new Dictionary<string, object>();
		string sendStr = null;

		if(sendData == null)
		{
			sendStr = MiniJSON.Json.Serialize( json );
			return SendCall(sendStr, PROTO_METHOD_DEF.STAMPDECKSET, StampDeckSetReceive);
		}

			// deck is always sent, but stampids only when non-empty: [3, 5] serializes to
			// {"deck":{"stampids":[3,5]}}, while an empty or null array gives {"deck":{}}.
			Dictionary<string, object> _deck = new Dictionary<string, object>();
			json.Add("deck", _deck);
			if(sendData.deck.stampids != null && sendData.deck.stampids.Length > 0)
			{
				// The list is sized to the array and filled in order after being added to _deck,
				// so the serialized array keeps the same order as sendData.deck.stampids.
				List<int> _stampids = new List<int>(sendData.deck.stampids.Length);
				_deck.Add("stampids", _stampids);
				for(int ii=0; ii < sendData.deck.stampids.Length; ii++)
				{
					_stampids.Add(sendData.deck.stampids[ii]);
				}
			}
		sendStr = MiniJSON.Json.Serialize( json );

		return SendCall(sendStr, PROTO_METHOD_DEF.STAMPDECKSET, StampDeckSetReceive);
	}
}
}
