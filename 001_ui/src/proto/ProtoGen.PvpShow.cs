/*
 * Turns client requests into JSON payloads for SendCall, and turns raw server replies into typed
 * data objects for overridable handler hooks. Each request has a trio of members: a Send method
 * builds a Dictionary tree, serializes it with MiniJSON and passes it to SendCall with a
 * PROTO_METHOD_DEF id and the matching Receive method. A Receive method splits the raw reply into
 * a result code, a JSON body and a popup message. It runs CommonReceive and PopupReceive on the
 * code and message, fills a receive-data object from the JSON, and returns whatever the virtual
 * on-hook returns. The base hooks do nothing and return 0, so behaviour comes from subclasses that
 * override them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto
{
	/// <summary>
	/// Proto gen.
	/// </summary>
	public partial class ProtoGen
	{
		/// <summary>
		/// Default handler for this reply; it ignores the data and returns 0, and a subclass
		/// overrides it to act on the result.
		/// </summary>
		protected virtual int onPresentBoxMultiRecv2( PresentBoxMultiRecv2ReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// Builds the request body from param and sends it; its return value is SendCall's. A null
		/// param still sends a request, with an empty dictionary that MiniJSON writes as "{}".
		/// </summary>
		public int PresentBoxMultiRecv2Send( PresentBoxMultiRecv2SendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.PRESENTBOXMULTIRECV2, PresentBoxMultiRecv2Receive );
			}
			
			// is_coin_recv is always written once param is non-null; receive_types is written only
			// when it has elements. So with receive_types = [1, 3] the body holds both keys, while
			// with an empty or null array it holds only is_coin_recv.
			data.Add( "is_coin_recv", param.is_coin_recv );
			if( param.receive_types != null && param.receive_types.Length > 0 )
			{
				// The list is added to data before it is filled. That is harmless because
				// Serialize runs only after the loop, and it reads the finished list through the
				// shared reference.
				List<int> l0 = new List<int>( param.receive_types.Length );
				data.Add( "receive_types", l0 );
				for( int idx = 0; idx < param.receive_types.Length; idx ++ )
				{
					l0.Add( param.receive_types[idx] );
				}
				
			}
			
			jsonStr = MiniJSON.Json.Serialize( data );
			return SendCall( jsonStr, PROTO_METHOD_DEF.PRESENTBOXMULTIRECV2, PresentBoxMultiRecv2Receive );
		}
		
		/// <summary>
		/// Handles the raw reply text for the push-option update. No field is read from the JSON,
		/// so the hook receives null on every path.
		/// </summary>
		public int UpdPushOptionReceive( string _data_ )
		{
			// The reply is newline-separated: part 0 is the result code, part 1 is the JSON body
			// and part 2 is the popup message. For "0\n{}\nDone" that gives code "0", JSON "{}"
			// and message "Done".
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			// Missing trailing parts fall back to empty strings, so a one-part reply such as "0"
			// gives an empty JSON body and takes the early return below.
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			UpdPushOptionReceiveData param	= null;
	
			// The || short-circuits: if CommonReceive returns a negative value, PopupReceive is
			// not called for this reply, and an empty body is only checked once both calls are
			// non-negative.
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onUpdPushOption( param );
			}
			
			// Both branches end in the same call with param still null. The check above matters
			// only for the calls it makes to CommonReceive and PopupReceive.
			return onUpdPushOption( param );
		}
		
		protected virtual int onUpdPushOption( UpdPushOptionReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// Sends {"option":{"enable_flag":...}}. When param is not null, param.option must be set,
		/// since enable_flag is read from it with no null check.
		/// </summary>
		public int UpdPushOptionSend( UpdPushOptionSendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.UPDPUSHOPTION, UpdPushOptionReceive );
			}
			
			Dictionary<string, object> o1 = new Dictionary<string, object>();
			data.Add( "option", o1 );
			o1.Add( "enable_flag", param.option.enable_flag );
			
			jsonStr = MiniJSON.Json.Serialize( data );
			return SendCall( jsonStr, PROTO_METHOD_DEF.UPDPUSHOPTION, UpdPushOptionReceive );
		}
		
		/// <summary>
		/// Same split-and-check flow as the other Receive methods, but nothing is parsed, so
		/// onInviteCodeEnter is always given null.
		/// </summary>
		public int InviteCodeEnterReceive( string _data_ )
		{
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			InviteCodeEnterReceiveData param	= null;
	
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onInviteCodeEnter( param );
			}
			
			return onInviteCodeEnter( param );
		}
		
		protected virtual int onInviteCodeEnter( InviteCodeEnterReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// A non-null param sends {"inviteid": value}; a null one sends "{}".
		/// </summary>
		public int InviteCodeEnterSend( InviteCodeEnterSendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.INVITECODEENTER, InviteCodeEnterReceive );
			}
			
			data.Add( "inviteid", param.inviteid );
			
			jsonStr = MiniJSON.Json.Serialize( data );
			return SendCall( jsonStr, PROTO_METHOD_DEF.INVITECODEENTER, InviteCodeEnterReceive );
		}
		
		/// <summary>
		/// The data object is created before the result check. The hook then always gets a non-null
		/// object, with fields left at their defaults when the code, the message check or the empty
		/// body ends parsing early.
		/// </summary>
		public int SerialCodeEnterReceive( string _data_ )
		{
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			SerialCodeEnterReceiveData param	= new SerialCodeEnterReceiveData();
	
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onSerialCodeEnter( param );
			}
			
			// MiniJSON yields integers as long and fractions as double, which is why every field
			// goes through System.Convert. On the returned dictionary, a missing key reads as
			// null; Convert.ToInt32(null) gives 0 and the string cast gives null. A gift_received
			// outside -128..127 makes ToSByte throw OverflowException.
			IDictionary item = (IDictionary)MiniJSON.Json.Deserialize( jsonStr );
			param.gift_received = System.Convert.ToSByte( item["gift_received"] );
			param.next_gift_count = System.Convert.ToInt32( item["next_gift_count"] );
			param.lineup_name = (string)item["lineup_name"];
			
			return onSerialCodeEnter( param );
		}
		
		protected virtual int onSerialCodeEnter( SerialCodeEnterReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// Sends {"lineupid":..., "serialcode":...}; a null param sends "{}" instead.
		/// </summary>
		public int SerialCodeEnterSend( SerialCodeEnterSendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.SERIALCODEENTER, SerialCodeEnterReceive );
			}
			
			data.Add( "lineupid", param.lineupid );
			data.Add( "serialcode", param.serialcode );
			
			jsonStr = MiniJSON.Json.Serialize( data );
			return SendCall( jsonStr, PROTO_METHOD_DEF.SERIALCODEENTER, SerialCodeEnterReceive );
		}
		
		/// <summary>
		/// Parses the PvP status reply into a PvpShowReceiveData that is always non-null when the
		/// hook receives it.
		/// </summary>
		public int PvpShowReceive( string _data_ )
		{
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			PvpShowReceiveData param	= new PvpShowReceiveData();
	
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onPvpShow( param );
			}
			
			IDictionary item = (IDictionary)MiniJSON.Json.Deserialize( jsonStr );
			param.result = System.Convert.ToInt32( item["result"] );
			param.pvp_point = System.Convert.ToInt32( item["pvp_point"] );
			param.challenge = System.Convert.ToInt32( item["challenge"] );
			// The pvp_reset object must be present in the JSON, or indexing a null data1 throws
			// NullReferenceException. Its two times are written into the existing param.pvp_reset,
			// which this method does not create.
			IDictionary data1 = (IDictionary)item["pvp_reset"];
			param.pvp_reset.start_time = System.Convert.ToInt32( data1["start_time"] );
			param.pvp_reset.end_time = System.Convert.ToInt32( data1["end_time"] );
			
			return onPvpShow( param );
		}
		
		protected virtual int onPvpShow( PvpShowReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// This request carries no fields. A null param sends the serialized empty dictionary "{}",
		/// while a non-null param sends an empty string, so the payload differs by which one is
		/// passed.
		/// </summary>
		public int PvpShowSend( PvpShowSendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.PVPSHOW, PvpShowReceive );
			}
			
			jsonStr = string.Empty;
			return SendCall( jsonStr, PROTO_METHOD_DEF.PVPSHOW, PvpShowReceive );
		}
		
		/// <summary>
		/// Parses the reply that opens a PvP battle: battle settings, the enemy's profile, the
		/// enemy decks with their nested card, support, sphr, avatar and buddy data, and the
		/// player's costume ids.
		/// </summary>
		public int PvpStartReceive( string _data_ )
		{
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			PvpStartReceiveData param	= new PvpStartReceiveData();
	
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onPvpStart( param );
			}
			
			IDictionary item = (IDictionary)MiniJSON.Json.Deserialize( jsonStr );
			param.result = System.Convert.ToInt32( item["result"] );
			param.btluid = System.Convert.ToInt32( item["btluid"] );
			param.fieldid = System.Convert.ToInt32( item["fieldid"] );
			param.gimmickid = System.Convert.ToInt32( item["gimmickid"] );
			param.cost_initial = System.Convert.ToInt32( item["cost_initial"] );
			param.turn_max = System.Convert.ToInt32( item["turn_max"] );
			param.seed = System.Convert.ToInt32( item["seed"] );
			// enemy_info must be a JSON object, and its fields are written into the existing
			// param.enemy_info. last_login_time is read as Int32 and state as SByte, so
			// out-of-range values throw OverflowException.
			IDictionary data1 = (IDictionary)item["enemy_info"];
			param.enemy_info.userid = System.Convert.ToInt32( data1["userid"] );
			param.enemy_info.name = (string)data1["name"];
			param.enemy_info.pvp_point = System.Convert.ToInt32( data1["pvp_point"] );
			param.enemy_info.state = System.Convert.ToSByte( data1["state"] );
			param.enemy_info.last_login_time = System.Convert.ToInt32( data1["last_login_time"] );
			param.enemy_info.comment = (string)data1["comment"];
			// Each array below is allocated only when the JSON list has elements. Otherwise the
			// field is left as the data object had it, so an empty list and an absent key reach
			// the hook the same way.
			IList l1 = (IList)item["pvp_enemy_deck"];
			if( l1 != null && l1.Count > 0 )
			{
				param.pvp_enemy_deck = new PvpEnemyDeckInfo[l1.Count];
				for( int idx = 0; idx < l1.Count; idx ++ )
				{
					// Each slot gets a fresh PvpEnemyDeckInfo before filling, because a new
					// reference-type array starts with null elements.
					param.pvp_enemy_deck[idx] = new PvpEnemyDeckInfo();
					IDictionary data2 = (IDictionary)l1[idx];
					param.pvp_enemy_deck[idx].arthur_type = System.Convert.ToSByte( data2["arthur_type"] );
					param.pvp_enemy_deck[idx].job_type = System.Convert.ToSByte( data2["job_type"] );
					param.pvp_enemy_deck[idx].is_burst = System.Convert.ToSByte( data2["is_burst"] );
					param.pvp_enemy_deck[idx].lv = System.Convert.ToInt32( data2["lv"] );
					param.pvp_enemy_deck[idx].hp = System.Convert.ToInt32( data2["hp"] );
					param.pvp_enemy_deck[idx].atkp = System.Convert.ToInt32( data2["atkp"] );
					param.pvp_enemy_deck[idx].intp = System.Convert.ToInt32( data2["intp"] );
					param.pvp_enemy_deck[idx].mndp = System.Convert.ToInt32( data2["mndp"] );
					param.pvp_enemy_deck[idx].leader_card_idx = System.Convert.ToInt32( data2["leader_card_idx"] );
					// cards and support_cards share the PvpEnemyCardInfo shape, but each goes into
					// its own array. With 3 cards and 2 support cards, that is cards[0..2] and
					// support_cards[0..1].
					IList l3 = (IList)data2["cards"];
					if( l3 != null && l3.Count > 0 )
					{
						param.pvp_enemy_deck[idx].cards = new PvpEnemyCardInfo[l3.Count];
						for( int idx1 = 0; idx1 < l3.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].cards[idx1] = new PvpEnemyCardInfo();
							IDictionary data3 = (IDictionary)l3[idx1];
							param.pvp_enemy_deck[idx].cards[idx1].cardid = System.Convert.ToInt32( data3["cardid"] );
							param.pvp_enemy_deck[idx].cards[idx1].lv = System.Convert.ToInt32( data3["lv"] );
							param.pvp_enemy_deck[idx].cards[idx1].fame = System.Convert.ToInt32( data3["fame"] );
							param.pvp_enemy_deck[idx].cards[idx1].love = System.Convert.ToInt32( data3["love"] );
						}
					}
					IList l2 = (IList)data2["support_cards"];
					if( l2 != null && l2.Count > 0 )
					{
						param.pvp_enemy_deck[idx].support_cards = new PvpEnemyCardInfo[l2.Count];
						for( int idx1 = 0; idx1 < l2.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].support_cards[idx1] = new PvpEnemyCardInfo();
							IDictionary data3 = (IDictionary)l2[idx1];
							param.pvp_enemy_deck[idx].support_cards[idx1].cardid = System.Convert.ToInt32( data3["cardid"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].lv = System.Convert.ToInt32( data3["lv"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].fame = System.Convert.ToInt32( data3["fame"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].love = System.Convert.ToInt32( data3["love"] );
						}
					}
					IList l4 = (IList)data2["sphrs"];
					if( l4 != null && l4.Count > 0 )
					{
						param.pvp_enemy_deck[idx].sphrs = new PvpDeckSphrInfo[l4.Count];
						for( int idx1 = 0; idx1 < l4.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].sphrs[idx1] = new PvpDeckSphrInfo();
							IDictionary data3 = (IDictionary)l4[idx1];
							param.pvp_enemy_deck[idx].sphrs[idx1].sphrid = System.Convert.ToInt32( data3["sphrid"] );
							param.pvp_enemy_deck[idx].sphrs[idx1].lv = System.Convert.ToInt32( data3["lv"] );
						}
					}
					// Every deck entry must have an avatars object, and its costumeid and parts
					// list are written into the deck's existing avatars member. A missing avatars
					// key throws NullReferenceException.
					IDictionary data4 = (IDictionary)data2["avatars"];
					param.pvp_enemy_deck[idx].avatars.costumeid = System.Convert.ToInt32( data4["costumeid"] );
					IList l6 = (IList)data4["avatar_partsids"];
					if( l6 != null && l6.Count > 0 )
					{
						param.pvp_enemy_deck[idx].avatars.avatar_partsids = new int[l6.Count];
						for( int idx1 = 0; idx1 < l6.Count; idx1 ++ )
						{
							// avatar_partsids is a list of bare numbers, so each element is
							// converted directly rather than read as a dictionary.
							param.pvp_enemy_deck[idx].avatars.avatar_partsids[idx1] = System.Convert.ToInt32( l6[idx1] );
						}
					}
					IList l5 = (IList)data2["buddys"];
					if( l5 != null && l5.Count > 0 )
					{
						param.pvp_enemy_deck[idx].buddys = new PvpDeckBuddyInfo[l5.Count];
						for( int idx1 = 0; idx1 < l5.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].buddys[idx1] = new PvpDeckBuddyInfo();
							IDictionary data3 = (IDictionary)l5[idx1];
							param.pvp_enemy_deck[idx].buddys[idx1].buddyid = System.Convert.ToInt32( data3["buddyid"] );
							param.pvp_enemy_deck[idx].buddys[idx1].lv = System.Convert.ToInt32( data3["lv"] );
						}
					}
				}
			}
			// The player's own costume ids come from the top level of the reply and do not depend
			// on the enemy decks parsed above.
			IList l7 = (IList)item["pvp_my_costumeid"];
			if( l7 != null && l7.Count > 0 )
			{
				param.pvp_my_costumeid = new int[l7.Count];
				for( int idx = 0; idx < l7.Count; idx ++ )
				{
					param.pvp_my_costumeid[idx] = System.Convert.ToInt32( l7[idx] );
				}
			}
			// hold_max is read last. An absent key gives 0 through Convert.ToInt32(null).
			param.hold_max = System.Convert.ToInt32( item["hold_max"] );
			return onPvpStart( param );
		}
		
		protected virtual int onPvpStart( PvpStartReceiveData param )
		{
			return 0;
		}
		
		/// <summary>
		/// Builds the battle-start request: a type plus a list of the player's decks, each with
		/// index fields and lists of unique ids for cards, support cards, sphrs and buddies.
		/// </summary>
		public int PvpStartSend( PvpStartSendData param )
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			string jsonStr = null;
			if( param == null )
			{
				jsonStr = MiniJSON.Json.Serialize( data );
				return SendCall( jsonStr, PROTO_METHOD_DEF.PVPSTART, PvpStartReceive );
			}
			
			data.Add( "type", param.type );
			// The whole pvp_my_deck key is left out when the array is null or empty, so the server
			// then sees only "type".
			if( param.pvp_my_deck != null && param.pvp_my_deck.Length > 0 )
			{
				List<object> l0 = new List<object>( param.pvp_my_deck.Length );
				data.Add( "pvp_my_deck", l0 );
				for( int idx = 0; idx < param.pvp_my_deck.Length; idx ++ )
				{
					// Each deck entry becomes its own dictionary. Every element of pvp_my_deck
					// must be non-null, because its fields are read without a check.
					Dictionary<string, object> o1 = new Dictionary<string, object>();
					l0.Add( o1 );
					o1.Add( "arthur_type", param.pvp_my_deck[idx].arthur_type );
					o1.Add( "job_type", param.pvp_my_deck[idx].job_type );
					o1.Add( "deck_idx", param.pvp_my_deck[idx].deck_idx );
					o1.Add( "leader_card_idx", param.pvp_my_deck[idx].leader_card_idx );
					if( param.pvp_my_deck[idx].card_uniqid != null && param.pvp_my_deck[idx].card_uniqid.Length > 0 )
					{
						// Unique ids are sent as Int64 values. An empty id array drops its key
						// from that deck's object instead of sending [], so one deck with two card
						// ids and no buddies yields "card_uniqid":[a,b] and no "buddy_uniqid" key.
						List<System.Int64> l2 = new List<System.Int64>( param.pvp_my_deck[idx].card_uniqid.Length );
						o1.Add( "card_uniqid", l2 );
						for( int idx2 = 0; idx2 < param.pvp_my_deck[idx].card_uniqid.Length; idx2 ++ )
						{
							l2.Add( param.pvp_my_deck[idx].card_uniqid[idx2] );
						}
						
					}
					if( param.pvp_my_deck[idx].support_card_uniqid != null && param.pvp_my_deck[idx].support_card_uniqid.Length > 0 )
					{
						List<System.Int64> l3 = new List<System.Int64>( param.pvp_my_deck[idx].support_card_uniqid.Length );
						o1.Add( "support_card_uniqid", l3 );
						for( int idx2 = 0; idx2 < param.pvp_my_deck[idx].support_card_uniqid.Length; idx2 ++ )
						{
							l3.Add( param.pvp_my_deck[idx].support_card_uniqid[idx2] );
						}
						
					}
					if( param.pvp_my_deck[idx].sphr_uniqid != null && param.pvp_my_deck[idx].sphr_uniqid.Length > 0 )
					{
						List<System.Int64> l4 = new List<System.Int64>( param.pvp_my_deck[idx].sphr_uniqid.Length );
						o1.Add( "sphr_uniqid", l4 );
						for( int idx2 = 0; idx2 < param.pvp_my_deck[idx].sphr_uniqid.Length; idx2 ++ )
						{
							l4.Add( param.pvp_my_deck[idx].sphr_uniqid[idx2] );
						}
						
					}
					if( param.pvp_my_deck[idx].buddy_uniqid != null && param.pvp_my_deck[idx].buddy_uniqid.Length > 0 )
					{
						List<System.Int64> l5 = new List<System.Int64>( param.pvp_my_deck[idx].buddy_uniqid.Length );
						o1.Add( "buddy_uniqid", l5 );
						for( int idx2 = 0; idx2 < param.pvp_my_deck[idx].buddy_uniqid.Length; idx2 ++ )
						{
							l5.Add( param.pvp_my_deck[idx].buddy_uniqid[idx2] );
						}
						
					}
				}
				
			}
			
			jsonStr = MiniJSON.Json.Serialize( data );
			return SendCall( jsonStr, PROTO_METHOD_DEF.PVPSTART, PvpStartReceive );
		}
		
		/// <summary>
		/// Parses the same battle data as PvpStartReceive, then also the result commands, both
		/// sides' honor id lists, and the point totals before and after the match.
		/// </summary>
		public int PvpStart2Receive( string _data_ )
		{
			string[] resultArray = _data_.Split( new char[]{ '\n' } );
			string resultCode = resultArray[0];
			
			string resultMessage = resultArray.Length > 2 ? resultArray[2] : string.Empty;
			string jsonStr = resultArray.Length > 1 ? resultArray[1] : string.Empty;
	
			PvpStart2ReceiveData param	= new PvpStart2ReceiveData();
	
			if( CommonReceive( resultCode ) < 0 || PopupReceive( resultMessage ) < 0 || jsonStr.Length == 0 )
			{
				return onPvpStart2( param );
			}
			
			IDictionary item = (IDictionary)MiniJSON.Json.Deserialize( jsonStr );
			param.btluid = System.Convert.ToInt32( item["btluid"] );
			param.fieldid = System.Convert.ToInt32( item["fieldid"] );
			param.gimmickid = System.Convert.ToInt32( item["gimmickid"] );
			param.cost_initial = System.Convert.ToInt32( item["cost_initial"] );
			param.turn_max = System.Convert.ToInt32( item["turn_max"] );
			param.seed = System.Convert.ToInt32( item["seed"] );
			IDictionary data1 = (IDictionary)item["enemy_info"];
			param.enemy_info.userid = System.Convert.ToInt32( data1["userid"] );
			param.enemy_info.name = (string)data1["name"];
			param.enemy_info.pvp_point = System.Convert.ToInt32( data1["pvp_point"] );
			param.enemy_info.state = System.Convert.ToSByte( data1["state"] );
			param.enemy_info.last_login_time = System.Convert.ToInt32( data1["last_login_time"] );
			param.enemy_info.comment = (string)data1["comment"];
			IList l1 = (IList)item["pvp_enemy_deck"];
			if( l1 != null && l1.Count > 0 )
			{
				param.pvp_enemy_deck = new PvpEnemyDeckInfo[l1.Count];
				for( int idx = 0; idx < l1.Count; idx ++ )
				{
					param.pvp_enemy_deck[idx] = new PvpEnemyDeckInfo();
					IDictionary data2 = (IDictionary)l1[idx];
					param.pvp_enemy_deck[idx].arthur_type = System.Convert.ToSByte( data2["arthur_type"] );
					param.pvp_enemy_deck[idx].job_type = System.Convert.ToSByte( data2["job_type"] );
					param.pvp_enemy_deck[idx].is_burst = System.Convert.ToSByte( data2["is_burst"] );
					param.pvp_enemy_deck[idx].lv = System.Convert.ToInt32( data2["lv"] );
					param.pvp_enemy_deck[idx].hp = System.Convert.ToInt32( data2["hp"] );
					param.pvp_enemy_deck[idx].atkp = System.Convert.ToInt32( data2["atkp"] );
					param.pvp_enemy_deck[idx].intp = System.Convert.ToInt32( data2["intp"] );
					param.pvp_enemy_deck[idx].mndp = System.Convert.ToInt32( data2["mndp"] );
					param.pvp_enemy_deck[idx].leader_card_idx = System.Convert.ToInt32( data2["leader_card_idx"] );
					IList l3 = (IList)data2["cards"];
					if( l3 != null && l3.Count > 0 )
					{
						param.pvp_enemy_deck[idx].cards = new PvpEnemyCardInfo[l3.Count];
						for( int idx1 = 0; idx1 < l3.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].cards[idx1] = new PvpEnemyCardInfo();
							IDictionary data3 = (IDictionary)l3[idx1];
							param.pvp_enemy_deck[idx].cards[idx1].cardid = System.Convert.ToInt32( data3["cardid"] );
							param.pvp_enemy_deck[idx].cards[idx1].lv = System.Convert.ToInt32( data3["lv"] );
							param.pvp_enemy_deck[idx].cards[idx1].fame = System.Convert.ToInt32( data3["fame"] );
							param.pvp_enemy_deck[idx].cards[idx1].love = System.Convert.ToInt32( data3["love"] );
						}
					}
					IList l2 = (IList)data2["support_cards"];
					if( l2 != null && l2.Count > 0 )
					{
						param.pvp_enemy_deck[idx].support_cards = new PvpEnemyCardInfo[l2.Count];
						for( int idx1 = 0; idx1 < l2.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].support_cards[idx1] = new PvpEnemyCardInfo();
							IDictionary data3 = (IDictionary)l2[idx1];
							param.pvp_enemy_deck[idx].support_cards[idx1].cardid = System.Convert.ToInt32( data3["cardid"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].lv = System.Convert.ToInt32( data3["lv"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].fame = System.Convert.ToInt32( data3["fame"] );
							param.pvp_enemy_deck[idx].support_cards[idx1].love = System.Convert.ToInt32( data3["love"] );
						}
					}
					IList l4 = (IList)data2["sphrs"];
					if( l4 != null && l4.Count > 0 )
					{
						param.pvp_enemy_deck[idx].sphrs = new PvpDeckSphrInfo[l4.Count];
						for( int idx1 = 0; idx1 < l4.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].sphrs[idx1] = new PvpDeckSphrInfo();
							IDictionary data3 = (IDictionary)l4[idx1];
							param.pvp_enemy_deck[idx].sphrs[idx1].sphrid = System.Convert.ToInt32( data3["sphrid"] );
							param.pvp_enemy_deck[idx].sphrs[idx1].lv = System.Convert.ToInt32( data3["lv"] );
						}
					}
					IDictionary data4 = (IDictionary)data2["avatars"];
					param.pvp_enemy_deck[idx].avatars.costumeid = System.Convert.ToInt32( data4["costumeid"] );
					IList l6 = (IList)data4["avatar_partsids"];
					if( l6 != null && l6.Count > 0 )
					{
						param.pvp_enemy_deck[idx].avatars.avatar_partsids = new int[l6.Count];
						for( int idx1 = 0; idx1 < l6.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].avatars.avatar_partsids[idx1] = System.Convert.ToInt32( l6[idx1] );
						}
					}
					IList l5 = (IList)data2["buddys"];
					if( l5 != null && l5.Count > 0 )
					{
						param.pvp_enemy_deck[idx].buddys = new PvpDeckBuddyInfo[l5.Count];
						for( int idx1 = 0; idx1 < l5.Count; idx1 ++ )
						{
							param.pvp_enemy_deck[idx].buddys[idx1] = new PvpDeckBuddyInfo();
							IDictionary data3 = (IDictionary)l5[idx1];
							param.pvp_enemy_deck[idx].buddys[idx1].buddyid = System.Convert.ToInt32( data3["buddyid"] );
							param.pvp_enemy_deck[idx].buddys[idx1].lv = System.Convert.ToInt32( data3["lv"] );
						}
					}
				}
			}
			IList l7 = (IList)item["pvp_my_costumeid"];
			if( l7 != null && l7.Count > 0 )
			{
				param.pvp_my_costumeid = new int[l7.Count];
				for( int idx = 0; idx < l7.Count; idx ++ )
				{
					param.pvp_my_costumeid[idx] = System.Convert.ToInt32( l7[idx] );
				}
			}
			param.hold_max = System.Convert.ToInt32( item["hold_max"] );
			// Each result command pairs an input_api number with a result_cmd string. A missing
			// result_cmd key leaves that string null.
			IList l8 = (IList)item["result_cmds"];
			if( l8 != null && l8.Count > 0 )
			{
				param.result_cmds = new PvpResultCmdInfo[l8.Count];
				for( int idx = 0; idx < l8.Count; idx ++ )
				{
					param.result_cmds[idx] = new PvpResultCmdInfo();
					IDictionary data5 = (IDictionary)l8[idx];
					param.result_cmds[idx].input_api = System.Convert.ToInt32( data5["input_api"] );
					param.result_cmds[idx].result_cmd = (string)data5["result_cmd"];
				}
			}
			// deck_honorids and enemy_deck_honorids are plain number lists, parsed in the same way
			// as pvp_my_costumeid.
			IList l9 = (IList)item["deck_honorids"];
			if( l9 != null && l9.Count > 0 )
			{
				param.deck_honorids = new int[l9.Count];
				for( int idx = 0; idx < l9.Count; idx ++ )
				{
					param.deck_honorids[idx] = System.Convert.ToInt32( l9[idx] );
				}
			}
			IList l10 = (IList)item["enemy_deck_honorids"];
			if( l10 != null && l10.Count > 0 )
			{
				param.enemy_deck_honorids = new int[l10.Count];
				for( int idx = 0; idx < l10.Count; idx ++ )
				{
					param.enemy_deck_honorids[idx] = System.Convert.ToInt32( l10[idx] );
				}
			}
			// Unlike PvpStartReceive, result and challenge are read after the lists. If an earlier
			// step throws, these fields stay at their defaults and the hook is not reached.
			param.result = System.Convert.ToInt32( item["result"] );
			// bf_pvp_point and af_pvp_point are read as two separate values; no difference between
			// them is computed here.
			param.bf_pvp_point = System.Convert.ToInt32( item["bf_pvp_point"] );
			param.af_pvp_point = System.Convert.ToInt32( item["af_pvp_point"] );
			param.challenge = System.Convert.ToInt32( item["challenge"] );
			return onPvpStart2( param );
		}
		
		/// <summary>
		/// Default hook for the battle result reply; it returns 0 until a subclass overrides it.
		/// </summary>
		protected virtual int onPvpStart2( PvpStart2ReceiveData param )
		{
			return 0;
		}
	}
}
