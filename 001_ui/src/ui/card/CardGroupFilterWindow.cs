/*
 * Runs the card group filter dialog: the user picks one category, then toggles any number of
 * groups inside it, and the result comes back by callback. A static instance, set in Awake and
 * cleared in OnDestroy, is how list items read the selection (isSelectCategory, isSelectGroup) and
 * report clicks (notifySelectCategory, notifySelectGroup). Open(list) copies the incoming ids into
 * a working list and a snapshot; decide hands back the working list and cancel hands back the
 * snapshot. DoOpen builds the category list, then the group list for the current category, then
 * redraws both.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;

namespace ui.card {
    public class CardGroupFilterWindow : ui.cmn.CmnWindowBase {

        [SerializeField] private DynamicList m_category_list;
        [SerializeField] private CardGroupList m_group_list;


        public static CardGroupFilterWindow instance {
            get; private set;
        }

        public int category_id {
            get { return this.m_category_id; }
        }

        /// <summary>
        /// Every Open(list) resets this to CATEGORY_ALL_ID, so a reopened dialog starts on the
        /// all-categories entry.
        /// </summary>
        private int m_category_id = CardGroupDataContainer.CATEGORY_ALL_ID;

        private List<int> m_group_id_list = new List<int>();
        /// <summary>
        /// Copy of the ids the dialog was opened with, returned unchanged on cancel.
        /// </summary>
        private List<int> m_last_group_id_list = new List<int>();

        private System.Action<List<int>> m_decide_cb;
        private System.Action<List<int>> m_cancel_cb;



        //---------------------------------.
        protected override void Awake() {
            instance = this;
            base.Awake();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            instance = null;
        }


        public void Open( List<int> group_id_arr ) {
            this.m_category_id = CardGroupDataContainer.CATEGORY_ALL_ID;
            this.m_group_id_list.Clear();
            this.m_last_group_id_list.Clear();
            // A null or empty list leaves both lists empty.
            if( group_id_arr != null && group_id_arr.Count > 0 ) {
                this.m_group_id_list.AddRange( group_id_arr );
                this.m_last_group_id_list.AddRange( group_id_arr );
            }

            Open();
        }

        public void setDecideCB( System.Action<List<int>> callback ) {
            this.m_decide_cb = callback;
        }
        public void setCancelCB( System.Action<List<int>> callback ) {
            this.m_cancel_cb = callback;
        }

        public bool isSelectCategory( int category_id ) {
            return this.m_category_id == category_id;
        }
        public bool isSelectGroup( int group_id ) {
            return this.m_group_id_list.Contains( group_id );
        }



        //---------------------------------.
        protected override void DoOpen() {
            createCategoryList();
            createGroupList();
            applySelect();

            base.DoOpen();
        }


        void onDecide() {
            if( this.m_decide_cb != null ) {
                // The field is cleared before the call, so each callback fires only once. The
                // callee receives the window's own list, which the next Open clears.
                System.Action<List<int>> func = this.m_decide_cb;
                this.m_decide_cb = null;
                func( this.m_group_id_list );
            }
            Close();
        }
        void onCancel() {
            if( this.m_cancel_cb != null ) {
                System.Action<List<int>> func = this.m_cancel_cb;
                this.m_cancel_cb = null;
                func( this.m_last_group_id_list );
            }
            Close();
        }

        void onAllOff() {
            this.m_group_id_list.Clear();
            this.applySelect();
        }


        public void notifySelectCategory( int category_id ) {
            if( this.isSelectCategory( category_id ) ) {
                return;
            }

            // A new category means a different set of groups. The group list is therefore rebuilt
            // and jumped back to its first item before both lists redraw.
            m_category_id = category_id;
            this.createGroupList();

            this.applySelect();
        }

        public void notifySelectGroup( int group_id ) {
            // Adding a group whose deck_limit_bossid is non-zero first clears the whole selection
            // and redraws the group items, so that group ends up as the only selection. Removing a
            // group just drops its id and redraws nothing; the clicked item updates itself
            // afterwards.
            if( this.m_group_id_list.Contains( group_id ) == false ) {
                CardGroupCsvData group_d = TSingleton<CardGroupDataContainer>.instance.getGroupCsvData( group_id );
                if( group_d != null ) {
                    if( group_d.deck_limit_bossid != 0 ) {
                        this.m_group_id_list.Clear();
                        this.m_group_list.updateItems();
                    }
                }

                this.m_group_id_list.Add( group_id );
            } else {
                this.m_group_id_list.Remove( group_id );
            }
        }


        void createCategoryList() {
            int count = TSingleton<CardGroupDataContainer>.instance.masterCategoryData.Count;
            this.m_category_list.setItemCount( count, count );
            this.m_category_list.setItemIndex( 0, false );
        }


        void createGroupList() {
            CardGroupCsvData[] group_d_arr = TSingleton<CardGroupDataContainer>.instance.getGroupCsvDatas( m_category_id );

            this.m_group_list.setItemCount( group_d_arr.Length );
            this.m_group_list.setItemIndex( 0, false );
        }


        void applySelect() {
            this.m_category_list.updateItems();
            this.m_group_list.updateItems();
        }


        protected override bool IsCanOpen() {
            return TSingleton<CardGroupDataContainer>.instance != null;
        }
    }
}
