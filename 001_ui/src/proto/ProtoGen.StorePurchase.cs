/*
 * Builds requests for store purchases, coin use and a birth date that sets a purchase limit, and
 * parses the server's reply to each into a typed data object. Each *Send method puts its send data
 * into a dictionary and serializes it with MiniJSON. It then passes the string to SendCall with a
 * method id and a ProtoRecvFunc bound to the paired *Receive method, so that method is handed the
 * reply text. Each *Receive method splits the reply into common, body and popup lines. It runs
 * CommonReceive, then PopupReceive, then reads the body. Every path ends in a protected virtual
 * on* hook, which a subclass can override; the hook's return value is the receive method's result.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using MiniJSON;

namespace proto
{
    public partial class ProtoGen
    {
        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int AppStorePurchaseProductShowSend( AppStorePurchaseProductShowSendData a_data )
        {
            // The dictionary stays empty on the null path, so serializing it gives the text "{}".
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            // A null argument sends an empty JSON object as the payload. Any non-null argument
            // sends an empty string instead, and none of its fields are read.
            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                jsonData = string.Empty;
            }  

            // The receive delegate passed here is what SendCall is given to route the reply. This
            // method returns whatever SendCall returns.
            return SendCall( jsonData, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTSHOW, new ProtoRecvFunc(AppStorePurchaseProductShowReceive));
        }

        /*----------------------------------------
        * @brief  AppStorePurchaseProductCompleteのサーバからのレシーブ、サーバレシーブ
        */
        public int AppStorePurchaseProductCompleteReceive( string recv_msg )
        {
            // The reply holds up to three newline-separated parts: common status, JSON body, popup
            // info. "c\nb" gives two elements, so popupRcv becomes empty. Split on text with no
            // newline still returns one element, so recvArray[0] is always present.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            AppStorePurchaseProductCompleteReceiveData data = new AppStorePurchaseProductCompleteReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                // Failure paths hand the hook a data object that nothing here has filled in, so an
                // override must tolerate default values. The hook's return value becomes this
                // method's result on every path.
                return onAppStorePurchaseProductComplete( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                // PopupReceive runs only after CommonReceive succeeds, so popup info is never
                // processed for a reply whose common part failed.
                return onAppStorePurchaseProductComplete( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                // A reply with no body line, or an empty one, ends here before any JSON parsing.
                return onAppStorePurchaseProductComplete( data );
            }

            // The body must be a JSON object. Every later lookup indexes into this dictionary.
            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            IList jsonReward = (IList)((IDictionary)json)["reward"];
            // A null or empty reward list leaves data.reward unassigned by this code. Callers must
            // check for that rather than expect a zero-length array.
            if( jsonReward != null && jsonReward.Count > 0 )
            {
                data.reward = new RewardInfo[jsonReward.Count];
                for( int n = 0; n < jsonReward.Count; ++n )
                {
                    data.reward[n] = new RewardInfo();
                    IDictionary localJsonReward = (IDictionary)jsonReward[n];
                    // Convert.ToInt32 turns a null value into 0, so a reward entry whose value is
                    // null reads as 0 instead of failing.
                    data.reward[n].type = System.Convert.ToInt32(localJsonReward["type"]);
                    data.reward[n].num = System.Convert.ToInt32(localJsonReward["num"]);
                    data.reward[n].reward_typeid = System.Convert.ToInt32(localJsonReward["reward_typeid"]);
                    // card_lv and card_fame go through Convert.ToInt16, which throws
                    // OverflowException outside -32768..32767. For example, 40000 would throw out
                    // of this method before the hook is called.
                    data.reward[n].card_lv = System.Convert.ToInt16(localJsonReward["card_lv"]);
                    data.reward[n].card_fame = System.Convert.ToInt16(localJsonReward["card_fame"]);
                    data.reward[n].card_love = System.Convert.ToInt32(localJsonReward["card_love"]);
                    IList jsonCard_skill_lv = (IList)((IDictionary)localJsonReward)["card_skill_lv"];
                    if( jsonCard_skill_lv != null && jsonCard_skill_lv.Count > 0 )
                    {
                        // The skill-level array is sized to the JSON list, one short per entry, so
                        // a list of 3 levels yields a short[3].
                        data.reward[n].card_skill_lv = new short[jsonCard_skill_lv.Count];
                        for( int n1 = 0; n1 < jsonCard_skill_lv.Count; ++n1 )
                        {
                            data.reward[n].card_skill_lv[n1] = System.Convert.ToInt16(jsonCard_skill_lv[n1]);
                        }
                    }
                }
            }
            // Balance fields are read after the reward loop. They are not part of any list, so
            // they must be at the top level of the body.
            data.coin = System.Convert.ToInt32(json["coin"]);
            data.coin_free = System.Convert.ToInt32(json["coin_free"]);
            // monthry_purchase is read as a nested object with two integer fields. The body must
            // contain it, or the lookups below cannot succeed.
            IDictionary jsonMonthry_purchase = (IDictionary)json["monthry_purchase"];
            data.monthry_purchase.now_currency = System.Convert.ToInt32(jsonMonthry_purchase["now_currency"]);
            data.monthry_purchase.max_currency = System.Convert.ToInt32(jsonMonthry_purchase["max_currency"]);
            data.limit_currency = System.Convert.ToInt32(json["limit_currency"]);
            // The bonus object is required in the same way, with two integer times and a URL
            // string.
            IDictionary jsonBonus = (IDictionary)json["bonus"];
            data.bonus.bonus_end_time = System.Convert.ToInt32(jsonBonus["bonus_end_time"]);
            data.bonus.present_end_time = System.Convert.ToInt32(jsonBonus["present_end_time"]);
            // The value is cast directly to string: a null stays null, but a number or other
            // non-string value throws InvalidCastException.
            data.bonus.info_url = (string)jsonBonus["info_url"];

            return onAppStorePurchaseProductComplete(data);
        }

        /// <summary>
        /// Default hook: ignores the data and returns 0, which becomes the receive method's result
        /// on every path.
        /// </summary>
        protected virtual int onAppStorePurchaseProductComplete( AppStorePurchaseProductCompleteReceiveData a_data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int AppStorePurchaseProductCompleteSend( AppStorePurchaseProductCompleteSendData a_data )
        {
            // On the non-null path the payload has the shape
            // {"bill":{"productid":…,"transactionid":…,"receipt":…,"cl_receipt_ver":…},"price":…}.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                Dictionary<string, object> param1 = new Dictionary<string, object>();
                // The inner dictionary is added before it is filled. It is held by reference, so
                // the keys added afterwards still appear in the serialized output.
                param.Add( "bill", param1 );
                param1.Add( "productid", a_data.bill.productid );
                param1.Add( "transactionid", a_data.bill.transactionid );
                param1.Add( "receipt", a_data.bill.receipt );
                param1.Add( "cl_receipt_ver", a_data.bill.cl_receipt_ver );
                // price sits beside bill at the top level, not inside it.
                param.Add( "price", a_data.price );
                jsonData = Json.Serialize( param );
            }  

            // The reply to this request is parsed by AppStorePurchaseProductCompleteReceive, via
            // the delegate built here.
            return SendCall( jsonData, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTCOMPLETE, new ProtoRecvFunc(AppStorePurchaseProductCompleteReceive));
        }

        /*----------------------------------------
        * @brief  GooglePlayPurchaseProductShowのサーバからのレシーブ、サーバレシーブ
        */
        public int GooglePlayPurchaseProductShowReceive( string recv_msg )
        {
            // Same three-part reply layout and check order as the other receive methods. This body
            // carries a product list instead of rewards.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            GooglePlayPurchaseProductShowReceiveData data = new GooglePlayPurchaseProductShowReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductShow( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductShow( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                return onGooglePlayPurchaseProductShow( data );
            }

            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            // A null or empty products list leaves data.products unassigned by this code.
            IList jsonProducts = (IList)((IDictionary)json)["products"];
            if( jsonProducts != null && jsonProducts.Count > 0 )
            {
                data.products = new PurchaseProductInfo[jsonProducts.Count];
                for( int n = 0; n < jsonProducts.Count; ++n )
                {
                    data.products[n] = new PurchaseProductInfo();
                    IDictionary localJsonProducts = (IDictionary)jsonProducts[n];
                    // String fields are cast directly, so a non-string value throws
                    // InvalidCastException, while a null value stays null.
                    data.products[n].productid = (string)localJsonProducts["productid"];
                    data.products[n].product_name = (string)localJsonProducts["product_name"];
                    data.products[n].service_type = System.Convert.ToInt32(localJsonProducts["service_type"]);
                    data.products[n].product_type = System.Convert.ToInt32(localJsonProducts["product_type"]);
                    data.products[n].product_type_id = System.Convert.ToInt32(localJsonProducts["product_type_id"]);
                    data.products[n].product_type_num = System.Convert.ToInt32(localJsonProducts["product_type_num"]);
                    data.products[n].free_product_type = System.Convert.ToInt32(localJsonProducts["free_product_type"]);
                    data.products[n].free_product_type_num = System.Convert.ToInt32(localJsonProducts["free_product_type_num"]);
                    data.products[n].free_product_bonus_num = System.Convert.ToInt32(localJsonProducts["free_product_bonus_num"]);
                    // Each product has its own integer price; a null price converts to 0.
                    data.products[n].price = System.Convert.ToInt32(localJsonProducts["price"]);
                }
            }
            // Monthly purchase, limit and bonus values are read after the product list and are
            // required in the body.
            IDictionary jsonMonthry_purchase = (IDictionary)json["monthry_purchase"];
            data.monthry_purchase.now_currency = System.Convert.ToInt32(jsonMonthry_purchase["now_currency"]);
            data.monthry_purchase.max_currency = System.Convert.ToInt32(jsonMonthry_purchase["max_currency"]);
            data.limit_currency = System.Convert.ToInt32(json["limit_currency"]);
            IDictionary jsonBonus = (IDictionary)json["bonus"];
            data.bonus.bonus_end_time = System.Convert.ToInt32(jsonBonus["bonus_end_time"]);
            data.bonus.present_end_time = System.Convert.ToInt32(jsonBonus["present_end_time"]);
            data.bonus.info_url = (string)jsonBonus["info_url"];

            // The filled data goes to the hook only after every field has been read. An exception
            // in any conversion above skips the hook entirely.
            return onGooglePlayPurchaseProductShow(data);
        }

        /// <summary>
        /// Default hook: does nothing and returns 0.
        /// </summary>
        protected virtual int onGooglePlayPurchaseProductShow( GooglePlayPurchaseProductShowReceiveData a_data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int GooglePlayPurchaseProductShowSend( GooglePlayPurchaseProductShowSendData a_data )
        {
            // Same payload rule as the App Store listing request: an empty object for null, an
            // empty string otherwise.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                jsonData = string.Empty;
            }  

            // GooglePlayPurchaseProductShowReceive parses the reply to this request.
            return SendCall( jsonData, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTSHOW, new ProtoRecvFunc(GooglePlayPurchaseProductShowReceive));
        }

        /*----------------------------------------
        * @brief  GooglePlayPurchaseProductCompleteのサーバからのレシーブ、サーバレシーブ
        */
        public int GooglePlayPurchaseProductCompleteReceive( string recv_msg )
        {
            // Parses the reply to a Google Play purchase completion. It reads the same reward and
            // balance fields as the App Store completion, plus a token list.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            GooglePlayPurchaseProductCompleteReceiveData data = new GooglePlayPurchaseProductCompleteReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductComplete( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductComplete( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                return onGooglePlayPurchaseProductComplete( data );
            }

            // The body must be a JSON object; everything below indexes into it.
            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            IList jsonReward = (IList)((IDictionary)json)["reward"];
            if( jsonReward != null && jsonReward.Count > 0 )
            {
                // One RewardInfo is created per JSON entry before its fields are written, so no
                // element of data.reward is left null.
                data.reward = new RewardInfo[jsonReward.Count];
                for( int n = 0; n < jsonReward.Count; ++n )
                {
                    data.reward[n] = new RewardInfo();
                    IDictionary localJsonReward = (IDictionary)jsonReward[n];
                    data.reward[n].type = System.Convert.ToInt32(localJsonReward["type"]);
                    data.reward[n].num = System.Convert.ToInt32(localJsonReward["num"]);
                    data.reward[n].reward_typeid = System.Convert.ToInt32(localJsonReward["reward_typeid"]);
                    data.reward[n].card_lv = System.Convert.ToInt16(localJsonReward["card_lv"]);
                    data.reward[n].card_fame = System.Convert.ToInt16(localJsonReward["card_fame"]);
                    data.reward[n].card_love = System.Convert.ToInt32(localJsonReward["card_love"]);
                    IList jsonCard_skill_lv = (IList)((IDictionary)localJsonReward)["card_skill_lv"];
                    if( jsonCard_skill_lv != null && jsonCard_skill_lv.Count > 0 )
                    {
                        // A missing or empty card_skill_lv list leaves that reward's array
                        // unassigned by this code.
                        data.reward[n].card_skill_lv = new short[jsonCard_skill_lv.Count];
                        for( int n1 = 0; n1 < jsonCard_skill_lv.Count; ++n1 )
                        {
                            data.reward[n].card_skill_lv[n1] = System.Convert.ToInt16(jsonCard_skill_lv[n1]);
                        }
                    }
                }
            }
            data.coin = System.Convert.ToInt32(json["coin"]);
            data.coin_free = System.Convert.ToInt32(json["coin_free"]);
            // token is an optional list of strings. A null or empty list leaves data.token
            // unassigned by this code.
            IList jsonToken = (IList)json["token"];
            if( jsonToken != null && jsonToken.Count > 0 )
            {
                data.token = new string[jsonToken.Count];
                for( int n = 0; n < jsonToken.Count; ++n )
                {
                    // Each element is cast to string, so a numeric token in the JSON throws
                    // InvalidCastException.
                    data.token[n] = (string)jsonToken[n];
                }
            }
            IDictionary jsonMonthry_purchase = (IDictionary)json["monthry_purchase"];
            data.monthry_purchase.now_currency = System.Convert.ToInt32(jsonMonthry_purchase["now_currency"]);
            data.monthry_purchase.max_currency = System.Convert.ToInt32(jsonMonthry_purchase["max_currency"]);
            data.limit_currency = System.Convert.ToInt32(json["limit_currency"]);
            IDictionary jsonBonus = (IDictionary)json["bonus"];
            data.bonus.bonus_end_time = System.Convert.ToInt32(jsonBonus["bonus_end_time"]);
            data.bonus.present_end_time = System.Convert.ToInt32(jsonBonus["present_end_time"]);
            data.bonus.info_url = (string)jsonBonus["info_url"];

            // Reached only when every field above converted without an exception.
            return onGooglePlayPurchaseProductComplete(data);
        }

        protected virtual int onGooglePlayPurchaseProductComplete( GooglePlayPurchaseProductCompleteReceiveData a_data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int GooglePlayPurchaseProductCompleteSend( GooglePlayPurchaseProductCompleteSendData a_data )
        {
            // The non-null payload is {"bill":{"signature":…,"receipt":…},"price":…}: one bill
            // object with a single price beside it.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                Dictionary<string, object> param1 = new Dictionary<string, object>();
                param.Add( "bill", param1 );
                param1.Add( "signature", a_data.bill.signature );
                param1.Add( "receipt", a_data.bill.receipt );
                param.Add( "price", a_data.price );
                jsonData = Json.Serialize( param );
            }  

            // GooglePlayPurchaseProductCompleteReceive parses the reply, via the delegate built
            // here.
            return SendCall( jsonData, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTCOMPLETE, new ProtoRecvFunc(GooglePlayPurchaseProductCompleteReceive));
        }

        /*----------------------------------------
        * @brief  GooglePlayPurchaseProductRestoreのサーバからのレシーブ、サーバレシーブ
        */
        public int GooglePlayPurchaseProductRestoreReceive( string recv_msg )
        {
            // Parses the reply to a restore request. Beyond the reward and balance fields, it
            // reads three optional lists: res_code, res_str and token.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            GooglePlayPurchaseProductRestoreReceiveData data = new GooglePlayPurchaseProductRestoreReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductRestore( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                return onGooglePlayPurchaseProductRestore( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                return onGooglePlayPurchaseProductRestore( data );
            }

            // The body must be a JSON object; every lookup below depends on it.
            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            IList jsonReward = (IList)((IDictionary)json)["reward"];
            if( jsonReward != null && jsonReward.Count > 0 )
            {
                data.reward = new RewardInfo[jsonReward.Count];
                for( int n = 0; n < jsonReward.Count; ++n )
                {
                    data.reward[n] = new RewardInfo();
                    IDictionary localJsonReward = (IDictionary)jsonReward[n];
                    data.reward[n].type = System.Convert.ToInt32(localJsonReward["type"]);
                    data.reward[n].num = System.Convert.ToInt32(localJsonReward["num"]);
                    data.reward[n].reward_typeid = System.Convert.ToInt32(localJsonReward["reward_typeid"]);
                    data.reward[n].card_lv = System.Convert.ToInt16(localJsonReward["card_lv"]);
                    data.reward[n].card_fame = System.Convert.ToInt16(localJsonReward["card_fame"]);
                    data.reward[n].card_love = System.Convert.ToInt32(localJsonReward["card_love"]);
                    IList jsonCard_skill_lv = (IList)((IDictionary)localJsonReward)["card_skill_lv"];
                    if( jsonCard_skill_lv != null && jsonCard_skill_lv.Count > 0 )
                    {
                        data.reward[n].card_skill_lv = new short[jsonCard_skill_lv.Count];
                        for( int n1 = 0; n1 < jsonCard_skill_lv.Count; ++n1 )
                        {
                            data.reward[n].card_skill_lv[n1] = System.Convert.ToInt16(jsonCard_skill_lv[n1]);
                        }
                    }
                }
            }
            data.coin = System.Convert.ToInt32(json["coin"]);
            data.coin_free = System.Convert.ToInt32(json["coin_free"]);
            // res_code is read as a list of integers, one per element. A null element converts to
            // 0, and a null or empty list leaves data.res_code unassigned by this code.
            IList jsonRes_code = (IList)json["res_code"];
            if( jsonRes_code != null && jsonRes_code.Count > 0 )
            {
                data.res_code = new int[jsonRes_code.Count];
                for( int n = 0; n < jsonRes_code.Count; ++n )
                {
                    data.res_code[n] = System.Convert.ToInt32(jsonRes_code[n]);
                }
            }
            // res_str is read as a list of strings. Non-string elements throw
            // InvalidCastException.
            IList jsonRes_str = (IList)json["res_str"];
            if( jsonRes_str != null && jsonRes_str.Count > 0 )
            {
                data.res_str = new string[jsonRes_str.Count];
                for( int n = 0; n < jsonRes_str.Count; ++n )
                {
                    data.res_str[n] = (string)jsonRes_str[n];
                }
            }
            // token follows the same optional-list rule as res_code and res_str.
            IList jsonToken = (IList)json["token"];
            if( jsonToken != null && jsonToken.Count > 0 )
            {
                data.token = new string[jsonToken.Count];
                for( int n = 0; n < jsonToken.Count; ++n )
                {
                    data.token[n] = (string)jsonToken[n];
                }
            }
            IDictionary jsonMonthry_purchase = (IDictionary)json["monthry_purchase"];
            data.monthry_purchase.now_currency = System.Convert.ToInt32(jsonMonthry_purchase["now_currency"]);
            data.monthry_purchase.max_currency = System.Convert.ToInt32(jsonMonthry_purchase["max_currency"]);
            data.limit_currency = System.Convert.ToInt32(json["limit_currency"]);
            IDictionary jsonBonus = (IDictionary)json["bonus"];
            data.bonus.bonus_end_time = System.Convert.ToInt32(jsonBonus["bonus_end_time"]);
            data.bonus.present_end_time = System.Convert.ToInt32(jsonBonus["present_end_time"]);
            data.bonus.info_url = (string)jsonBonus["info_url"];

            // The hook receives the fully filled object only on this path.
            return onGooglePlayPurchaseProductRestore(data);
        }

        /// <summary>
        /// Default hook: does nothing and returns 0. Its parameter is named data rather than
        /// a_data, unlike the other hooks.
        /// </summary>
        protected virtual int onGooglePlayPurchaseProductRestore( GooglePlayPurchaseProductRestoreReceiveData data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int GooglePlayPurchaseProductRestoreSend( GooglePlayPurchaseProductRestoreSendData a_data )
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            // A null argument sends "{}"; otherwise only non-empty arrays are written.
            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                // A null or zero-length bill array omits the "bill" key entirely instead of
                // sending an empty list.
                if( a_data.bill != null && a_data.bill.Length > 0 )
                {
                    // Each bill element becomes its own dictionary with signature and receipt,
                    // kept in array order. Two bills give [{…},{…}].
                    List<object> tmpLst = new List<object>( a_data.bill.Length );
                    param.Add( "bill", tmpLst );
                    for( int n = 0; n < a_data.bill.Length; ++n )
                    {
                        Dictionary<string, object> paramDic = new Dictionary<string, object>();
                        tmpLst.Add( paramDic );
                        paramDic.Add( "signature", a_data.bill[n].signature );
                        paramDic.Add( "receipt", a_data.bill[n].receipt );
                    }
                }
                // Prices are written as a separate top-level array that does not depend on the
                // bill array. A null or empty price array omits the key.
                if( a_data.price != null && a_data.price.Length > 0 )
                {
                    // The list is filled after it is added to param, which works because the
                    // dictionary holds a reference to it.
                    List<int> tmpLst = new List<int>( a_data.price.Length );
                    param.Add( "price", tmpLst );
                    for( int n = 0; n < a_data.price.Length; ++n )
                    {
                        tmpLst.Add( a_data.price[n] );
                    }
                }
                // Example: two bills and a null price array give {"bill":[{…},{…}]}. If both
                // arrays are empty, the payload is "{}", the same as a null argument.
                jsonData = Json.Serialize( param );
            }  

            // GooglePlayPurchaseProductRestoreReceive handles the reply.
            return SendCall( jsonData, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTRESTORE, new ProtoRecvFunc(GooglePlayPurchaseProductRestoreReceive));
        }

        /*----------------------------------------
        * @brief  CoinUseのサーバからのレシーブ、サーバレシーブ
        */
        public int CoinUseReceive( string recv_msg )
        {
            // Parses the reply to a coin-use request: a type value plus a full user record.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            CoinUseReceiveData data = new CoinUseReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                return onCoinUse( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                return onCoinUse( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                return onCoinUse( data );
            }

            // The body must be a JSON object containing a "user" object, or the lookups below
            // fail.
            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            data.type = System.Convert.ToInt32(json["type"]);
            // The user object is required; every field below indexes into it.
            IDictionary jsonUser = (IDictionary)json["user"];
            data.user.userid = System.Convert.ToInt32(jsonUser["userid"]);
            data.user.name = (string)jsonUser["name"];
            // ToSByte accepts only -128..127; a value such as 200 throws OverflowException and the
            // hook is not called.
            data.user.active_arthur_type = System.Convert.ToSByte(jsonUser["active_arthur_type"]);
            data.user.arthur_rank = System.Convert.ToInt32(jsonUser["arthur_rank"]);
            data.user.lv = System.Convert.ToInt32(jsonUser["lv"]);
            data.user.exp = System.Convert.ToInt32(jsonUser["exp"]);
            data.user.now_lv_exp = System.Convert.ToInt32(jsonUser["now_lv_exp"]);
            data.user.next_lv_exp = System.Convert.ToInt32(jsonUser["next_lv_exp"]);
            data.user.fame = System.Convert.ToInt32(jsonUser["fame"]);
            // This id goes through ToInt64, so values above 2147483647 convert without overflow.
            data.user.leader_card_uniqid = System.Convert.ToInt64(jsonUser["leader_card_uniqid"]);
            data.user.leader_cardid = System.Convert.ToInt32(jsonUser["leader_cardid"]);
            data.user.comment = (string)jsonUser["comment"];
            data.user.ap = System.Convert.ToInt32(jsonUser["ap"]);
            data.user.ap_max = System.Convert.ToInt32(jsonUser["ap_max"]);
            data.user.ap_next_sec = System.Convert.ToInt32(jsonUser["ap_next_sec"]);
            data.user.ap_heal_sec = System.Convert.ToInt32(jsonUser["ap_heal_sec"]);
            data.user.bp = System.Convert.ToInt32(jsonUser["bp"]);
            data.user.bp_max = System.Convert.ToInt32(jsonUser["bp_max"]);
            data.user.bp_next_sec = System.Convert.ToInt32(jsonUser["bp_next_sec"]);
            data.user.bp_heal_sec = System.Convert.ToInt32(jsonUser["bp_heal_sec"]);
            data.user.card_max_extend = System.Convert.ToInt32(jsonUser["card_max_extend"]);
            data.user.card_num = System.Convert.ToInt32(jsonUser["card_num"]);
            data.user.card_max = System.Convert.ToInt32(jsonUser["card_max"]);
            data.user.card_extend_limit = System.Convert.ToInt32(jsonUser["card_extend_limit"]);
            data.user.card_container_num = System.Convert.ToInt32(jsonUser["card_container_num"]);
            data.user.card_container_max_extend = System.Convert.ToInt32(jsonUser["card_container_max_extend"]);
            data.user.card_container_max = System.Convert.ToInt32(jsonUser["card_container_max"]);
            data.user.card_container_extend_limit = System.Convert.ToInt32(jsonUser["card_container_extend_limit"]);
            data.user.sphr_num = System.Convert.ToInt32(jsonUser["sphr_num"]);
            data.user.sphr_max = System.Convert.ToInt32(jsonUser["sphr_max"]);
            data.user.friend_max = System.Convert.ToInt32(jsonUser["friend_max"]);
            data.user.friend_max_extend = System.Convert.ToInt32(jsonUser["friend_max_extend"]);
            data.user.friend_extend_limit = System.Convert.ToInt32(jsonUser["friend_extend_limit"]);
            data.user.gold = System.Convert.ToInt32(jsonUser["gold"]);
            data.user.fp = System.Convert.ToInt32(jsonUser["fp"]);
            data.user.coin = System.Convert.ToInt32(jsonUser["coin"]);
            data.user.coin_free = System.Convert.ToInt32(jsonUser["coin_free"]);
            // enter_state and navi_type use the same signed-byte range as active_arthur_type.
            data.user.enter_state = System.Convert.ToSByte(jsonUser["enter_state"]);
            data.user.navi_type = System.Convert.ToSByte(jsonUser["navi_type"]);
            data.user.inviteid = (string)jsonUser["inviteid"];
            // A null or empty jobs list leaves data.user.jobs unassigned by this code. Otherwise
            // there is one JobInfo per entry, each with four integer stats.
            IList jsonJobs = (IList)((IDictionary)jsonUser)["jobs"];
            if( jsonJobs != null && jsonJobs.Count > 0 )
            {
                data.user.jobs = new JobInfo[jsonJobs.Count];
                for( int n = 0; n < jsonJobs.Count; ++n )
                {
                    data.user.jobs[n] = new JobInfo();
                    IDictionary localJsonJobs = (IDictionary)jsonJobs[n];
                    data.user.jobs[n].hp = System.Convert.ToInt32(localJsonJobs["hp"]);
                    data.user.jobs[n].atkp = System.Convert.ToInt32(localJsonJobs["atkp"]);
                    data.user.jobs[n].intp = System.Convert.ToInt32(localJsonJobs["intp"]);
                    data.user.jobs[n].mndp = System.Convert.ToInt32(localJsonJobs["mndp"]);
                }
            }
            // Reading continues with user fields that follow the jobs list, so they are required
            // even when jobs is absent.
            data.user.deck_max_per_arthur = System.Convert.ToInt32(jsonUser["deck_max_per_arthur"]);
            data.user.tag_name = (string)jsonUser["tag_name"];
            data.user.support_deck_set_card_num = System.Convert.ToInt32(jsonUser["support_deck_set_card_num"]);
            data.user.bridgeid = (string)jsonUser["bridgeid"];
            data.user.buddy_num = System.Convert.ToInt32(jsonUser["buddy_num"]);
            data.user.buddy_max = System.Convert.ToInt32(jsonUser["buddy_max"]);

            // Only a reply whose every user field converts reaches the hook here.
            return onCoinUse(data);
        }

        protected virtual int onCoinUse( CoinUseReceiveData a_data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int CoinUseSend( CoinUseSendData a_data )
        {
            // The non-null payload is a single-key object, for example {"type":2} when a_data.type
            // is 2.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                param.Add( "type", a_data.type );
                jsonData = Json.Serialize( param );
            }  

            // CoinUseReceive parses the reply.
            return SendCall( jsonData, PROTO_METHOD_DEF.COINUSE, new ProtoRecvFunc(CoinUseReceive));
        }

        /*----------------------------------------
        * @brief  PurchaseLimitSetBirthDateのサーバからのレシーブ、サーバレシーブ
        */
        public int PurchaseLimitSetBirthDateReceive( string recv_msg )
        {
            // The reply body for this request carries only the monthly purchase values.
            string[] recvArray = recv_msg.Split('\n');
            string commonRcv = recvArray[0];
            string rcv = recvArray.Length > 1 ? recvArray[1] : string.Empty;
            string popupRcv = recvArray.Length > 2 ? recvArray[2] : string.Empty;
            PurchaseLimitSetBirthDateReceiveData data = new PurchaseLimitSetBirthDateReceiveData();

            // 共通
            if ( CommonReceive(commonRcv) < 0 )
            {	// エラー
                return onPurchaseLimitSetBirthDate( data );
            }

            // ポップアップ情報取得
            if( PopupReceive( popupRcv ) < 0 )
            {	// エラー
                return onPurchaseLimitSetBirthDate( data );
            }   

            // データ要素無し
            if ( rcv.Length == 0 )
            {	// エラー
                return onPurchaseLimitSetBirthDate( data );
            }

            IDictionary json = (IDictionary)Json.Deserialize( rcv );
            // monthry_purchase is the only object read from the body, and it must be present.
            IDictionary jsonMonthry_purchase = (IDictionary)json["monthry_purchase"];
            data.monthry_purchase.now_currency = System.Convert.ToInt32(jsonMonthry_purchase["now_currency"]);
            data.monthry_purchase.max_currency = System.Convert.ToInt32(jsonMonthry_purchase["max_currency"]);

            // Both currency values are set before the hook runs. On the failure paths above they
            // are left at their defaults.
            return onPurchaseLimitSetBirthDate(data);
        }

        protected virtual int onPurchaseLimitSetBirthDate( PurchaseLimitSetBirthDateReceiveData a_data )
        {	
            // デフォルトは何もしない
            return 0;
        }

        /*----------------------------------------
        * @brief  サーバへの送信
        */
        public int PurchaseLimitSetBirthDateSend( PurchaseLimitSetBirthDateSendData a_data )
        {
            // The non-null payload is {"year":…,"month":…}; no day is sent.
            Dictionary<string, object> param = new Dictionary<string, object>();
            string jsonData = null;

            if( a_data == null )
            {
                jsonData = Json.Serialize( param );
            }
            else
            {
                param.Add( "year", a_data.year );
                param.Add( "month", a_data.month );
                jsonData = Json.Serialize( param );
            }  

            // PurchaseLimitSetBirthDateReceive parses the reply.
            return SendCall( jsonData, PROTO_METHOD_DEF.PURCHASELIMITSETBIRTHDATE, new ProtoRecvFunc(PurchaseLimitSetBirthDateReceive));
        }
    }
}
