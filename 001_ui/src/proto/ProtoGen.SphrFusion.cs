/*
 * Builds JSON requests for five operations (SphrFusion, SphrFusion2, SphrEvolution, SphrSell and
 * SphrLock) and turns their replies into typed result objects. Each Send method copies its
 * send-data object into a Dictionary, serializes it with MiniJSON, and passes it to SendCall along
 * with a PROTO_METHOD_DEF constant and a ProtoRecvFunc that points at the matching Receive method.
 * Each Receive method splits the reply text into a status part, a JSON data part and a popup part.
 * It runs CommonReceive and PopupReceive, parses the data into a new result object, and passes
 * that object to a protected virtual on... hook. The hook's return value becomes the Receive
 * method's return value, and the default hooks here all return 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace proto {
// ------------------------------------------------------------------------------------------------------
	public partial class ProtoGen {

#region SphrFusion
		/// <summary>
		/// Called with the reply text for a SphrFusion request, because SphrFusionSend registers it
		/// as the callback. It returns whatever onSphrFusion returns, both on the early-out path
		/// and after a full parse.
		/// </summary>
		public int SphrFusionReceive( string paramStr )
		{
			// The reply is split on newlines: part 0 goes to CommonReceive, part 1 is the JSON
			// body, and part 2 goes to PopupReceive. For the text A, newline, {...}, newline, B,
			// all three parts are set; for A alone, the data and popup parts become empty. Text
			// after a third newline is ignored, so the JSON body has to fit on one line.
			string[] _splitParams = paramStr.Split( '\n');
			string _params = _splitParams[0];
			string _dataParams = _splitParams.Length > 1 ? _splitParams[1] : string.Empty;
			string _popupParams = _splitParams.Length > 2 ? _splitParams[2] : string.Empty;

			// Created before the checks so the hook never receives null here. On the early-out
			// path it carries only what its constructor sets.
			SphrFusionReceiveData _ret = new SphrFusionReceiveData();

			// The || chain runs CommonReceive first and stops at the first failure, so
			// PopupReceive is not called when CommonReceive returns a negative value. An empty
			// data part also skips parsing, even when both checks pass.
			if( CommonReceive( _params ) < 0 || PopupReceive( _popupParams ) < 0 || _dataParams.Length == 0 ) {
				return onSphrFusion( _ret );
			}

			// MiniJSON yields nested dictionaries and lists, with whole numbers as long and
			// decimal numbers as double, which is why every field goes through System.Convert. A
			// missing key reads as null through the IDictionary indexer, and Convert.ToInt32(null)
			// gives 0.
			IDictionary _rootDict = (IDictionary)MiniJSON.Json.Deserialize( _dataParams );

			// A decimal value such as 2.5 would be rounded by Convert.ToInt32 to the nearest even
			// integer, giving 2; a missing success_type yields 0.
			_ret.success_type = System.Convert.ToInt32( _rootDict[ "success_type"] );
			// base_sphr must be present as an object, since it is indexed with no null check. Its
			// fields are written into the existing _ret.base_sphr member, which this method does
			// not allocate.
			IDictionary _base_sphr_valdict_t = (IDictionary)_rootDict[ "base_sphr"];
			_ret.base_sphr.uniqid = System.Convert.ToInt64( _base_sphr_valdict_t[ "uniqid"] );
			_ret.base_sphr.sphrid = System.Convert.ToInt32( _base_sphr_valdict_t[ "sphrid"] );
			_ret.base_sphr.lv = System.Convert.ToInt32( _base_sphr_valdict_t[ "lv"] );
			_ret.base_sphr.exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "exp"] );
			_ret.base_sphr.next_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "next_lv_exp"] );
			_ret.base_sphr.now_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "now_lv_exp"] );
			_ret.base_sphr.add_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "add_exp"] );
			_ret.base_sphr.base_add_price = System.Convert.ToInt32( _base_sphr_valdict_t[ "base_add_price"] );
			// ToSByte accepts only -128 to 127. A larger value raises OverflowException, which
			// ends the parse before onSphrFusion is called.
			_ret.base_sphr.is_lock = System.Convert.ToSByte( _base_sphr_valdict_t[ "is_lock"] );
			_ret.base_sphr.create_time = System.Convert.ToInt32( _base_sphr_valdict_t[ "create_time"] );
			// gold and sphr_num sit at the root of the reply, next to base_sphr rather than inside
			// it.
			_ret.gold = System.Convert.ToInt32( _rootDict[ "gold"] );
			_ret.sphr_num = System.Convert.ToInt32( _rootDict[ "sphr_num"] );
			// An array is allocated only for a non-null, non-empty list, so a missing or empty
			// decks list leaves _ret.decks as the constructor left it rather than making a
			// zero-length array. The same rule holds for every list read below.
			IList _decks_t = (IList)_rootDict[ "decks"];
			if( _decks_t != null && _decks_t.Count > 0 ){
				_ret.decks = new DeckInfo[_decks_t.Count];
				for( int i=0; i < _decks_t.Count; ++i )
				{
					// Each element is a new DeckInfo whose fields are copied from the JSON object
					// at the same position, so decks[i] matches entry i of the reply.
					_ret.decks[i] = new DeckInfo();
					IDictionary _decks_v_t = (IDictionary)_decks_t[i];
					_ret.decks[i].arthur_type = System.Convert.ToSByte( _decks_v_t[ "arthur_type"] );
					_ret.decks[i].idx = System.Convert.ToSByte( _decks_v_t[ "idx"] );
					_ret.decks[i].job_type = System.Convert.ToSByte( _decks_v_t[ "job_type"] );
					_ret.decks[i].leader_card_idx = System.Convert.ToSByte( _decks_v_t[ "leader_card_idx"] );
					// The four id lists of a deck (card_uniqid, support_card_uniqid, sphr_uniqid,
					// buddy_uniqid) are converted the same way. Each number becomes a long, and an
					// absent or empty list leaves that array unset on the deck.
					IList _decks_v_card_uniqid_t = (IList)_decks_v_t[ "card_uniqid"];
					if( _decks_v_card_uniqid_t != null && _decks_v_card_uniqid_t.Count > 0 ){
						_ret.decks[i].card_uniqid = new long[_decks_v_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].card_uniqid[j] = System.Convert.ToInt64( _decks_v_card_uniqid_t[j] );
						}
					}
					IList _decks_v_support_card_uniqid_t = (IList)_decks_v_t[ "support_card_uniqid"];
					if( _decks_v_support_card_uniqid_t != null && _decks_v_support_card_uniqid_t.Count > 0 ){
						_ret.decks[i].support_card_uniqid = new long[_decks_v_support_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_support_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].support_card_uniqid[j] = System.Convert.ToInt64( _decks_v_support_card_uniqid_t[j] );
						}
					}
					IList _decks_v_sphr_uniqid_t = (IList)_decks_v_t[ "sphr_uniqid"];
					if( _decks_v_sphr_uniqid_t != null && _decks_v_sphr_uniqid_t.Count > 0 ){
						_ret.decks[i].sphr_uniqid = new long[_decks_v_sphr_uniqid_t.Count];
						for( int j=0; j < _decks_v_sphr_uniqid_t.Count; ++j )
						{
							_ret.decks[i].sphr_uniqid[j] = System.Convert.ToInt64( _decks_v_sphr_uniqid_t[j] );
						}
					}
					IList _decks_v_buddy_uniqid_t = (IList)_decks_v_t[ "buddy_uniqid"];
					if( _decks_v_buddy_uniqid_t != null && _decks_v_buddy_uniqid_t.Count > 0 ){
						_ret.decks[i].buddy_uniqid = new long[_decks_v_buddy_uniqid_t.Count];
						for( int j=0; j < _decks_v_buddy_uniqid_t.Count; ++j )
						{
							_ret.decks[i].buddy_uniqid[j] = System.Convert.ToInt64( _decks_v_buddy_uniqid_t[j] );
						}
					}
					// This is a plain cast, not Convert: a missing name yields null, and a
					// non-string value throws InvalidCastException.
					_ret.decks[i].name = (string)_decks_v_t[ "name"];
					_ret.decks[i].is_active = System.Convert.ToSByte( _decks_v_t[ "is_active"] );
					_ret.decks[i].is_rental = System.Convert.ToSByte( _decks_v_t[ "is_rental"] );
					_ret.decks[i].deck_rank = System.Convert.ToSByte( _decks_v_t[ "deck_rank"] );
				}
			}
			// back_uniqids is read from the root object, outside the deck loop, and its elements
			// are converted to long in reply order.
			IList _back_uniqids_t = (IList)_rootDict[ "back_uniqids"];
			if( _back_uniqids_t != null && _back_uniqids_t.Count > 0 ){
				_ret.back_uniqids = new long[_back_uniqids_t.Count];
				for( int i=0; i < _back_uniqids_t.Count; ++i )
				{
					_ret.back_uniqids[i] = System.Convert.ToInt64( _back_uniqids_t[i] );
				}
			}

			// Reached only after every conversion above has succeeded. The filled object goes to
			// the same hook used on the early-out path.
			return onSphrFusion( _ret );
		}
		/// <summary>
		/// The default hook ignores the result and returns 0. An override receives either a filled
		/// object or one left unfilled by the early-out path, and its return value is what
		/// SphrFusionReceive returns.
		/// </summary>
		protected virtual int onSphrFusion( SphrFusionReceiveData _sendData ) { return 0; }

		/// <summary>
		/// Builds the SphrFusion request body and sends it, returning what SendCall returns. For
		/// example, base_uniqid 10 and add_uniqids {11, 12} give
		/// {"base_uniqid":10,"add_uniqids":[11,12]}.
		/// </summary>
		public int SphrFusionSend( SphrFusionSendData _sendData )
		{
			System.Collections.Generic.Dictionary<string,object> _rootDict = new System.Collections.Generic.Dictionary<string,object>(); // req root
			string _nowJsonStr = null;
			// A null argument still sends a request, with the empty object {} as its body, and
			// registers the same callback.
			if( _sendData == null ) {
				_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
				return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRFUSION, new ProtoRecvFunc( SphrFusionReceive ) );
			}
			// base_uniqid is always written for a non-null argument, even when it is 0.
			_rootDict.Add( "base_uniqid" ,
				 _sendData.base_uniqid );
			// A null or empty add_uniqids leaves the key out entirely instead of sending an empty
			// array. With base_uniqid 10 and no ids, the body is {"base_uniqid":10}.
			if( _sendData.add_uniqids != null && _sendData.add_uniqids.Length > 0 ) {
				// The list is added to the dictionary before it is filled. This works because the
				// dictionary holds a reference to the list and serialization happens only
				// afterwards.
				List<long> _add_uniqids_list = new List<long>( _sendData.add_uniqids.Length );
				_rootDict.Add( "add_uniqids" , _add_uniqids_list );
				for( int i=0; i < _sendData.add_uniqids.Length; ++i ) {
					_add_uniqids_list.Add( _sendData.add_uniqids[i] );
				}
			}
			_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
			// The ProtoRecvFunc ties the reply for PROTO_METHOD_DEF.SPHRFUSION to
			// SphrFusionReceive.
			return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRFUSION, new ProtoRecvFunc( SphrFusionReceive ) );
		}
#endregion


#region SphrFusion2
		/// <summary>
		/// Parses the SphrFusion2 reply. The split, the checks and every field up to back_uniqids
		/// follow the same rules as SphrFusionReceive, and back_stack_cards is read in addition.
		/// </summary>
		public int SphrFusion2Receive( string paramStr )
		{
			string[] _splitParams = paramStr.Split( '\n');
			string _params = _splitParams[0];
			string _dataParams = _splitParams.Length > 1 ? _splitParams[1] : string.Empty;
			string _popupParams = _splitParams.Length > 2 ? _splitParams[2] : string.Empty;

			SphrFusion2ReceiveData _ret = new SphrFusion2ReceiveData();

			// A failing check or an empty data part hands onSphrFusion2 the unfilled
			// SphrFusion2ReceiveData.
			if( CommonReceive( _params ) < 0 || PopupReceive( _popupParams ) < 0 || _dataParams.Length == 0 ) {
				return onSphrFusion2( _ret );
			}

			IDictionary _rootDict = (IDictionary)MiniJSON.Json.Deserialize( _dataParams );

			// success_type is read as in SphrFusionReceive, and a missing key yields 0.
			_ret.success_type = System.Convert.ToInt32( _rootDict[ "success_type"] );
			// As in SphrFusionReceive, base_sphr must be present and is filled in place.
			IDictionary _base_sphr_valdict_t = (IDictionary)_rootDict[ "base_sphr"];
			_ret.base_sphr.uniqid = System.Convert.ToInt64( _base_sphr_valdict_t[ "uniqid"] );
			_ret.base_sphr.sphrid = System.Convert.ToInt32( _base_sphr_valdict_t[ "sphrid"] );
			_ret.base_sphr.lv = System.Convert.ToInt32( _base_sphr_valdict_t[ "lv"] );
			_ret.base_sphr.exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "exp"] );
			_ret.base_sphr.next_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "next_lv_exp"] );
			_ret.base_sphr.now_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "now_lv_exp"] );
			_ret.base_sphr.add_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "add_exp"] );
			_ret.base_sphr.base_add_price = System.Convert.ToInt32( _base_sphr_valdict_t[ "base_add_price"] );
			_ret.base_sphr.is_lock = System.Convert.ToSByte( _base_sphr_valdict_t[ "is_lock"] );
			_ret.base_sphr.create_time = System.Convert.ToInt32( _base_sphr_valdict_t[ "create_time"] );
			_ret.gold = System.Convert.ToInt32( _rootDict[ "gold"] );
			_ret.sphr_num = System.Convert.ToInt32( _rootDict[ "sphr_num"] );
			IList _decks_t = (IList)_rootDict[ "decks"];
			if( _decks_t != null && _decks_t.Count > 0 ){
				_ret.decks = new DeckInfo[_decks_t.Count];
				for( int i=0; i < _decks_t.Count; ++i )
				{
					_ret.decks[i] = new DeckInfo();
					IDictionary _decks_v_t = (IDictionary)_decks_t[i];
					_ret.decks[i].arthur_type = System.Convert.ToSByte( _decks_v_t[ "arthur_type"] );
					_ret.decks[i].idx = System.Convert.ToSByte( _decks_v_t[ "idx"] );
					_ret.decks[i].job_type = System.Convert.ToSByte( _decks_v_t[ "job_type"] );
					_ret.decks[i].leader_card_idx = System.Convert.ToSByte( _decks_v_t[ "leader_card_idx"] );
					IList _decks_v_card_uniqid_t = (IList)_decks_v_t[ "card_uniqid"];
					if( _decks_v_card_uniqid_t != null && _decks_v_card_uniqid_t.Count > 0 ){
						_ret.decks[i].card_uniqid = new long[_decks_v_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].card_uniqid[j] = System.Convert.ToInt64( _decks_v_card_uniqid_t[j] );
						}
					}
					IList _decks_v_support_card_uniqid_t = (IList)_decks_v_t[ "support_card_uniqid"];
					if( _decks_v_support_card_uniqid_t != null && _decks_v_support_card_uniqid_t.Count > 0 ){
						_ret.decks[i].support_card_uniqid = new long[_decks_v_support_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_support_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].support_card_uniqid[j] = System.Convert.ToInt64( _decks_v_support_card_uniqid_t[j] );
						}
					}
					IList _decks_v_sphr_uniqid_t = (IList)_decks_v_t[ "sphr_uniqid"];
					if( _decks_v_sphr_uniqid_t != null && _decks_v_sphr_uniqid_t.Count > 0 ){
						_ret.decks[i].sphr_uniqid = new long[_decks_v_sphr_uniqid_t.Count];
						for( int j=0; j < _decks_v_sphr_uniqid_t.Count; ++j )
						{
							_ret.decks[i].sphr_uniqid[j] = System.Convert.ToInt64( _decks_v_sphr_uniqid_t[j] );
						}
					}
					IList _decks_v_buddy_uniqid_t = (IList)_decks_v_t[ "buddy_uniqid"];
					if( _decks_v_buddy_uniqid_t != null && _decks_v_buddy_uniqid_t.Count > 0 ){
						_ret.decks[i].buddy_uniqid = new long[_decks_v_buddy_uniqid_t.Count];
						for( int j=0; j < _decks_v_buddy_uniqid_t.Count; ++j )
						{
							_ret.decks[i].buddy_uniqid[j] = System.Convert.ToInt64( _decks_v_buddy_uniqid_t[j] );
						}
					}
					_ret.decks[i].name = (string)_decks_v_t[ "name"];
					_ret.decks[i].is_active = System.Convert.ToSByte( _decks_v_t[ "is_active"] );
					_ret.decks[i].is_rental = System.Convert.ToSByte( _decks_v_t[ "is_rental"] );
					_ret.decks[i].deck_rank = System.Convert.ToSByte( _decks_v_t[ "deck_rank"] );
				}
			}
			IList _back_uniqids_t = (IList)_rootDict[ "back_uniqids"];
			if( _back_uniqids_t != null && _back_uniqids_t.Count > 0 ){
				_ret.back_uniqids = new long[_back_uniqids_t.Count];
				for( int i=0; i < _back_uniqids_t.Count; ++i )
				{
					_ret.back_uniqids[i] = System.Convert.ToInt64( _back_uniqids_t[i] );
				}
			}
			// back_stack_cards is a list of objects, and each one becomes a new CardStackInfo with
			// eight integer fields. A missing or empty list leaves the array unset.
			IList _back_stack_cards_t = (IList)_rootDict[ "back_stack_cards"];
			if( _back_stack_cards_t != null && _back_stack_cards_t.Count > 0 ){
				_ret.back_stack_cards = new CardStackInfo[_back_stack_cards_t.Count];
				for( int i=0; i < _back_stack_cards_t.Count; ++i )
				{
					_ret.back_stack_cards[i] = new CardStackInfo();
					IDictionary _back_stack_cards_v_t = (IDictionary)_back_stack_cards_t[i];
					// Every field here uses ToInt32, so a value outside the int range throws
					// OverflowException, while a missing key gives 0.
					_ret.back_stack_cards[i].cardid = System.Convert.ToInt32( _back_stack_cards_v_t[ "cardid"] );
					_ret.back_stack_cards[i].num = System.Convert.ToInt32( _back_stack_cards_v_t[ "num"] );
					_ret.back_stack_cards[i].hp = System.Convert.ToInt32( _back_stack_cards_v_t[ "hp"] );
					_ret.back_stack_cards[i].atkp = System.Convert.ToInt32( _back_stack_cards_v_t[ "atkp"] );
					_ret.back_stack_cards[i].intp = System.Convert.ToInt32( _back_stack_cards_v_t[ "intp"] );
					_ret.back_stack_cards[i].mndp = System.Convert.ToInt32( _back_stack_cards_v_t[ "mndp"] );
					_ret.back_stack_cards[i].add_exp = System.Convert.ToInt32( _back_stack_cards_v_t[ "add_exp"] );
					_ret.back_stack_cards[i].base_add_price = System.Convert.ToInt32( _back_stack_cards_v_t[ "base_add_price"] );
				}
			}

			// This line runs only if no conversion above threw; an exception skips the hook
			// entirely.
			return onSphrFusion2( _ret );
		}
		/// <summary>
		/// The default hook returns 0, and an override's return value becomes SphrFusion2Receive's
		/// result.
		/// </summary>
		protected virtual int onSphrFusion2( SphrFusion2ReceiveData _sendData ) { return 0; }

		/// <summary>
		/// Builds the SphrFusion2 request: base_uniqid plus an optional add_inputs array of
		/// objects, in place of the plain id list that SphrFusionSend uses.
		/// </summary>
		public int SphrFusion2Send( SphrFusion2SendData _sendData )
		{
			System.Collections.Generic.Dictionary<string,object> _rootDict = new System.Collections.Generic.Dictionary<string,object>(); // req root
			string _nowJsonStr = null;
			// A null argument sends {} and still registers SphrFusion2Receive for the reply.
			if( _sendData == null ) {
				_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
				return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRFUSION2, new ProtoRecvFunc( SphrFusion2Receive ) );
			}
			_rootDict.Add( "base_uniqid" ,
				 _sendData.base_uniqid );
			// For example, one input with input_type 1, id 500 and num 3 is serialized as
			// "add_inputs":[{"input_type":1,"id":500,"num":3}]. A null or empty add_inputs omits
			// the key.
			if( _sendData.add_inputs != null && _sendData.add_inputs.Length > 0 ) {
				List<object> _add_inputs_list = new List<object>( _sendData.add_inputs.Length );
				_rootDict.Add( "add_inputs" , _add_inputs_list );
				for( int i=0; i < _sendData.add_inputs.Length; ++i ) {
					// A new dictionary is made for each element and added to the list before its
					// keys are set. Each add_inputs element must be non-null, since its fields are
					// read directly.
					System.Collections.Generic.Dictionary<string,object> add_inputs_dict = new System.Collections.Generic.Dictionary<string,object>();
					_add_inputs_list.Add( add_inputs_dict );
					add_inputs_dict.Add( "input_type" ,
						 _sendData.add_inputs[i].input_type );
					add_inputs_dict.Add( "id" ,
						 _sendData.add_inputs[i].id );
					add_inputs_dict.Add( "num" ,
						 _sendData.add_inputs[i].num );
				}
			}
			_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
			return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRFUSION2, new ProtoRecvFunc( SphrFusion2Receive ) );
		}
#endregion


#region SphrEvolution
		/// <summary>
		/// Parses the SphrEvolution reply. Unlike the two fusion replies it has no success_type,
		/// and besides base_sphr, gold, sphr_num and decks it carries a nested reward object.
		/// </summary>
		public int SphrEvolutionReceive( string paramStr )
		{
			string[] _splitParams = paramStr.Split( '\n');
			string _params = _splitParams[0];
			string _dataParams = _splitParams.Length > 1 ? _splitParams[1] : string.Empty;
			string _popupParams = _splitParams.Length > 2 ? _splitParams[2] : string.Empty;

			SphrEvolutionReceiveData _ret = new SphrEvolutionReceiveData();

			// On a failed check or an empty data part, onSphrEvolution receives the unfilled
			// SphrEvolutionReceiveData.
			if( CommonReceive( _params ) < 0 || PopupReceive( _popupParams ) < 0 || _dataParams.Length == 0 ) {
				return onSphrEvolution( _ret );
			}

			IDictionary _rootDict = (IDictionary)MiniJSON.Json.Deserialize( _dataParams );

			// base_sphr must be present and is filled in place, as in the fusion replies.
			IDictionary _base_sphr_valdict_t = (IDictionary)_rootDict[ "base_sphr"];
			_ret.base_sphr.uniqid = System.Convert.ToInt64( _base_sphr_valdict_t[ "uniqid"] );
			_ret.base_sphr.sphrid = System.Convert.ToInt32( _base_sphr_valdict_t[ "sphrid"] );
			_ret.base_sphr.lv = System.Convert.ToInt32( _base_sphr_valdict_t[ "lv"] );
			_ret.base_sphr.exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "exp"] );
			_ret.base_sphr.next_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "next_lv_exp"] );
			_ret.base_sphr.now_lv_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "now_lv_exp"] );
			_ret.base_sphr.add_exp = System.Convert.ToInt32( _base_sphr_valdict_t[ "add_exp"] );
			_ret.base_sphr.base_add_price = System.Convert.ToInt32( _base_sphr_valdict_t[ "base_add_price"] );
			_ret.base_sphr.is_lock = System.Convert.ToSByte( _base_sphr_valdict_t[ "is_lock"] );
			_ret.base_sphr.create_time = System.Convert.ToInt32( _base_sphr_valdict_t[ "create_time"] );
			_ret.gold = System.Convert.ToInt32( _rootDict[ "gold"] );
			_ret.sphr_num = System.Convert.ToInt32( _rootDict[ "sphr_num"] );
			IList _decks_t = (IList)_rootDict[ "decks"];
			if( _decks_t != null && _decks_t.Count > 0 ){
				_ret.decks = new DeckInfo[_decks_t.Count];
				for( int i=0; i < _decks_t.Count; ++i )
				{
					_ret.decks[i] = new DeckInfo();
					IDictionary _decks_v_t = (IDictionary)_decks_t[i];
					_ret.decks[i].arthur_type = System.Convert.ToSByte( _decks_v_t[ "arthur_type"] );
					_ret.decks[i].idx = System.Convert.ToSByte( _decks_v_t[ "idx"] );
					_ret.decks[i].job_type = System.Convert.ToSByte( _decks_v_t[ "job_type"] );
					_ret.decks[i].leader_card_idx = System.Convert.ToSByte( _decks_v_t[ "leader_card_idx"] );
					IList _decks_v_card_uniqid_t = (IList)_decks_v_t[ "card_uniqid"];
					if( _decks_v_card_uniqid_t != null && _decks_v_card_uniqid_t.Count > 0 ){
						_ret.decks[i].card_uniqid = new long[_decks_v_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].card_uniqid[j] = System.Convert.ToInt64( _decks_v_card_uniqid_t[j] );
						}
					}
					IList _decks_v_support_card_uniqid_t = (IList)_decks_v_t[ "support_card_uniqid"];
					if( _decks_v_support_card_uniqid_t != null && _decks_v_support_card_uniqid_t.Count > 0 ){
						_ret.decks[i].support_card_uniqid = new long[_decks_v_support_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_support_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].support_card_uniqid[j] = System.Convert.ToInt64( _decks_v_support_card_uniqid_t[j] );
						}
					}
					IList _decks_v_sphr_uniqid_t = (IList)_decks_v_t[ "sphr_uniqid"];
					if( _decks_v_sphr_uniqid_t != null && _decks_v_sphr_uniqid_t.Count > 0 ){
						_ret.decks[i].sphr_uniqid = new long[_decks_v_sphr_uniqid_t.Count];
						for( int j=0; j < _decks_v_sphr_uniqid_t.Count; ++j )
						{
							_ret.decks[i].sphr_uniqid[j] = System.Convert.ToInt64( _decks_v_sphr_uniqid_t[j] );
						}
					}
					IList _decks_v_buddy_uniqid_t = (IList)_decks_v_t[ "buddy_uniqid"];
					if( _decks_v_buddy_uniqid_t != null && _decks_v_buddy_uniqid_t.Count > 0 ){
						_ret.decks[i].buddy_uniqid = new long[_decks_v_buddy_uniqid_t.Count];
						for( int j=0; j < _decks_v_buddy_uniqid_t.Count; ++j )
						{
							_ret.decks[i].buddy_uniqid[j] = System.Convert.ToInt64( _decks_v_buddy_uniqid_t[j] );
						}
					}
					_ret.decks[i].name = (string)_decks_v_t[ "name"];
					_ret.decks[i].is_active = System.Convert.ToSByte( _decks_v_t[ "is_active"] );
					_ret.decks[i].is_rental = System.Convert.ToSByte( _decks_v_t[ "is_rental"] );
					_ret.decks[i].deck_rank = System.Convert.ToSByte( _decks_v_t[ "deck_rank"] );
				}
			}
			// reward is two levels deep: the outer object holds an inner reward object plus
			// uniqid, is_new, auto_fusion_used, auto_loveup_used and an add list. Both objects
			// must be present, since each is indexed without a null check. Their fields are
			// written into the existing _ret.reward and _ret.reward.reward members.
			IDictionary _reward_valdict_t = (IDictionary)_rootDict[ "reward"];
			IDictionary _reward_t = (IDictionary)_reward_valdict_t[ "reward"];
			_ret.reward.reward.type = System.Convert.ToInt32( _reward_t[ "type"] );
			_ret.reward.reward.num = System.Convert.ToInt32( _reward_t[ "num"] );
			_ret.reward.reward.reward_typeid = System.Convert.ToInt32( _reward_t[ "reward_typeid"] );
			// card_lv and card_fame use ToInt16, so they must fit in -32768 to 32767, while
			// card_love is read as a 32-bit value.
			_ret.reward.reward.card_lv = System.Convert.ToInt16( _reward_t[ "card_lv"] );
			_ret.reward.reward.card_fame = System.Convert.ToInt16( _reward_t[ "card_fame"] );
			_ret.reward.reward.card_love = System.Convert.ToInt32( _reward_t[ "card_love"] );
			// card_skill_lv becomes a short array in reply order, and a missing or empty list
			// leaves it unset.
			IList _card_skill_lv_t = (IList)_reward_t[ "card_skill_lv"];
			if( _card_skill_lv_t != null && _card_skill_lv_t.Count > 0 ){
				_ret.reward.reward.card_skill_lv = new short[_card_skill_lv_t.Count];
				for( int i=0; i < _card_skill_lv_t.Count; ++i )
				{
					_ret.reward.reward.card_skill_lv[i] = System.Convert.ToInt16( _card_skill_lv_t[i] );
				}
			}
			// This uniqid list belongs to the outer reward object, not to base_sphr, and each
			// entry is converted to long.
			IList _uniqid_t = (IList)_reward_valdict_t[ "uniqid"];
			if( _uniqid_t != null && _uniqid_t.Count > 0 ){
				_ret.reward.uniqid = new long[_uniqid_t.Count];
				for( int i=0; i < _uniqid_t.Count; ++i )
				{
					_ret.reward.uniqid[i] = System.Convert.ToInt64( _uniqid_t[i] );
				}
			}
			// is_new goes through ToSByte, so it must lie within -128 to 127.
			_ret.reward.is_new = System.Convert.ToSByte( _reward_valdict_t[ "is_new"] );
			_ret.reward.auto_fusion_used = System.Convert.ToInt32( _reward_valdict_t[ "auto_fusion_used"] );
			_ret.reward.auto_loveup_used = System.Convert.ToInt32( _reward_valdict_t[ "auto_loveup_used"] );
			// add is a list of extra rewards. Each entry becomes a new AddResultRewardInfo whose
			// reward fields use the same conversions as the main reward, plus its own is_new flag.
			IList _add_t = (IList)_reward_valdict_t[ "add"];
			if( _add_t != null && _add_t.Count > 0 ){
				_ret.reward.add = new AddResultRewardInfo[_add_t.Count];
				for( int i=0; i < _add_t.Count; ++i )
				{
					_ret.reward.add[i] = new AddResultRewardInfo();
					IDictionary _add_v_t = (IDictionary)_add_t[i];
					// Each add entry must contain a reward object, since it is indexed without a
					// null check.
					IDictionary _add_v_reward_t = (IDictionary)_add_v_t[ "reward"];
					_ret.reward.add[i].reward.type = System.Convert.ToInt32( _add_v_reward_t[ "type"] );
					_ret.reward.add[i].reward.num = System.Convert.ToInt32( _add_v_reward_t[ "num"] );
					_ret.reward.add[i].reward.reward_typeid = System.Convert.ToInt32( _add_v_reward_t[ "reward_typeid"] );
					_ret.reward.add[i].reward.card_lv = System.Convert.ToInt16( _add_v_reward_t[ "card_lv"] );
					_ret.reward.add[i].reward.card_fame = System.Convert.ToInt16( _add_v_reward_t[ "card_fame"] );
					_ret.reward.add[i].reward.card_love = System.Convert.ToInt32( _add_v_reward_t[ "card_love"] );
					IList _add_v_card_skill_lv_t = (IList)_add_v_reward_t[ "card_skill_lv"];
					if( _add_v_card_skill_lv_t != null && _add_v_card_skill_lv_t.Count > 0 ){
						_ret.reward.add[i].reward.card_skill_lv = new short[_add_v_card_skill_lv_t.Count];
						for( int j=0; j < _add_v_card_skill_lv_t.Count; ++j )
						{
							_ret.reward.add[i].reward.card_skill_lv[j] = System.Convert.ToInt16( _add_v_card_skill_lv_t[j] );
						}
					}
					_ret.reward.add[i].is_new = System.Convert.ToSByte( _add_v_t[ "is_new"] );
				}
			}

			return onSphrEvolution( _ret );
		}
		/// <summary>
		/// The default hook returns 0; an override receives either the filled result or the
		/// unfilled one from the early-out path.
		/// </summary>
		protected virtual int onSphrEvolution( SphrEvolutionReceiveData _sendData ) { return 0; }

		/// <summary>
		/// Sends base_uniqid, add_uniqid and add_cardid as three scalar keys, all written whenever
		/// the argument is non-null. For example, 10, 11 and 7 give
		/// {"base_uniqid":10,"add_uniqid":11,"add_cardid":7}.
		/// </summary>
		public int SphrEvolutionSend( SphrEvolutionSendData _sendData )
		{
			System.Collections.Generic.Dictionary<string,object> _rootDict = new System.Collections.Generic.Dictionary<string,object>(); // req root
			string _nowJsonStr = null;
			if( _sendData == null ) {
				_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
				return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHREVOLUTION, new ProtoRecvFunc( SphrEvolutionReceive ) );
			}
			_rootDict.Add( "base_uniqid" ,
				 _sendData.base_uniqid );
			_rootDict.Add( "add_uniqid" ,
				 _sendData.add_uniqid );
			_rootDict.Add( "add_cardid" ,
				 _sendData.add_cardid );
			_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
			return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHREVOLUTION, new ProtoRecvFunc( SphrEvolutionReceive ) );
		}
#endregion


#region SphrSell
		/// <summary>
		/// Parses the SphrSell reply: sphr_num, get_gold, gold and the decks list. This reply has
		/// no base_sphr, so none is required.
		/// </summary>
		public int SphrSellReceive( string paramStr )
		{
			string[] _splitParams = paramStr.Split( '\n');
			string _params = _splitParams[0];
			string _dataParams = _splitParams.Length > 1 ? _splitParams[1] : string.Empty;
			string _popupParams = _splitParams.Length > 2 ? _splitParams[2] : string.Empty;

			SphrSellReceiveData _ret = new SphrSellReceiveData();

			if( CommonReceive( _params ) < 0 || PopupReceive( _popupParams ) < 0 || _dataParams.Length == 0 ) {
				return onSphrSell( _ret );
			}

			IDictionary _rootDict = (IDictionary)MiniJSON.Json.Deserialize( _dataParams );

			// All three totals are ToInt32 conversions, and any that is missing becomes 0 rather
			// than failing.
			_ret.sphr_num = System.Convert.ToInt32( _rootDict[ "sphr_num"] );
			_ret.get_gold = System.Convert.ToInt32( _rootDict[ "get_gold"] );
			_ret.gold = System.Convert.ToInt32( _rootDict[ "gold"] );
			// decks is read exactly as in the fusion replies, so a missing or empty list leaves
			// _ret.decks unset.
			IList _decks_t = (IList)_rootDict[ "decks"];
			if( _decks_t != null && _decks_t.Count > 0 ){
				_ret.decks = new DeckInfo[_decks_t.Count];
				for( int i=0; i < _decks_t.Count; ++i )
				{
					_ret.decks[i] = new DeckInfo();
					IDictionary _decks_v_t = (IDictionary)_decks_t[i];
					_ret.decks[i].arthur_type = System.Convert.ToSByte( _decks_v_t[ "arthur_type"] );
					_ret.decks[i].idx = System.Convert.ToSByte( _decks_v_t[ "idx"] );
					_ret.decks[i].job_type = System.Convert.ToSByte( _decks_v_t[ "job_type"] );
					_ret.decks[i].leader_card_idx = System.Convert.ToSByte( _decks_v_t[ "leader_card_idx"] );
					IList _decks_v_card_uniqid_t = (IList)_decks_v_t[ "card_uniqid"];
					if( _decks_v_card_uniqid_t != null && _decks_v_card_uniqid_t.Count > 0 ){
						_ret.decks[i].card_uniqid = new long[_decks_v_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].card_uniqid[j] = System.Convert.ToInt64( _decks_v_card_uniqid_t[j] );
						}
					}
					IList _decks_v_support_card_uniqid_t = (IList)_decks_v_t[ "support_card_uniqid"];
					if( _decks_v_support_card_uniqid_t != null && _decks_v_support_card_uniqid_t.Count > 0 ){
						_ret.decks[i].support_card_uniqid = new long[_decks_v_support_card_uniqid_t.Count];
						for( int j=0; j < _decks_v_support_card_uniqid_t.Count; ++j )
						{
							_ret.decks[i].support_card_uniqid[j] = System.Convert.ToInt64( _decks_v_support_card_uniqid_t[j] );
						}
					}
					IList _decks_v_sphr_uniqid_t = (IList)_decks_v_t[ "sphr_uniqid"];
					if( _decks_v_sphr_uniqid_t != null && _decks_v_sphr_uniqid_t.Count > 0 ){
						_ret.decks[i].sphr_uniqid = new long[_decks_v_sphr_uniqid_t.Count];
						for( int j=0; j < _decks_v_sphr_uniqid_t.Count; ++j )
						{
							_ret.decks[i].sphr_uniqid[j] = System.Convert.ToInt64( _decks_v_sphr_uniqid_t[j] );
						}
					}
					IList _decks_v_buddy_uniqid_t = (IList)_decks_v_t[ "buddy_uniqid"];
					if( _decks_v_buddy_uniqid_t != null && _decks_v_buddy_uniqid_t.Count > 0 ){
						_ret.decks[i].buddy_uniqid = new long[_decks_v_buddy_uniqid_t.Count];
						for( int j=0; j < _decks_v_buddy_uniqid_t.Count; ++j )
						{
							_ret.decks[i].buddy_uniqid[j] = System.Convert.ToInt64( _decks_v_buddy_uniqid_t[j] );
						}
					}
					_ret.decks[i].name = (string)_decks_v_t[ "name"];
					_ret.decks[i].is_active = System.Convert.ToSByte( _decks_v_t[ "is_active"] );
					_ret.decks[i].is_rental = System.Convert.ToSByte( _decks_v_t[ "is_rental"] );
					_ret.decks[i].deck_rank = System.Convert.ToSByte( _decks_v_t[ "deck_rank"] );
				}
			}

			return onSphrSell( _ret );
		}
		/// <summary>
		/// The default hook returns 0, and its value is what SphrSellReceive returns.
		/// </summary>
		protected virtual int onSphrSell( SphrSellReceiveData _sendData ) { return 0; }

		/// <summary>
		/// Sends only the uniqids list. A non-null argument whose uniqids is null or empty produces
		/// {}, the same body a null argument produces.
		/// </summary>
		public int SphrSellSend( SphrSellSendData _sendData )
		{
			System.Collections.Generic.Dictionary<string,object> _rootDict = new System.Collections.Generic.Dictionary<string,object>(); // req root
			string _nowJsonStr = null;
			if( _sendData == null ) {
				_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
				return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRSELL, new ProtoRecvFunc( SphrSellReceive ) );
			}
			if( _sendData.uniqids != null && _sendData.uniqids.Length > 0 ) {
				// The capacity is preset to the array length; for example, 3 ids give a list of
				// capacity 3 that holds them in array order.
				List<long> _uniqids_list = new List<long>( _sendData.uniqids.Length );
				_rootDict.Add( "uniqids" , _uniqids_list );
				for( int i=0; i < _sendData.uniqids.Length; ++i ) {
					_uniqids_list.Add( _sendData.uniqids[i] );
				}
			}
			_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
			return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRSELL, new ProtoRecvFunc( SphrSellReceive ) );
		}
#endregion


#region SphrLock
		/// <summary>
		/// Handles the SphrLock reply without parsing its data part. _ret stays null, so onSphrLock
		/// receives null whether the checks fail or not.
		/// </summary>
		public int SphrLockReceive( string paramStr )
		{
			string[] _splitParams = paramStr.Split( '\n');
			string _params = _splitParams[0];
			string _dataParams = _splitParams.Length > 1 ? _splitParams[1] : string.Empty;
			string _popupParams = _splitParams.Length > 2 ? _splitParams[2] : string.Empty;

			SphrLockReceiveData _ret = null;

			// CommonReceive and, unless it fails, PopupReceive still run here. Their results only
			// decide which of two returns is taken, and both returns pass null.
			if( CommonReceive( _params ) < 0 || PopupReceive( _popupParams ) < 0 || _dataParams.Length == 0 ) {
				return onSphrLock( _ret );
			}

			return onSphrLock( _ret );
		}
		/// <summary>
		/// Overrides must accept a null argument, since SphrLockReceive passes nothing else.
		/// </summary>
		protected virtual int onSphrLock( SphrLockReceiveData _sendData ) { return 0; }

		/// <summary>
		/// Sends a single uniqid key, or {} when the argument is null.
		/// </summary>
		public int SphrLockSend( SphrLockSendData _sendData )
		{
			System.Collections.Generic.Dictionary<string,object> _rootDict = new System.Collections.Generic.Dictionary<string,object>(); // req root
			string _nowJsonStr = null;
			if( _sendData == null ) {
				_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
				return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRLOCK, new ProtoRecvFunc( SphrLockReceive ) );
			}
			// uniqid is written as it stands; for uniqid 42 the body is {"uniqid":42}.
			_rootDict.Add( "uniqid" ,
				 _sendData.uniqid );
			_nowJsonStr = MiniJSON.Json.Serialize( _rootDict );
			return SendCall( _nowJsonStr, PROTO_METHOD_DEF.SPHRLOCK, new ProtoRecvFunc( SphrLockReceive ) );
		}
#endregion




	}

// ------------------------------------------------------------------------------------------------------
} // namespace proto
