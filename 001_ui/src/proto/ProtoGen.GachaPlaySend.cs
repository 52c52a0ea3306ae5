/*
 * Builds the JSON request for a gacha play call and sends it through SendCall, with
 * GachaPlay2Receive as the response callback and SendCall's result returned. A null parameter
 * sends an empty JSON object. Otherwise the fields are copied into a dictionary, the lineup
 * entries and their skill levels become nested lists, and the whole thing is serialized with
 * MiniJSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;


namespace proto
{
    public partial class ProtoGen
    {
        /// <summary>
        /// Overridable hook; the base version ignores the data and returns 0.
        /// </summary>
        protected virtual int onGachaPlay2(GachaPlay2ReceiveData res)  {return 0;}
        public int GachaPlay2Send(GachaPlay2SendData param)
        {   
            Dictionary<string, object> kVars = new Dictionary<string, object>();
            string jsData = null;
            if(param == null)
            {
                jsData = Json.Serialize(kVars);
                return SendCall(jsData, PROTO_METHOD_DEF.GACHAPLAY2, GachaPlay2Receive);
            }
            
            kVars.Add("gachaid", param.gachaid);
            // pay_type is converted to an int, so it is stored as a number rather than as its own
            // type.
            kVars.Add("pay_type", Convert.ToInt32(param.pay_type) );
            kVars.Add("gacha_hash", param.gacha_hash);
            // A null or empty lineup leaves out the select_lineup_list key entirely instead of
            // sending an empty array.
            if(param.select_lineup_list != null && param.select_lineup_list.Length > 0)
            {
                List<object> arrStruct;
                arrStruct = new List<object>(param.select_lineup_list.Length);
                // The list is added before it is filled. This works because the dictionary holds
                // the list by reference, so later additions still appear.
                kVars.Add("select_lineup_list", arrStruct);
                for(int i=0; i<param.select_lineup_list.Length; i++)
                {
                    Dictionary<string, object> sData = new Dictionary<string, object>();
                    arrStruct.Add(sData);
                    sData.Add("type", param.select_lineup_list[i].type);
                    sData.Add("num", param.select_lineup_list[i].num);
                    sData.Add("reward_typeid", param.select_lineup_list[i].reward_typeid);
                    sData.Add("card_lv", param.select_lineup_list[i].card_lv);
                    sData.Add("card_fame", param.select_lineup_list[i].card_fame);
                    sData.Add("card_love", param.select_lineup_list[i].card_love);
                    // Skill levels follow the same rule: a null or empty array omits card_skill_lv
                    // for that entry.
                    if(param.select_lineup_list[i].card_skill_lv != null && param.select_lineup_list[i].card_skill_lv.Length > 0) 
                    {
                        List<Int16> arrPrims;
                        arrPrims = new List<Int16>(param.select_lineup_list[i].card_skill_lv.Length);
                        sData.Add("card_skill_lv", arrPrims);
                        for(int k=0; k<param.select_lineup_list[i].card_skill_lv.Length; k++)
                        {
                            arrPrims.Add(param.select_lineup_list[i].card_skill_lv[k]);
                        }
                    }
                }
            }   
            // popupid is added whenever param is non-null, whether or not a lineup was sent.
            kVars.Add("popupid", param.popupid);
            jsData = Json.Serialize(kVars);
            return SendCall(jsData, PROTO_METHOD_DEF.GACHAPLAY2, GachaPlay2Receive);
        }  
    
    }
}
