/*
 * Lets the player choose a costume for one Arthur type and saves the choice when the window
 * closes. open() makes sure costume data is loaded and sends a costume list request. onCostumeShow
 * receives the list, builds it with one extra leading entry for no costume, preselects the
 * avatar's current costume and opens the window. Each selection updates favorite_ali_idx, the
 * title and the large preview. DoClose sends the new choice only if it differs from the first
 * selection.
 */
using System;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnModelChangeWindow: CmnWindowBase
    {
        /// <summary>
        /// Set in DoInitialize and cleared in DoDestroy, so instance is null outside the window's
        /// lifetime.
        /// </summary>
        protected static CmnModelChangeWindow m_instance;

        [SerializeField]
        protected UILabel m_title_text;
        [SerializeField]
        protected DynamicList m_model_list;
        [SerializeField]
        protected CmnModelChangeTex m_select_model_tex;

        protected proto.CostumeShowReceiveData m_show_data;
        protected int m_first_select_idx;

        public static CmnModelChangeWindow instance { get { return m_instance; } }

        public ARTHUR_TYPE at_type { get; protected set; }
        public int favorite_ali_idx { get; protected set; }

        public override string InAnimationName() {
            return "Cmn_ModelChange_Pop_In_00";
        }

        public override string OutAnimationName() {
            return "Cmn_ModelChange_Pop_Out_00";
        }

        protected override bool DoInitialize() {
            m_instance = this;
            return base.DoInitialize();
        }

        protected override void DoDestroy()
        {
            base.DoDestroy();
            m_instance = null;
        }

        protected override void DoClose() {
            // Closing without changing the choice sends nothing; choosing entry 0 sends costume id
            // 0.
            if (m_first_select_idx != favorite_ali_idx) {
                var csv = this.geCostumeData(this.favorite_ali_idx);
                var data = new proto.CostumeSetSendData();
                data.arthur_type = (SByte)at_type;
                data.costumeid = ((csv != null) ? csv.id : 0);

                proto_cl.ProtoMgr.instance.CostumeSetSend(data);
            }
        }

        public void open(ARTHUR_TYPE at_type) {
            if (at_type == ARTHUR_TYPE.NULL) {
                return;
            }

            this.at_type = at_type;

            if (TSingleton<CostumeContainer>.instance == null || !TSingleton<CostumeContainer>.instance.initialized) {
                // The screen wall covers the UI while costume data loads and is removed before the
                // list request goes out.
                TSingleton<ScreenEffectMgr>.instance.createWall();
                TSingleton<CostumeContainer>.instance.initialize((_initialized)=> {
                    TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                    proto_cl.ProtoMgr.instance.CostumeShowSend(new proto.CostumeShowSendData());
                });
            }
            else {
                proto_cl.ProtoMgr.instance.CostumeShowSend(new proto.CostumeShowSendData());
            }
        }

        public CostumeCsvData geCostumeData(int ali_idx) {
            if (TSingleton<CostumeContainer>.instance == null) {
                return null;
            }
            if (!TSingleton<CostumeContainer>.instance.initialized) {
                return null;
            }

            // List indexes are offset by one because entry 0 is no costume. With costumeids [7,
            // 9], entry 2 returns data for costume 9. Zero, negative or out-of-range indexes give
            // null.
            var idx = ali_idx - 1;
            if (0 < ali_idx && m_show_data != null && m_show_data.costumeids != null && idx < m_show_data.costumeids.Length) {
                var costumeid = m_show_data.costumeids[idx];
                return TSingleton<CostumeContainer>.instance.getData(costumeid);
            }

            return null;
        }

        public void onCostumeShow(proto.CostumeShowReceiveData data, proto.CommonReceiveData com_data) {
            // Resetting to -1 makes the notifySelectModel call below run even when the first
            // selection equals the previous one.
            this.favorite_ali_idx = -1;
            m_show_data = data;

            int item_cnt = 1 + ((m_show_data != null && m_show_data.costumeids != null) ? m_show_data.costumeids.Length : 0);

            this.gameObject.SetActive(true);
            m_model_list.setItemCount(item_cnt);

            m_first_select_idx = 0;
            var mgr = TSingleton<CardMgr>.instance;
            if (mgr != null && mgr.cardshow_data.avatars != null && 0 < mgr.cardshow_data.avatars.Length) {
                // The avatar for this Arthur type is at index type minus 1, and its costume is
                // searched in the received list. A costume not in the list leaves entry 0
                // selected.
                var idx = ((int)this.at_type - 1);
                var data_1 = ((idx < mgr.cardshow_data.avatars.Length) ? mgr.cardshow_data.avatars[idx] : null);
                if (data_1 != null && data_1.costumeid != 0 && m_show_data != null && m_show_data.costumeids != null) {
                    for (int i = 0; i < m_show_data.costumeids.Length; ++i) {
                        if (data_1.costumeid == m_show_data.costumeids[i]) {
                            m_first_select_idx = i + 1;
                            break;
                        }
                    }
                }
            }

            m_model_list.setItemIndex(m_first_select_idx, false);
            this.notifySelectModel(m_first_select_idx);

            this.Open();
        }

        public void notifySelectModel(int ali_idx) {
            if (this.favorite_ali_idx == ali_idx) {
                return;
            }
            
            this.favorite_ali_idx = ali_idx;

            var csv = this.geCostumeData(ali_idx);
            if (csv != null) {
                m_title_text.text = csv.name;
            }
            else {
                // Entry 0 has no costume data, so the title falls back to a STORY string picked by
                // the Arthur type.
                m_title_text.text = StrTable.getString(StrTable.MAIN_ID.STORY, 1, (int)this.at_type - 1);
            }

            m_select_model_tex.setImage(((csv != null) ? csv.pict_id : 0), this.at_type);

            m_model_list.updateItems();
        }

        private void onCloseButton()
        {
            this.Close();
        }
    }
}
