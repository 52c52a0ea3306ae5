using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

// auto generated.
// DO NOT EDIT BY HAND.

namespace proto {
public partial class ProtoGen
{
  //=========================================
  // stock_type: shop商品のstockの種類 デイリー/マンスリー/ウィークリー/ローテーション/トータルセール
  // is_feature: ピックアップかどうか
  //
  // 通信回数短縮の為、response にイベントショップ、各lineup情が全て含まれます。
  // lineup／stockが存在しない、lineupが表示期間外だった場合は lineups(stocks)はnullもしくは 要素数０が戻ります。
  public int EventShopBuyReceive(string response) {
    string[] lines  = response.Split('\n');
    string receiveStatusStr = lines[0];
    string receiveDataStr = lines.Length > 1 ? lines[1] : string.Empty;
    string responsePopup = lines.Length > 2 ? lines[2] : string.Empty;
    EventShopBuyReceiveData recvData = new EventShopBuyReceiveData();

    int commonRet = CommonReceive(receiveStatusStr);
    int popupRet = PopupReceive(responsePopup);
    //エラーページを見ている状態
    if(commonRet < 0 || popupRet < 0 || receiveDataStr.Length == 0) {
      return onEventShopBuy(recvData);
    }
    var jsonReceived = (IDictionary)Json.Deserialize(receiveDataStr);
    recvData.res_code =  System.Convert.ToInt32(jsonReceived["res_code"])  ;
    recvData.res_str =  (string)jsonReceived["res_str"]  ;
    var r0 = (IDictionary)jsonReceived["use_item"];
    recvData.use_item.itemid =  System.Convert.ToInt32(r0["itemid"])  ;
    recvData.use_item.num =  System.Convert.ToInt32(r0["num"])  ;
    recvData.use_item.limit_time =  System.Convert.ToInt32(r0["limit_time"])  ;
    var r2 = (IDictionary)r0["exchange"];
    recvData.use_item.exchange.is_appear_event =  System.Convert.ToSByte(r2["is_appear_event"])  ;
    recvData.use_item.exchange.eventid =  System.Convert.ToInt32(r2["eventid"])  ;
    recvData.use_item.exchange.need_num =  System.Convert.ToInt32(r2["need_num"])  ;
    var r4 = (IDictionary)r2["reward"];
    recvData.use_item.exchange.reward.type =  System.Convert.ToInt32(r4["type"])  ;
    recvData.use_item.exchange.reward.num =  System.Convert.ToInt32(r4["num"])  ;
    recvData.use_item.exchange.reward.reward_typeid =  System.Convert.ToInt32(r4["reward_typeid"])  ;
    recvData.use_item.exchange.reward.card_lv =  System.Convert.ToInt16(r4["card_lv"])  ;
    recvData.use_item.exchange.reward.card_fame =  System.Convert.ToInt16(r4["card_fame"])  ;
    recvData.use_item.exchange.reward.card_love =  System.Convert.ToInt32(r4["card_love"])  ;
    var r8 = (IList)r4["card_skill_lv"];
    if(r8 != null && r8.Count > 0) {
      var r9 = new short[r8.Count];
      for(int i=0; i<r8.Count; i++){
        r9[i] = System.Convert.ToInt16(r8[i]);
      }
      recvData.use_item.exchange.reward.card_skill_lv = r9;
    }
    recvData.buy_lineup_name =  (string)jsonReceived["buy_lineup_name"]  ;
    recvData.buy_price =  System.Convert.ToInt32(jsonReceived["buy_price"])  ;
    var r13 = (IList)jsonReceived["shops"];
    if(r13 != null && r13.Count > 0) {
      var r14 = new EventShopInfo[r13.Count];
      for(int i=0; i<r13.Count; i++){
        r14[i] = new EventShopInfo();
        var r15 = (IDictionary)r13[i];
        r14[i].eventid =  System.Convert.ToInt32(r15["eventid"])  ;
        r14[i].point_itemid =  System.Convert.ToInt32(r15["point_itemid"])  ;
        r14[i].point_item_num =  System.Convert.ToInt32(r15["point_item_num"])  ;
        var r19 = (IList)r15["lineups"];
        if(r19 != null && r19.Count > 0) {
          var r20 = new EventShopLineupInfo[r19.Count];
          for(int ii=0; ii<r19.Count; ii++){
            r20[ii] = new EventShopLineupInfo();
            var r21 = (IDictionary)r19[ii];
            r20[ii].event_shop_lineupid =  System.Convert.ToInt32(r21["event_shop_lineupid"])  ;
            r20[ii].lineup_name =  (string)r21["lineup_name"]  ;
            r20[ii].image_url =  (string)r21["image_url"]  ;
            r20[ii].price =  System.Convert.ToInt32(r21["price"])  ;
            r20[ii].stock_num =  System.Convert.ToInt32(r21["stock_num"])  ;
            r20[ii].stock_remain_num =  System.Convert.ToInt32(r21["stock_remain_num"])  ;
            r20[ii].stock_type =  System.Convert.ToSByte(r21["stock_type"])  ;
            r20[ii].is_feature =  System.Convert.ToSByte(r21["is_feature"])  ;
          }
          r14[i].lineups = r20;
        }
      }
      recvData.shops = r14;
    }
    return onEventShopBuy(recvData);
  }

  protected virtual int onEventShopBuy( EventShopBuyReceiveData recvData ) { return 0; }

  //========================================
  // buy_price = use_item.exchange.reward.type = カードだった場合の ichi 値
  // buy_price = use_item.exchange.reward.type != カードだった場合の box 値
  public int EventShopBuySend( EventShopBuySendData sendData ) {
    var jsonToSend = new Dictionary<string, object>();

    string sendStr = null;
    if(sendData == null) {
      sendStr = Json.Serialize(jsonToSend);
      return SendCall(sendStr, PROTO_METHOD_DEF.EVENTSHOPBUY, EventShopBuyReceive);
    }

    jsonToSend.Add("event_shop_lineupid", sendData.event_shop_lineupid);
    sendStr = Json.Serialize(jsonToSend);
    return SendCall(sendStr, PROTO_METHOD_DEF.EVENTSHOPBUY, EventShopBuyReceive);
  }
};

}
