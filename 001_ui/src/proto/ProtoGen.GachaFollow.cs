/*
 * Client-side request and reply handling for a set of gacha and friend/follow calls, added to the
 * partial ProtoGen class. Each Send method copies the fields of its send-data object into a
 * string-keyed dictionary, serializes it with MiniJSON, and passes the JSON, a PROTO_METHOD_DEF
 * code and the matching Receive method to SendCall, returning whatever SendCall returns. Each
 * Receive method splits the reply text into a common line, a data line and a popup line, runs
 * CommonReceive and then PopupReceive, and parses the data line only when both succeed and the
 * line is non-empty. Parsed or not, the result (always null for unfollow) goes to a protected
 * virtual on-hook whose return value becomes the Receive method's result. The base hooks return 0,
 * so a subclass overrides them to act on replies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace proto {
// ProtoGen
//gachaitemplay
public partial class ProtoGen{
/// <summary>
/// Hook for the gacha item play reply; the base version ignores its argument and returns 0.
/// </summary>
protected virtual int onGachaItemPlay(GachaItemPlayReceiveData data){return 0;}
public int GachaItemPlaySend(GachaItemPlaySendData data_)
{
// Keys added to this dictionary become the JSON field names in the request body, so renaming one
// changes what is sent.
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
// A null argument still sends the request, with a body serialized from the empty dictionary, which
// MiniJSON writes as "{}". The call then carries no parameters at all.
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHAITEMPLAY,GachaItemPlayReceive);}
// The three values are added without checks; their runtime C# types decide how MiniJSON writes
// them (numbers stay numbers, strings are quoted, a null string becomes null).
dicSend.Add("itemid",data_.itemid);
dicSend.Add("play_count",data_.play_count);
dicSend.Add("gacha_hash",data_.gacha_hash);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHAITEMPLAY,GachaItemPlayReceive);

}
//gachaoddsshow
public int GachaOddsShowReceive(string receive)
{
// Split always yields at least one element, so index 0 always exists. For a reply such as
// "C\n{...}" there are two parts, and the missing popup part falls back to an empty string that is
// still handed to PopupReceive.
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
GachaOddsShowReceiveData value_data = new GachaOddsShowReceiveData();
// The || short-circuits: a negative CommonReceive result skips PopupReceive entirely. Either
// failure, or an empty data line, hands the hook the freshly constructed, unfilled object rather
// than null.
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onGachaOddsShow(value_data);}
// MiniJSON returns JSON objects as dictionaries and arrays as lists, which is why every nested
// read below is cast to IDictionary or IList.
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// A direct (string) cast throws InvalidCastException if odds_msg arrives as a number or object; a
// JSON null gives a null string.
value_data.odds_msg = (string)dicReceive["odds_msg"];
var lineup_infos = dicReceive["lineup_infos"] as IList;
// An array is allocated only for a non-empty list. An empty list, or a value that is not a list,
// leaves lineup_infos unassigned, so it keeps whatever GachaOddsShowReceiveData gives it on
// construction.
if(lineup_infos != null && lineup_infos.Count > 0){
value_data.lineup_infos = new GachaLineupOddsInfo[lineup_infos.Count];for(int i=0;i<lineup_infos.Count;i++){
value_data.lineup_infos[i] =new GachaLineupOddsInfo();
var data0= lineup_infos[i] as IDictionary;
value_data.lineup_infos[i].lineup_name = (string)data0["lineup_name"];
// Convert.ToInt32 accepts MiniJSON's long values and rounds doubles to the nearest integer. A null
// value becomes 0, and a value beyond the Int32 range throws OverflowException.
value_data.lineup_infos[i].select_num = System.Convert.ToInt32(data0["select_num"]);
var prize_list = data0["prize_list"] as IList;
if(prize_list != null && prize_list.Count > 0){
value_data.lineup_infos[i].prize_list = new GachaPrizeOddsInfo[prize_list.Count];for(int k=0;k<prize_list.Count;k++){
value_data.lineup_infos[i].prize_list[k] =new GachaPrizeOddsInfo();
var data1= prize_list[k] as IDictionary;
// Unlike the lists, the nested prize object is cast directly, so a prize that is not an object
// throws instead of being skipped.
IDictionary dic1 = (IDictionary)data1["prize"];
value_data.lineup_infos[i].prize_list[k].prize.type = System.Convert.ToInt32(dic1["type"]);
value_data.lineup_infos[i].prize_list[k].prize.num = System.Convert.ToInt32(dic1["num"]);
value_data.lineup_infos[i].prize_list[k].prize.reward_typeid = System.Convert.ToInt32(dic1["reward_typeid"]);
// card_lv and card_fame are narrowed to short. A value outside -32768..32767 throws
// OverflowException and aborts the whole parse, so the hook is never called.
value_data.lineup_infos[i].prize_list[k].prize.card_lv =System.Convert.ToInt16(dic1["card_lv"]);
value_data.lineup_infos[i].prize_list[k].prize.card_fame =System.Convert.ToInt16(dic1["card_fame"]);
value_data.lineup_infos[i].prize_list[k].prize.card_love = System.Convert.ToInt32(dic1["card_love"]);
// Skill levels form the third nesting level (lineup i, prize k, skill j). An empty skill list
// leaves card_skill_lv unassigned.
var card_skill_lv = dic1["card_skill_lv"] as IList;
if(card_skill_lv != null && card_skill_lv.Count > 0){
value_data.lineup_infos[i].prize_list[k].prize.card_skill_lv = new short[card_skill_lv.Count];for(int j=0;j<card_skill_lv.Count;j++){
value_data.lineup_infos[i].prize_list[k].prize.card_skill_lv[j] =System.Convert.ToInt16(card_skill_lv[j]);}}
// is_new and odds belong to the prize-list entry (data1), not to the nested prize dictionary.
// is_new is narrowed to sbyte, so values outside -128..127 throw.
value_data.lineup_infos[i].prize_list[k].is_new = System.Convert.ToSByte(data1["is_new"]);
value_data.lineup_infos[i].prize_list[k].odds = System.Convert.ToInt32(data1["odds"]);}}}}
return onGachaOddsShow(value_data);}
/// <summary>
/// Default odds hook; it ignores the parsed data and returns 0.
/// </summary>
protected virtual int onGachaOddsShow(GachaOddsShowReceiveData data_){return 0;}
public int GachaOddsShowSend(GachaOddsShowSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHAODDSSHOW,GachaOddsShowReceive);}
// gachaid and popupid are the only request fields for this call.
dicSend.Add("gachaid",data_.gachaid);
dicSend.Add("popupid",data_.popupid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHAODDSSHOW,GachaOddsShowReceive);

}
//gachaboxreset
public int GachaBoxResetReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
GachaBoxResetReceiveData value_data = new GachaBoxResetReceiveData();
// Same three-part reply handling and failure path as the odds reply above.
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onGachaBoxReset(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// The gacha entry is cast directly to IDictionary, so a non-object value throws. Every field below
// reads from this one dictionary.
IDictionary data_dic_ = (IDictionary)dicReceive["gacha"];
value_data.gacha.gachaid = System.Convert.ToInt32(data_dic_["gachaid"]);
value_data.gacha.gacha_name = (string)data_dic_["gacha_name"];
value_data.gacha.buymsg = (string)data_dic_["buymsg"];
value_data.gacha.submsg = (string)data_dic_["submsg"];
value_data.gacha.category_num = System.Convert.ToInt32(data_dic_["category_num"]);
value_data.gacha.order_num = System.Convert.ToInt32(data_dic_["order_num"]);
value_data.gacha.groupid = System.Convert.ToInt32(data_dic_["groupid"]);
// gacha_type and arthur_type are narrowed to sbyte, so a value outside -128..127 throws
// OverflowException.
value_data.gacha.gacha_type = System.Convert.ToSByte(data_dic_["gacha_type"]);
value_data.gacha.arthur_type = System.Convert.ToSByte(data_dic_["arthur_type"]);
// pay_type goes through its string form, so Enum.Parse accepts either a member name or a number. A
// JSON 2 becomes "2" and parses to the PAY_TYPE with underlying value 2, even if no member has
// that value, while an unrecognised name throws ArgumentException. The cast to int and back leaves
// the value unchanged.
value_data.gacha.pay_type = (PAY_TYPE)(int)System.Enum.Parse (typeof(PAY_TYPE), data_dic_["pay_type"].ToString());
value_data.gacha.pay_typeid = System.Convert.ToInt32(data_dic_["pay_typeid"]);
value_data.gacha.price = System.Convert.ToInt32(data_dic_["price"]);
value_data.gacha.card_num = System.Convert.ToInt32(data_dic_["card_num"]);
value_data.gacha.card_num_max = System.Convert.ToInt32(data_dic_["card_num_max"]);
value_data.gacha.play_count = System.Convert.ToInt32(data_dic_["play_count"]);
value_data.gacha.play_count_priority_price = System.Convert.ToInt32(data_dic_["play_count_priority_price"]);
value_data.gacha.play_count_1day = System.Convert.ToInt32(data_dic_["play_count_1day"]);
value_data.gacha.play_count_max = System.Convert.ToInt32(data_dic_["play_count_max"]);
value_data.gacha.play_count_1day_max = System.Convert.ToInt32(data_dic_["play_count_1day_max"]);
value_data.gacha.user_select_max = System.Convert.ToInt32(data_dic_["user_select_max"]);
// The is_ flags here are sbytes like the type fields above, so they keep the same -128..127 limit.
value_data.gacha.is_stepup_price = System.Convert.ToSByte(data_dic_["is_stepup_price"]);
value_data.gacha.is_daily_first = System.Convert.ToSByte(data_dic_["is_daily_first"]);
value_data.gacha.image_l_url = (string)data_dic_["image_l_url"];
value_data.gacha.image_s_url = (string)data_dic_["image_s_url"];
value_data.gacha.info_url = (string)data_dic_["info_url"];
// end_time is read as a 32-bit int, so any value beyond the Int32 range throws OverflowException.
value_data.gacha.end_time = System.Convert.ToInt32(data_dic_["end_time"]);
var gifts = data_dic_["gifts"] as IList;
if(gifts != null && gifts.Count > 0){
// Each gift holds its own rewards array, and each reward holds a skill-level array, giving three
// nested loops (i, k, j) like the odds parse. An empty gifts list leaves gacha.gifts unassigned.
value_data.gacha.gifts = new GachaGiftInfo[gifts.Count];for(int i=0;i<gifts.Count;i++){
value_data.gacha.gifts[i] =new GachaGiftInfo();
var data0= gifts[i] as IDictionary;
value_data.gacha.gifts[i].is_random = System.Convert.ToInt32(data0["is_random"]);
var rewards = data0["rewards"] as IList;
if(rewards != null && rewards.Count > 0){
value_data.gacha.gifts[i].rewards = new GachaGiftRewardInfo[rewards.Count];for(int k=0;k<rewards.Count;k++){
value_data.gacha.gifts[i].rewards[k] =new GachaGiftRewardInfo();
var data1= rewards[k] as IDictionary;
// is_empty belongs to the reward entry and is read before the nested reward object, which is then
// cast directly and throws if it is not an object.
value_data.gacha.gifts[i].rewards[k].is_empty = System.Convert.ToInt32(data1["is_empty"]);
IDictionary dic1 = (IDictionary)data1["reward"];
value_data.gacha.gifts[i].rewards[k].reward.type = System.Convert.ToInt32(dic1["type"]);
value_data.gacha.gifts[i].rewards[k].reward.num = System.Convert.ToInt32(dic1["num"]);
value_data.gacha.gifts[i].rewards[k].reward.reward_typeid = System.Convert.ToInt32(dic1["reward_typeid"]);
value_data.gacha.gifts[i].rewards[k].reward.card_lv =System.Convert.ToInt16(dic1["card_lv"]);
value_data.gacha.gifts[i].rewards[k].reward.card_fame =System.Convert.ToInt16(dic1["card_fame"]);
value_data.gacha.gifts[i].rewards[k].reward.card_love = System.Convert.ToInt32(dic1["card_love"]);
var card_skill_lv = dic1["card_skill_lv"] as IList;
if(card_skill_lv != null && card_skill_lv.Count > 0){
value_data.gacha.gifts[i].rewards[k].reward.card_skill_lv = new short[card_skill_lv.Count];for(int j=0;j<card_skill_lv.Count;j++){
value_data.gacha.gifts[i].rewards[k].reward.card_skill_lv[j] =System.Convert.ToInt16(card_skill_lv[j]);}}
}}}}
// These three fields follow the gifts block in code, but they read the same gacha dictionary, so
// where they sit does not change the result.
value_data.gacha.is_odds_view = System.Convert.ToSByte(data_dic_["is_odds_view"]);
value_data.gacha.stepup_count = System.Convert.ToInt32(data_dic_["stepup_count"]);
value_data.gacha.is_last_step = System.Convert.ToSByte(data_dic_["is_last_step"]);
return onGachaBoxReset(value_data);}
protected virtual int onGachaBoxReset(GachaBoxResetReceiveData data_){return 0;}
public int GachaBoxResetSend(GachaBoxResetSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHABOXRESET,GachaBoxResetReceive);}
// gachaid is the only request field; the reply is routed to GachaBoxResetReceive.
dicSend.Add("gachaid",data_.gachaid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHABOXRESET,GachaBoxResetReceive);

}
//gachaselectlineupshow
public int GachaSelectLineupShowReceive(string receive)
{
// The parse here and the one in GachaSelectedListShowReceive are the same line for line, apart
// from their data types and hook. A change to the lineup reply format therefore affects both.
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
GachaSelectLineupShowReceiveData value_data = new GachaSelectLineupShowReceiveData();
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onGachaSelectLineupShow(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// gachaid is taken from the reply itself, not from the request that produced it.
value_data.gachaid = System.Convert.ToInt32(dicReceive["gachaid"]);
var gacha_lineup_list = dicReceive["gacha_lineup_list"] as IList;
if(gacha_lineup_list != null && gacha_lineup_list.Count > 0){
value_data.gacha_lineup_list = new GachaLineupInfo[gacha_lineup_list.Count];for(int i=0;i<gacha_lineup_list.Count;i++){
value_data.gacha_lineup_list[i] =new GachaLineupInfo();
var data0= gacha_lineup_list[i] as IDictionary;
// Each lineup entry's prize is cast directly, so an entry whose prize is not an object throws and
// the hook is never reached.
IDictionary dic0 = (IDictionary)data0["prize"];
value_data.gacha_lineup_list[i].prize.type = System.Convert.ToInt32(dic0["type"]);
value_data.gacha_lineup_list[i].prize.num = System.Convert.ToInt32(dic0["num"]);
value_data.gacha_lineup_list[i].prize.reward_typeid = System.Convert.ToInt32(dic0["reward_typeid"]);
value_data.gacha_lineup_list[i].prize.card_lv =System.Convert.ToInt16(dic0["card_lv"]);
value_data.gacha_lineup_list[i].prize.card_fame =System.Convert.ToInt16(dic0["card_fame"]);
value_data.gacha_lineup_list[i].prize.card_love = System.Convert.ToInt32(dic0["card_love"]);
var card_skill_lv = dic0["card_skill_lv"] as IList;
if(card_skill_lv != null && card_skill_lv.Count > 0){
value_data.gacha_lineup_list[i].prize.card_skill_lv = new short[card_skill_lv.Count];for(int j=0;j<card_skill_lv.Count;j++){
value_data.gacha_lineup_list[i].prize.card_skill_lv[j] =System.Convert.ToInt16(card_skill_lv[j]);}}
// is_new sits on the lineup entry (data0) beside prize, and is narrowed to sbyte.
value_data.gacha_lineup_list[i].is_new = System.Convert.ToSByte(data0["is_new"]);
}}
return onGachaSelectLineupShow(value_data);}
protected virtual int onGachaSelectLineupShow(GachaSelectLineupShowReceiveData data_){return 0;}
public int GachaSelectLineupShowSend(GachaSelectLineupShowSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHASELECTLINEUPSHOW,GachaSelectLineupShowReceive);}
// gachaid is the only request field.
dicSend.Add("gachaid",data_.gachaid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHASELECTLINEUPSHOW,GachaSelectLineupShowReceive);

}
//gachaselectedlistshow
public int GachaSelectedListShowReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
GachaSelectedListShowReceiveData value_data = new GachaSelectedListShowReceiveData();
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onGachaSelectedListShow(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// Same parse as the select-lineup reply: gachaid from the reply, then one GachaLineupInfo per list
// entry, each with a prize and an is_new flag.
value_data.gachaid = System.Convert.ToInt32(dicReceive["gachaid"]);
var gacha_lineup_list = dicReceive["gacha_lineup_list"] as IList;
if(gacha_lineup_list != null && gacha_lineup_list.Count > 0){
value_data.gacha_lineup_list = new GachaLineupInfo[gacha_lineup_list.Count];for(int i=0;i<gacha_lineup_list.Count;i++){
value_data.gacha_lineup_list[i] =new GachaLineupInfo();
var data0= gacha_lineup_list[i] as IDictionary;
IDictionary dic0 = (IDictionary)data0["prize"];
value_data.gacha_lineup_list[i].prize.type = System.Convert.ToInt32(dic0["type"]);
value_data.gacha_lineup_list[i].prize.num = System.Convert.ToInt32(dic0["num"]);
value_data.gacha_lineup_list[i].prize.reward_typeid = System.Convert.ToInt32(dic0["reward_typeid"]);
value_data.gacha_lineup_list[i].prize.card_lv =System.Convert.ToInt16(dic0["card_lv"]);
value_data.gacha_lineup_list[i].prize.card_fame =System.Convert.ToInt16(dic0["card_fame"]);
value_data.gacha_lineup_list[i].prize.card_love = System.Convert.ToInt32(dic0["card_love"]);
var card_skill_lv = dic0["card_skill_lv"] as IList;
if(card_skill_lv != null && card_skill_lv.Count > 0){
value_data.gacha_lineup_list[i].prize.card_skill_lv = new short[card_skill_lv.Count];for(int j=0;j<card_skill_lv.Count;j++){
value_data.gacha_lineup_list[i].prize.card_skill_lv[j] =System.Convert.ToInt16(card_skill_lv[j]);}}
// An empty gacha_lineup_list leaves the array unassigned, so the hook gets the object with only
// gachaid set.
value_data.gacha_lineup_list[i].is_new = System.Convert.ToSByte(data0["is_new"]);
}}
return onGachaSelectedListShow(value_data);}
protected virtual int onGachaSelectedListShow(GachaSelectedListShowReceiveData data_){return 0;}
public int GachaSelectedListShowSend(GachaSelectedListShowSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHASELECTEDLISTSHOW,GachaSelectedListShowReceive);}
dicSend.Add("gachaid",data_.gachaid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.GACHASELECTEDLISTSHOW,GachaSelectedListShowReceive);

}
//friendsearch
public int FriendSearchReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
FriendSearchReceiveData value_data = new FriendSearchReceiveData();
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onFriendSearch(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
var user = dicReceive["user"] as IList;
if(user != null && user.Count > 0){
value_data.user = new FriendUserInfo[user.Count];for(int i=0;i<user.Count;i++){
value_data.user[i] =new FriendUserInfo();
var data0= user[i] as IDictionary;
value_data.user[i].userid = System.Convert.ToInt32(data0["userid"]);
value_data.user[i].name = (string)data0["name"];
// arthur_type, is_burst, deck_rank, state and the later flags are narrowed to sbyte, so any value
// outside -128..127 throws OverflowException.
value_data.user[i].arthur_type = System.Convert.ToSByte(data0["arthur_type"]);
value_data.user[i].is_burst = System.Convert.ToSByte(data0["is_burst"]);
value_data.user[i].lv = System.Convert.ToInt32(data0["lv"]);
value_data.user[i].deck_rank = System.Convert.ToSByte(data0["deck_rank"]);
value_data.user[i].state = System.Convert.ToSByte(data0["state"]);
value_data.user[i].leader_cardid = System.Convert.ToInt32(data0["leader_cardid"]);
value_data.user[i].leader_card_lv = System.Convert.ToInt32(data0["leader_card_lv"]);
value_data.user[i].leader_card_fame = System.Convert.ToInt32(data0["leader_card_fame"]);
// last_login_time is an int, so a value past Int32.MaxValue throws OverflowException like the
// other int reads.
value_data.user[i].last_login_time = System.Convert.ToInt32(data0["last_login_time"]);
// comment uses a direct string cast, so a JSON null gives null and a non-string value throws.
value_data.user[i].comment = (string)data0["comment"];
value_data.user[i].pvp_point = System.Convert.ToInt32(data0["pvp_point"]);
value_data.user[i].is_first_matching = System.Convert.ToSByte(data0["is_first_matching"]);
value_data.user[i].is_rookie_bonus = System.Convert.ToSByte(data0["is_rookie_bonus"]);
// deck_honorids is the only nested array in a user entry, and it stays unassigned when empty.
var deck_honorids = data0["deck_honorids"] as IList;
if(deck_honorids != null && deck_honorids.Count > 0){
value_data.user[i].deck_honorids = new int[deck_honorids.Count];for(int j=0;j<deck_honorids.Count;j++){
value_data.user[i].deck_honorids[j] = System.Convert.ToInt32(deck_honorids[j]);}}
}}
return onFriendSearch(value_data);}
protected virtual int onFriendSearch(FriendSearchReceiveData data_){return 0;}
public int FriendSearchSend(FriendSearchSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FRIENDSEARCH,FriendSearchReceive);}
// inviteid is the only request field.
dicSend.Add("inviteid",data_.inviteid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FRIENDSEARCH,FriendSearchReceive);

}
//followadd
public int FollowAddReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
FollowAddReceiveData value_data = new FollowAddReceiveData();
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onFollowAdd(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// request_userids is left unassigned when the list is empty. is_friend_full is read as an int
// whether or not the list is present.
var request_userids = dicReceive["request_userids"] as IList;
if(request_userids != null && request_userids.Count > 0){
value_data.request_userids = new int[request_userids.Count];for(int i=0;i<request_userids.Count;i++){
value_data.request_userids[i] =System.Convert.ToInt32(request_userids[i]);} }
value_data.is_friend_full = System.Convert.ToInt32(dicReceive["is_friend_full"]);
return onFollowAdd(value_data);}
protected virtual int onFollowAdd(FollowAddReceiveData data_){return 0;}
public int FollowAddSend(FollowAddSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWADD,FollowAddReceive);}
// A null or empty userids array omits the key entirely rather than sending an empty list, so the
// body becomes "{}", the same as for a null argument.
if(data_.userids != null && data_.userids.Length > 0){
// The list is put into the dictionary before it is filled. The dictionary holds the list
// reference, so the Adds that follow show up when it is serialized.
List<int> list0 = new List<int>(data_.userids.Length);dicSend.Add("userids",list0);for(int i=0;i<data_.userids.Length;i++)
list0.Add(data_.userids[i]);}
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWADD,FollowAddReceive);

}
//followunfollow
public int FollowUnFollowReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
// value_data stays null and the data line is never parsed. The hook therefore receives null on
// success and on failure alike, and an override cannot tell the outcome from its argument alone.
FollowUnFollowReceiveData value_data =null;
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onFollowUnFollow(value_data);}

return onFollowUnFollow(value_data);}
protected virtual int onFollowUnFollow(FollowUnFollowReceiveData data_){return 0;}
public int FollowUnFollowSend(FollowUnFollowSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWUNFOLLOW,FollowUnFollowReceive);}
// userid is the only request field.
dicSend.Add("userid",data_.userid);
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWUNFOLLOW,FollowUnFollowReceive);

}
//followofollowshow
public int FollowoFollowShowReceive(string receive)
{
string[] receives = receive.Split ('\n');
string data_common = receives [0];
string data_ = receives.Length>1 ? receives [1] : string.Empty;
string data_popup = receives.Length>2 ? receives [2] : string.Empty;
FollowoFollowShowReceiveData value_data = new FollowoFollowShowReceiveData();
if (CommonReceive (data_common) < 0 || PopupReceive(data_popup) < 0 || data_.Length == 0) {
return onFollowoFollowShow(value_data);}
var dicReceive = MiniJSON.Json.Deserialize (data_) as IDictionary;
// follow_max is read before the friends list and does not depend on it.
value_data.follow_max = System.Convert.ToInt32(dicReceive["follow_max"]);
// Friend entries use the same FriendUserInfo field mapping as FriendSearchReceive. The two blocks
// are copies, so parsing a new FriendUserInfo field means editing both.
var friends = dicReceive["friends"] as IList;
if(friends != null && friends.Count > 0){
value_data.friends = new FriendUserInfo[friends.Count];for(int i=0;i<friends.Count;i++){
value_data.friends[i] =new FriendUserInfo();
var data0= friends[i] as IDictionary;
value_data.friends[i].userid = System.Convert.ToInt32(data0["userid"]);
value_data.friends[i].name = (string)data0["name"];
value_data.friends[i].arthur_type = System.Convert.ToSByte(data0["arthur_type"]);
value_data.friends[i].is_burst = System.Convert.ToSByte(data0["is_burst"]);
value_data.friends[i].lv = System.Convert.ToInt32(data0["lv"]);
value_data.friends[i].deck_rank = System.Convert.ToSByte(data0["deck_rank"]);
value_data.friends[i].state = System.Convert.ToSByte(data0["state"]);
value_data.friends[i].leader_cardid = System.Convert.ToInt32(data0["leader_cardid"]);
value_data.friends[i].leader_card_lv = System.Convert.ToInt32(data0["leader_card_lv"]);
value_data.friends[i].leader_card_fame = System.Convert.ToInt32(data0["leader_card_fame"]);
value_data.friends[i].last_login_time = System.Convert.ToInt32(data0["last_login_time"]);
value_data.friends[i].comment = (string)data0["comment"];
value_data.friends[i].pvp_point = System.Convert.ToInt32(data0["pvp_point"]);
value_data.friends[i].is_first_matching = System.Convert.ToSByte(data0["is_first_matching"]);
value_data.friends[i].is_rookie_bonus = System.Convert.ToSByte(data0["is_rookie_bonus"]);
var deck_honorids = data0["deck_honorids"] as IList;
if(deck_honorids != null && deck_honorids.Count > 0){
// As in the friend search reply, an empty deck_honorids list leaves the field unassigned.
value_data.friends[i].deck_honorids = new int[deck_honorids.Count];for(int j=0;j<deck_honorids.Count;j++){
value_data.friends[i].deck_honorids[j] = System.Convert.ToInt32(deck_honorids[j]);}}
}}
return onFollowoFollowShow(value_data);}
protected virtual int onFollowoFollowShow(FollowoFollowShowReceiveData data_){return 0;}
public int FollowoFollowShowSend(FollowoFollowShowSendData data_)
{
Dictionary<string, object> dicSend = new Dictionary<string, object>();
string jsonSend = null;
// With a null argument the body is the serialized empty dictionary, "{}".
if(data_==null){
jsonSend = MiniJSON.Json.Serialize(dicSend);
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWOFOLLOWSHOW,FollowoFollowShowReceive);}
jsonSend = string.Empty;
return SendCall(jsonSend,PROTO_METHOD_DEF.FOLLOWOFOLLOWSHOW,FollowoFollowShowReceive);

}
} // ProtoGen
 } // namespace proto
