/*
 * Client-side request and reply handlers for several purchase listings, a purchase completion, a
 * purchase-info sync and the present box, each written as a Send, Receive and on-callback trio on
 * the partial ProtoGen class. A Send method turns its request into a JSON string and hands it to
 * SendCall with a PROTO_METHOD_DEF id and the matching Receive method. A Receive method splits a
 * newline-separated reply, runs the shared CommonReceive and PopupReceive checks, and then decodes
 * the JSON body with MiniJSON into a typed receive-data object, field by field. Every Receive ends
 * by passing that object to its protected virtual on-callback and returning that callback's
 * result. The base callbacks return 0, so a subclass overrides them to act on replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
///////////////////////////////////////////////////////////////////////////////////
namespace proto
{
    public partial class ProtoGen
    {
		/// <summary>
		/// Decodes the Galbelia product listing reply and passes the filled object to
		/// onGalbeliaPurchaseProductShow. The reply holds products with nested product_base
		/// records, the monthry_purchase totals, uncommitted product ids, rewards, coin balances,
		/// limit_currency and bonus timing.
		/// </summary>
		public int GalbeliaPurchaseProductShowReceive(string str)
		{
			// Only the first three parts of the split are used: index 0 is the common header, 1
			// the JSON body and 2 the popup data. For "H\nB" there are two parts, so the body is
			// "B" and the popup string falls back to empty, and any part past index 2 is ignored.
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			// The object is created before the failure check, so the callback always gets an
			// object even when nothing is decoded.
			var recv_data = new GalbeliaPurchaseProductShowReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				// Because || short-circuits, PopupReceive runs only when CommonReceive returned
				// zero or more, and the empty body is tested last. In every failure case the
				// callback still runs, with the receive-data object exactly as it was constructed.
				return onGalbeliaPurchaseProductShow(recv_data);
			}

			// The body is read as a JSON object, and the cast to IDictionary lets every section
			// below look up its keys by name.
			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
                // A missing "products" key yields null through the IDictionary indexer. The guard
                // below treats that like an empty array and leaves recv_data.products as
                // constructed.
                var json_products = (IList)json_dic["products"];

                //ストリームに配列データが入っている
                if(json_products != null && json_products.Count > 0){
                    // The array is sized to the JSON element count, so index i lines up with
                    // json_products[i]: a list of 3 entries fills products[0] through products[2].
                    recv_data.products = new PurchaseProductGalbeliaInfo[json_products.Count];
                    for(int i=0;i<json_products.Count;i++){
                        recv_data.products[i] = new PurchaseProductGalbeliaInfo();
                        var json_products_i = (IDictionary)json_products[i];
                        {
                            //product_base
                            var json_product_base = (IDictionary)json_products_i["product_base"];
                            // Strings are taken by a direct cast, so a missing key yields null.
                            // Convert.ToInt32 turns a missing number into 0 and throws
                            // OverflowException for a value outside the int range.
                            recv_data.products[i].product_base.productid = (string)json_product_base["productid"];
                            recv_data.products[i].product_base.product_name = (string)json_product_base["product_name"];
                            recv_data.products[i].product_base.service_type = Convert.ToInt32(json_product_base["service_type"]);
                            recv_data.products[i].product_base.product_type = Convert.ToInt32(json_product_base["product_type"]);
                            recv_data.products[i].product_base.product_type_id = Convert.ToInt32(json_product_base["product_type_id"]);
                            recv_data.products[i].product_base.product_type_num = Convert.ToInt32(json_product_base["product_type_num"]);
                            recv_data.products[i].product_base.free_product_type = Convert.ToInt32(json_product_base["free_product_type"]);
                            recv_data.products[i].product_base.free_product_type_num = Convert.ToInt32(json_product_base["free_product_type_num"]);
                            recv_data.products[i].product_base.free_product_bonus_num = Convert.ToInt32(json_product_base["free_product_bonus_num"]);
                            recv_data.products[i].product_base.price = Convert.ToInt32(json_product_base["price"]);
                        }
                        {
                            // This is the element's own top-level product_name, read into the
                            // outer record separately from product_base.product_name.
                            recv_data.products[i].product_name = (string)json_products_i["product_name"];
                        }
                    }
                }
			}

			{
				// The monthry_purchase section is an object holding two integer totals. They are
				// copied as they arrive, with no arithmetic between now_currency and max_currency.
				var json_monthry_purchase = (IDictionary)json_dic["monthry_purchase"];
				recv_data.monthry_purchase.now_currency = Convert.ToInt32(json_monthry_purchase["now_currency"]);
				recv_data.monthry_purchase.max_currency = Convert.ToInt32(json_monthry_purchase["max_currency"]);
			}

			{
                // The ids arrive as a JSON array of strings. Each element is cast, so a JSON null
                // entry becomes a null string at the same index.
                var json_uncommited_product_ids = (IList)json_dic["uncommited_product_ids"];

                //ストリームに配列データが入っている
                if(json_uncommited_product_ids != null && json_uncommited_product_ids.Count > 0){
                    recv_data.uncommited_product_ids= new string[json_uncommited_product_ids.Count];
                    for(int i=0;i<json_uncommited_product_ids.Count;i++){
                        recv_data.uncommited_product_ids[i] = (string)json_uncommited_product_ids[i];
                    }
                }
			}

			{
                // Rewards are decoded the same way as in GalbeliaPurchaseProductCompleteReceive,
                // one RewardInfo per JSON element, kept in the order the server sent them.
                var json_reward = (IList)json_dic["reward"];

                //ストリームに配列データが入っている
                if(json_reward != null && json_reward.Count > 0){
                    recv_data.reward = new RewardInfo[json_reward.Count];
                    for(int i=0;i<json_reward.Count;i++){
                        recv_data.reward[i] = new RewardInfo();
                        var json_reward_i = (IDictionary)json_reward[i];
                        {
                            recv_data.reward[i].type = Convert.ToInt32(json_reward_i["type"]);
                            recv_data.reward[i].num = Convert.ToInt32(json_reward_i["num"]);
                            recv_data.reward[i].reward_typeid = Convert.ToInt32(json_reward_i["reward_typeid"]);
                            // Convert.ToInt16 narrows card_lv and card_fame to short and throws
                            // OverflowException above 32767 or below -32768, while card_love stays
                            // an int.
                            recv_data.reward[i].card_lv = Convert.ToInt16(json_reward_i["card_lv"]);
                            recv_data.reward[i].card_fame = Convert.ToInt16(json_reward_i["card_fame"]);
                            recv_data.reward[i].card_love = Convert.ToInt32(json_reward_i["card_love"]);
                            // card_skill_lv is a nested array inside each reward. When it is
                            // absent or empty, the reward's card_skill_lv keeps the value it was
                            // constructed with.
                            var json_reward_i_card_skill_lv = (IList)json_reward_i["card_skill_lv"];
                            //ストリームに配列データが入っている
                            if(json_reward_i_card_skill_lv != null && json_reward_i_card_skill_lv.Count > 0){
                                recv_data.reward[i].card_skill_lv = new short[json_reward_i_card_skill_lv.Count];
                                for(int k=0;k<json_reward_i_card_skill_lv.Count;k++){
                                    // Each level is converted in order, so [3, 1, 5] becomes a
                                    // short[3] holding 3, 1 and 5 at indexes 0 to 2.
                                    recv_data.reward[i].card_skill_lv[k] = Convert.ToInt16(json_reward_i_card_skill_lv[k]);
                                }
                            }
                        }
                    }
                }
			}

			// These balances sit directly on the body object, not inside a section, and a missing
			// key becomes 0.
			recv_data.galbelia_coin = Convert.ToInt32(json_dic["galbelia_coin"]);
			recv_data.coin = Convert.ToInt32(json_dic["coin"]);
			recv_data.coin_free = Convert.ToInt32(json_dic["coin_free"]);
			recv_data.limit_currency = Convert.ToInt32(json_dic["limit_currency"]);

			{
				// The bonus section holds two end times as ints and an info_url string. This same
				// three-field decode appears in every receiver here except PresentBoxShowReceive.
				var json_bonus = (IDictionary)json_dic["bonus"];
				recv_data.bonus.bonus_end_time = Convert.ToInt32(json_bonus["bonus_end_time"]);
				recv_data.bonus.present_end_time = Convert.ToInt32(json_bonus["present_end_time"]);
				recv_data.bonus.info_url = (string)json_bonus["info_url"];
			}
			// The callback's return value becomes this method's return value, so the override
			// decides what the receiver reports.
			return onGalbeliaPurchaseProductShow(recv_data);
		}

		/// <summary>
		/// The base implementation ignores the data and returns 0. It is called on both the success
		/// path and the failure path, so an override sees both.
		/// </summary>
		protected virtual int onGalbeliaPurchaseProductShow(GalbeliaPurchaseProductShowReceiveData r)
		{
			return 0;
		}

		/// <summary>
		/// Builds the Galbelia listing request and registers GalbeliaPurchaseProductShowReceive as
		/// the method that decodes the reply.
		/// </summary>
		public int GalbeliaPurchaseProductShowSend(GalbeliaPurchaseProductShowSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// With no send data, an empty dictionary is serialized into the body "{}" and the
			// request is still made.
			if(s==null){
				json_str = Json.Serialize(dic);
				return SendCall(json_str,PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTSHOW,GalbeliaPurchaseProductShowReceive);
			}

			// Only sitesessionid and purchase_hash from s go into the request, under the same key
			// names.
			dic.Add("sitesessionid",s.sitesessionid);
			dic.Add("purchase_hash",s.purchase_hash);

			json_str = Json.Serialize(dic);
			return SendCall(json_str,PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTSHOW,GalbeliaPurchaseProductShowReceive);
		}

		/// <summary>
		/// Decodes the reply to a completed Galbelia purchase and passes it to
		/// onGalbeliaPurchaseProductComplete. The reply holds the granted rewards, updated coin
		/// balances, monthry_purchase totals, limit_currency and bonus timing.
		/// </summary>
		public int GalbeliaPurchaseProductCompleteReceive(string str)
		{
			// This receiver uses the same three-part split and failure gate as the listing
			// receiver, so a reply with only a header line reaches the callback undecoded.
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			var recv_data = new GalbeliaPurchaseProductCompleteReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				return onGalbeliaPurchaseProductComplete(recv_data);
			}

			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
                // Each reward element becomes one RewardInfo, including its nested card_skill_lv
                // array, in server order.
                var json_reward = (IList)json_dic["reward"];

                //ストリームに配列データが入っている
                if(json_reward != null && json_reward.Count > 0){
                    recv_data.reward = new RewardInfo[json_reward.Count];
                    for(int i=0;i<json_reward.Count;i++){
                        recv_data.reward[i] = new RewardInfo();
                        var json_reward_i = (IDictionary)json_reward[i];
                        {
                            recv_data.reward[i].type = Convert.ToInt32(json_reward_i["type"]);
                            recv_data.reward[i].num = Convert.ToInt32(json_reward_i["num"]);
                            recv_data.reward[i].reward_typeid = Convert.ToInt32(json_reward_i["reward_typeid"]);
                            recv_data.reward[i].card_lv = Convert.ToInt16(json_reward_i["card_lv"]);
                            recv_data.reward[i].card_fame = Convert.ToInt16(json_reward_i["card_fame"]);
                            recv_data.reward[i].card_love = Convert.ToInt32(json_reward_i["card_love"]);
                            var json_reward_i_card_skill_lv = (IList)json_reward_i["card_skill_lv"];
                            //ストリームに配列データが入っている
                            if(json_reward_i_card_skill_lv != null && json_reward_i_card_skill_lv.Count > 0){
                                recv_data.reward[i].card_skill_lv = new short[json_reward_i_card_skill_lv.Count];
                                for(int k=0;k<json_reward_i_card_skill_lv.Count;k++){
                                    // Each skill level goes through Convert.ToInt16, so a level of
                                    // 40000 would throw OverflowException.
                                    recv_data.reward[i].card_skill_lv[k] = Convert.ToInt16(json_reward_i_card_skill_lv[k]);
                                }
                            }
                        }
                    }
                }
			}

			// Missing balance keys become 0 through Convert.ToInt32, so a reply without coin_free
			// reports a free-coin balance of 0.
			recv_data.galbelia_coin = Convert.ToInt32(json_dic["galbelia_coin"]);
			recv_data.coin = Convert.ToInt32(json_dic["coin"]);
			recv_data.coin_free = Convert.ToInt32(json_dic["coin_free"]);

			{
				// These are the same two monthly totals as in the listing reply, read here after
				// the balances.
				var json_monthry_purchase = (IDictionary)json_dic["monthry_purchase"];
				recv_data.monthry_purchase.now_currency = Convert.ToInt32(json_monthry_purchase["now_currency"]);
				recv_data.monthry_purchase.max_currency = Convert.ToInt32(json_monthry_purchase["max_currency"]);
			}

			// limit_currency is a plain top-level int.
			recv_data.limit_currency = Convert.ToInt32(json_dic["limit_currency"]);

			{
				var json_bonus = (IDictionary)json_dic["bonus"];
				recv_data.bonus.bonus_end_time = Convert.ToInt32(json_bonus["bonus_end_time"]);
				recv_data.bonus.present_end_time = Convert.ToInt32(json_bonus["present_end_time"]);
				recv_data.bonus.info_url = (string)json_bonus["info_url"];
			}
			return onGalbeliaPurchaseProductComplete(recv_data);
		}

		/// <summary>
		/// The base callback returns 0, and a subclass overrides it to apply the rewards and
		/// balances of the completed purchase.
		/// </summary>
		protected virtual int onGalbeliaPurchaseProductComplete(GalbeliaPurchaseProductCompleteReceiveData r)
		{
			return 0;
		}

		/// <summary>
		/// Sends the completion request. product_id names the bought product, alongside the same
		/// session and hash fields the listing request sends.
		/// </summary>
		public int GalbeliaPurchaseProductCompleteSend(GalbeliaPurchaseProductCompleteSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// A null s still sends a request, with the body "{}".
			if(s==null){
				json_str = Json.Serialize(dic);
				return SendCall(json_str,PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTCOMPLETE,GalbeliaPurchaseProductCompleteReceive);
			}

			dic.Add("sitesessionid",s.sitesessionid);
			dic.Add("purchase_hash",s.purchase_hash);
			dic.Add("product_id",s.product_id);

			json_str = Json.Serialize(dic);
			return SendCall(json_str,PROTO_METHOD_DEF.SQMKPURCHASEPRODUCTCOMPLETE,GalbeliaPurchaseProductCompleteReceive);
		}

		/// <summary>
		/// Decodes a product listing whose elements are flat PurchaseProductInfo records, followed
		/// by bonus timing and the two coin balances. Unlike the Galbelia listing, this reply has
		/// no rewards, no monthly totals and no limit_currency.
		/// </summary>
		public int YahooPurchaseProductShowReceive(string str)
		{
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			var recv_data = new YahooPurchaseProductShowReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				return onYahooPurchaseProductShow(recv_data);
			}

			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
                var json_products = (IList)json_dic["products"];

                //ストリームに配列データが入っている
                if(json_products != null && json_products.Count > 0){
                    // The product record here is flat, and its fields sit directly on each
                    // element, unlike the Galbelia listing, which nests them under "product_base".
                    recv_data.products = new PurchaseProductInfo[json_products.Count];
                    for(int i=0;i<json_products.Count;i++){
                        recv_data.products[i] = new PurchaseProductInfo();
                        // Each element is one flat JSON object, so its ten fields are read
                        // directly from json_products_i.
                        var json_products_i = (IDictionary)json_products[i];
                        {
                            recv_data.products[i].productid = (string)json_products_i["productid"];
                            recv_data.products[i].product_name = (string)json_products_i["product_name"];
                            recv_data.products[i].service_type = Convert.ToInt32(json_products_i["service_type"]);
                            recv_data.products[i].product_type = Convert.ToInt32(json_products_i["product_type"]);
                            recv_data.products[i].product_type_id = Convert.ToInt32(json_products_i["product_type_id"]);
                            recv_data.products[i].product_type_num = Convert.ToInt32(json_products_i["product_type_num"]);
                            recv_data.products[i].free_product_type = Convert.ToInt32(json_products_i["free_product_type"]);
                            recv_data.products[i].free_product_type_num = Convert.ToInt32(json_products_i["free_product_type_num"]);
                            recv_data.products[i].free_product_bonus_num = Convert.ToInt32(json_products_i["free_product_bonus_num"]);
                            // price is converted like the other integers: a JSON 120 arrives as
                            // the int 120, with no scaling here.
                            recv_data.products[i].price = Convert.ToInt32(json_products_i["price"]);
                        }
                    }
                }
			}

			{
				// bonus is decoded before the balances here, with the same three fields as in the
				// other receivers.
				var json_bonus = (IDictionary)json_dic["bonus"];
				recv_data.bonus.bonus_end_time = Convert.ToInt32(json_bonus["bonus_end_time"]);
				recv_data.bonus.present_end_time = Convert.ToInt32(json_bonus["present_end_time"]);
				recv_data.bonus.info_url = (string)json_bonus["info_url"];
			}

			// Only coin and coin_free are read, and galbelia_coin is not part of this reply.
			recv_data.coin = Convert.ToInt32(json_dic["coin"]);
			recv_data.coin_free = Convert.ToInt32(json_dic["coin_free"]);
			return onYahooPurchaseProductShow(recv_data);
		}

		/// <summary>
		/// The base callback returns 0, and a subclass overrides it to use the listing.
		/// </summary>
		protected virtual int onYahooPurchaseProductShow(YahooPurchaseProductShowReceiveData r)
		{
			return 0;
		}

		public int YahooPurchaseProductShowSend(YahooPurchaseProductShowSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// With no send data, the body is "{}".
			if(s==null){
				json_str = Json.Serialize(dic);
				return SendCall(json_str,PROTO_METHOD_DEF.YAHOOPURCHASEPRODUCTSHOW,YahooPurchaseProductShowReceive);
			}

			json_str = string.Empty;
			return SendCall(json_str,PROTO_METHOD_DEF.YAHOOPURCHASEPRODUCTSHOW,YahooPurchaseProductShowReceive);
		}

		/// <summary>
		/// Decodes the Daltalor account listing, which has the same layout as the flat listing
		/// above: PurchaseProductInfo products, bonus timing, coin and coin_free.
		/// </summary>
		public int DaltalorAccountPurchaseProductShowReceive(string str)
		{
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			var recv_data = new DaltalorAccountPurchaseProductShowReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				return onDaltalorAccountPurchaseProductShow(recv_data);
			}

			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
                var json_products = (IList)json_dic["products"];

                //ストリームに配列データが入っている
                if(json_products != null && json_products.Count > 0){
                    // Elements map one to one onto the array, and each record's ten fields are
                    // copied the same way as in the flat listing above.
                    recv_data.products = new PurchaseProductInfo[json_products.Count];
                    for(int i=0;i<json_products.Count;i++){
                        recv_data.products[i] = new PurchaseProductInfo();
                        var json_products_i = (IDictionary)json_products[i];
                        {
                            recv_data.products[i].productid = (string)json_products_i["productid"];
                            recv_data.products[i].product_name = (string)json_products_i["product_name"];
                            recv_data.products[i].service_type = Convert.ToInt32(json_products_i["service_type"]);
                            recv_data.products[i].product_type = Convert.ToInt32(json_products_i["product_type"]);
                            recv_data.products[i].product_type_id = Convert.ToInt32(json_products_i["product_type_id"]);
                            recv_data.products[i].product_type_num = Convert.ToInt32(json_products_i["product_type_num"]);
                            recv_data.products[i].free_product_type = Convert.ToInt32(json_products_i["free_product_type"]);
                            recv_data.products[i].free_product_type_num = Convert.ToInt32(json_products_i["free_product_type_num"]);
                            recv_data.products[i].free_product_bonus_num = Convert.ToInt32(json_products_i["free_product_bonus_num"]);
                            recv_data.products[i].price = Convert.ToInt32(json_products_i["price"]);
                        }
                    }
                }
			}

			{
				// The bonus section is read without any per-field defaults beyond what Convert and
				// the string cast give: 0 for a missing number and null for a missing info_url.
				var json_bonus = (IDictionary)json_dic["bonus"];
				recv_data.bonus.bonus_end_time = Convert.ToInt32(json_bonus["bonus_end_time"]);
				recv_data.bonus.present_end_time = Convert.ToInt32(json_bonus["present_end_time"]);
				recv_data.bonus.info_url = (string)json_bonus["info_url"];
			}

			// coin and coin_free are top-level values here.
			recv_data.coin = Convert.ToInt32(json_dic["coin"]);
			recv_data.coin_free = Convert.ToInt32(json_dic["coin_free"]);
			return onDaltalorAccountPurchaseProductShow(recv_data);
		}

		/// <summary>
		/// The base callback returns 0, and a subclass overrides it to use the account listing.
		/// </summary>
		protected virtual int onDaltalorAccountPurchaseProductShow(DaltalorAccountPurchaseProductShowReceiveData r)
		{
			return 0;
		}

		public int DaltalorAccountPurchaseProductShowSend(DaltalorAccountPurchaseProductShowSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// With no send data, the body is "{}".
			if(s==null){
				json_str = Json.Serialize(dic);
				// The method id is PROTO_METHOD_DEF.SQEXACCOUNTPURCHASEPRODUCTSHOW, and replies go
				// back to DaltalorAccountPurchaseProductShowReceive.
				return SendCall(json_str,PROTO_METHOD_DEF.SQEXACCOUNTPURCHASEPRODUCTSHOW,DaltalorAccountPurchaseProductShowReceive);
			}

			json_str = string.Empty;
			return SendCall(json_str,PROTO_METHOD_DEF.SQEXACCOUNTPURCHASEPRODUCTSHOW,DaltalorAccountPurchaseProductShowReceive);
		}

		/// <summary>
		/// Decodes the purchase-info sync reply, which holds a purchase section with coin and
		/// coin_free followed by bonus timing, and passes it to onWebglPurchaseInfoSync.
		/// </summary>
		public int WebglPurchaseInfoSyncReceive(string str)
		{
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			var recv_data = new WebglPurchaseInfoSyncReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				return onWebglPurchaseInfoSync(recv_data);
			}

			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
				// Here the coin balances are nested under "purchase", not top-level as in the
				// listing replies, and they are written into recv_data.purchase.
				var json_purchase = (IDictionary)json_dic["purchase"];
				recv_data.purchase.coin = Convert.ToInt32(json_purchase["coin"]);
				recv_data.purchase.coin_free = Convert.ToInt32(json_purchase["coin_free"]);
			}

			{
				var json_bonus = (IDictionary)json_dic["bonus"];
				recv_data.bonus.bonus_end_time = Convert.ToInt32(json_bonus["bonus_end_time"]);
				recv_data.bonus.present_end_time = Convert.ToInt32(json_bonus["present_end_time"]);
				recv_data.bonus.info_url = (string)json_bonus["info_url"];
			}
			return onWebglPurchaseInfoSync(recv_data);
		}

		/// <summary>
		/// The base callback returns 0, and a subclass overrides it to refresh the balances it
		/// received.
		/// </summary>
		protected virtual int onWebglPurchaseInfoSync(WebglPurchaseInfoSyncReceiveData r)
		{
			return 0;
		}

		/// <summary>
		/// Requests the purchase-info sync and routes the reply to WebglPurchaseInfoSyncReceive.
		/// </summary>
		public int WebglPurchaseInfoSyncSend(WebglPurchaseInfoSyncSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// With no send data, the body is "{}".
			if(s==null){
				json_str = Json.Serialize(dic);
				return SendCall(json_str,PROTO_METHOD_DEF.WEBGLPURCHASEINFOSYNC,WebglPurchaseInfoSyncReceive);
			}

			json_str = string.Empty;
			return SendCall(json_str,PROTO_METHOD_DEF.WEBGLPURCHASEINFOSYNC,WebglPurchaseInfoSyncReceive);
		}

		/// <summary>
		/// Decodes the present box: current presents and past histories, both as PresentBoxInfo
		/// arrays in which each entry embeds one reward.
		/// </summary>
		public int PresentBoxShowReceive(string str)
		{
			var response_data = str.Split('\n');
			//公通部
			var com_res = response_data[0];
			//本文部
			var res_str = (response_data.Length>1) ? response_data[1] : string.Empty;
			//ポップアップ部
			var popup_str = (response_data.Length>2) ? response_data[2] : string.Empty;
			var recv_data = new PresentBoxShowReceiveData();
			
			//受信失敗
			if(CommonReceive(com_res)<0 || PopupReceive(popup_str)<0 || res_str.Length==0){
				return onPresentBoxShow(recv_data);
			}

			var json_dic = (System.Collections.IDictionary)Json.
                Deserialize(res_str);

			{
                var json_presents = (IList)json_dic["presents"];

                //ストリームに配列データが入っている
                if(json_presents != null && json_presents.Count > 0){
                    // Entries are kept in server order, one PresentBoxInfo per JSON element.
                    recv_data.presents = new PresentBoxInfo[json_presents.Count];
                    for(int i=0;i<json_presents.Count;i++){
                        recv_data.presents[i] = new PresentBoxInfo();
                        var json_presents_i = (IDictionary)json_presents[i];
                        {
                            // presentid is widened to long. add_elapsed_sec and limit_tm go
                            // through Convert.ToUInt32, which throws OverflowException for a
                            // negative value such as -1.
                            recv_data.presents[i].presentid = Convert.ToInt64(json_presents_i["presentid"]);
                            recv_data.presents[i].add_elapsed_sec = Convert.ToUInt32(json_presents_i["add_elapsed_sec"]);
                            recv_data.presents[i].limit_tm = Convert.ToUInt32(json_presents_i["limit_tm"]);
                            {
                                //reward
                                var json_reward = (IDictionary)json_presents_i["reward"];
                                recv_data.presents[i].reward.type = Convert.ToInt32(json_reward["type"]);
                                recv_data.presents[i].reward.num = Convert.ToInt32(json_reward["num"]);
                                recv_data.presents[i].reward.reward_typeid = Convert.ToInt32(json_reward["reward_typeid"]);
                                recv_data.presents[i].reward.card_lv = Convert.ToInt16(json_reward["card_lv"]);
                                recv_data.presents[i].reward.card_fame = Convert.ToInt16(json_reward["card_fame"]);
                                recv_data.presents[i].reward.card_love = Convert.ToInt32(json_reward["card_love"]);
                                var json_reward_card_skill_lv = (IList)json_reward["card_skill_lv"];
                                //ストリームに配列データが入っている
                                if(json_reward_card_skill_lv != null && json_reward_card_skill_lv.Count > 0){
                                    // The skill-level array is sized to the JSON count, and a
                                    // missing or empty list leaves reward.card_skill_lv as
                                    // constructed.
                                    recv_data.presents[i].reward.card_skill_lv = new short[json_reward_card_skill_lv.Count];
                                    for(int k=0;k<json_reward_card_skill_lv.Count;k++){
                                        recv_data.presents[i].reward.card_skill_lv[k] = Convert.ToInt16(json_reward_card_skill_lv[k]);
                                    }
                                }
                            }
                            recv_data.presents[i].comment = (string)json_presents_i["comment"];
                            // The two flags are converted to sbyte, so only values from -128 to
                            // 127 fit: 1 stays 1, while 128 throws OverflowException.
                            recv_data.presents[i].auto_fusion_used = Convert.ToSByte(json_presents_i["auto_fusion_used"]);
                            recv_data.presents[i].auto_loveup_used = Convert.ToSByte(json_presents_i["auto_loveup_used"]);
                        }
                    }
                }
			}

			{
                // Histories share the PresentBoxInfo layout and its decode with presents, but they
                // fill a separate array, so a present and a history entry never share an object.
                var json_histories = (IList)json_dic["histories"];

                //ストリームに配列データが入っている
                if(json_histories != null && json_histories.Count > 0){
                    recv_data.histories = new PresentBoxInfo[json_histories.Count];
                    for(int i=0;i<json_histories.Count;i++){
                        recv_data.histories[i] = new PresentBoxInfo();
                        var json_histories_i = (IDictionary)json_histories[i];
                        {
                            recv_data.histories[i].presentid = Convert.ToInt64(json_histories_i["presentid"]);
                            recv_data.histories[i].add_elapsed_sec = Convert.ToUInt32(json_histories_i["add_elapsed_sec"]);
                            recv_data.histories[i].limit_tm = Convert.ToUInt32(json_histories_i["limit_tm"]);
                            {
                                //reward
                                var json_reward = (IDictionary)json_histories_i["reward"];
                                // These are the same reward fields and conversions as for
                                // presents, including short for card_lv and card_fame.
                                recv_data.histories[i].reward.type = Convert.ToInt32(json_reward["type"]);
                                recv_data.histories[i].reward.num = Convert.ToInt32(json_reward["num"]);
                                recv_data.histories[i].reward.reward_typeid = Convert.ToInt32(json_reward["reward_typeid"]);
                                recv_data.histories[i].reward.card_lv = Convert.ToInt16(json_reward["card_lv"]);
                                recv_data.histories[i].reward.card_fame = Convert.ToInt16(json_reward["card_fame"]);
                                recv_data.histories[i].reward.card_love = Convert.ToInt32(json_reward["card_love"]);
                                var json_reward_card_skill_lv = (IList)json_reward["card_skill_lv"];
                                //ストリームに配列データが入っている
                                if(json_reward_card_skill_lv != null && json_reward_card_skill_lv.Count > 0){
                                    recv_data.histories[i].reward.card_skill_lv = new short[json_reward_card_skill_lv.Count];
                                    for(int k=0;k<json_reward_card_skill_lv.Count;k++){
                                        recv_data.histories[i].reward.card_skill_lv[k] = Convert.ToInt16(json_reward_card_skill_lv[k]);
                                    }
                                }
                            }
                            // comment is cast directly, so a missing comment is null.
                            recv_data.histories[i].comment = (string)json_histories_i["comment"];
                            recv_data.histories[i].auto_fusion_used = Convert.ToSByte(json_histories_i["auto_fusion_used"]);
                            recv_data.histories[i].auto_loveup_used = Convert.ToSByte(json_histories_i["auto_loveup_used"]);
                        }
                    }
                }
			}

			// Both lists are optional, so a body with neither key still reaches the callback with
			// both arrays as constructed.
			return onPresentBoxShow(recv_data);
		}

		/// <summary>
		/// The base callback returns 0, and a subclass overrides it to show presents and histories.
		/// </summary>
		protected virtual int onPresentBoxShow(PresentBoxShowReceiveData r)
		{
			return 0;
		}

		/// <summary>
		/// Requests the present box and routes the reply to PresentBoxShowReceive.
		/// </summary>
		public int PresentBoxShowSend(PresentBoxShowSendData s)
		{
			var dic = new Dictionary<string,object>();
			string json_str = null;

			// With no send data, the body is "{}".
			if(s==null){
				json_str = Json.Serialize(dic);
				return SendCall(json_str,PROTO_METHOD_DEF.PRESENTBOXSHOW,PresentBoxShowReceive);
			}

			json_str = string.Empty;
			return SendCall(json_str,PROTO_METHOD_DEF.PRESENTBOXSHOW,PresentBoxShowReceive);
		}
    }
}
