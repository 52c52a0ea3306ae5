/*
 * Shows one story row of the main story list. The row's data is read from StoryMgr.MainShowData at
 * part StoryMenu.StoryPartIndex, section MainSectionIndex and story m_index. updateItem fills the
 * title and the battle, lock and new markers. Click and select set MainStoryIndex and call
 * StoryMenu.StoryPanelClick. PanelSelect sets the button sprite suffix and updates the log image
 * for the selected row. The lock button loads a common window asynchronously, and that window
 * shows the story's unlock text.
 */
using UnityEngine;
using ui.common;
using ui.cmn;

namespace ui.story
{
    public class MainStorySubListItem : DynamicPickerItem
    {

        [SerializeField]
        private UILabel m_subtitle_lbl;

        [SerializeField]
        private UISprite m_battle_icon;

        [SerializeField]
        private UISprite m_panel_btn_icon;

        [SerializeField]
        private GameObject LockBtn;

        [SerializeField]
        private GameObject New_icon;

        /// <summary>
        /// Lock window most recently created for this row; OnDestroy removes it together with the
        /// row.
        /// </summary>
        private GameObject LockInfoWindow;


        /////////////////////////////////////////////////
        /// 削除処理.
        /////////////////////////////////////////////////
        protected override void OnDestroy()
        {
            // Unity's null check treats an already destroyed window as null, so a window closed by
            // its own button is skipped here.
            if (LockInfoWindow != null)
            {
                Destroy(LockInfoWindow);
                LockInfoWindow = null;
            }

            base.OnDestroy();

        }

        /////////////////////////////////////////////////
        /// 通知処理.
        /////////////////////////////////////////////////
        public override void notifyClick (bool a)
		{
			base.notifyClick (a);

			// Sound and StoryPanelClick run only for a true argument; PanelSelect refreshes the
			// sprite either way.
			if (a)
			{
				Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
				TSingleton<StoryMgr>.instance.MainStoryIndex = m_index;
				TSceneBaseBehaviourSingleton<StoryMenu>.instance.StoryPanelClick();
			}

			PanelSelect();
		}

        public override void notifySelect(bool a)
        {
            base.notifySelect(a);

            if (a)
            {
                StoryMgr mgr = TSingleton<StoryMgr>.instance;
                mgr.MainStoryIndex = m_index;
                TSceneBaseBehaviourSingleton<StoryMenu>.instance.StoryPanelClick();
            }

            PanelSelect();
        }

        protected override bool updateItem()
        {
            int nSlPartNo = TSceneBaseBehaviourSingleton<StoryMenu>.instance.StoryPartIndex;

            StoryMgr mgr = TSingleton<StoryMgr>.instance;
            int nSectionNo = mgr.MainSectionIndex;
            proto.StoryMainShowReceiveData receiveData = mgr.MainShowData;

            // Rows past the section's story count return false; MainShowData and the part and
            // section indices must already be valid.
            if (m_index >= receiveData.parts[nSlPartNo].sections[nSectionNo].stories.Length)
            {
                return (false);
            }


            proto.StoryMainInfo data = receiveData.parts[nSlPartNo].sections[nSectionNo].stories[m_index];

            m_subtitle_lbl.text = data.title;
            SetBattleLavel(data);
            SetLockLavel(data);
            SetNewIcon(data);
            PanelSelect();

            return (true);
        }

        private void PanelSelect()
        {
            int nSlPartNo = TSceneBaseBehaviourSingleton<StoryMenu>.instance.StoryPartIndex;

            StoryMgr mgr = TSingleton<StoryMgr>.instance;
            int nSectionNo = mgr.MainSectionIndex;
            proto.StoryMainShowReceiveData receiveData = mgr.MainShowData;

            if (m_index >= receiveData.parts[nSlPartNo].sections[nSectionNo].stories.Length)
            {
                return;
            }

            proto.StoryMainInfo data = receiveData.parts[nSlPartNo].sections[nSectionNo].stories[m_index];

            // Only the selected row updates the log image, passing its section and story index.
            if(isSelectItem())
            {
                TMonoBehaviourSingleton<StMainSl_LogImgBase>.instance.SetLogStory(nSectionNo, m_index, false);
            }

            // Replaces the sprite name's last two characters with a two-digit state, so the name
            // must end in such a suffix. A locked row gets 02 and stops here. Otherwise the next
            // format gives 01 when selected and 00 when not, so Btn_00 on a selected unlocked row
            // ends as Btn_01.
            m_panel_btn_icon.spriteName = string.Format("{0}{1:d2}", m_panel_btn_icon.spriteName.Substring(0, m_panel_btn_icon.spriteName.Length - 2), StoryMainInfoEx.IsLock(data) ? 2 : 0);
     
            if(StoryMainInfoEx.IsLock(data))
            {
                return;
            }

            m_panel_btn_icon.spriteName = string.Format("{0}{1:d2}", m_panel_btn_icon.spriteName.Substring(0, m_panel_btn_icon.spriteName.Length - 2), isSelectItem() ? 1 : 0);

        }

        //////////////////////////////////////////////////
        /// イベント.
        //////////////////////////////////////////////////
        public void OnLockBtn()
        {

            // Each press starts a new load; onLockWindowComplete receives the created window.
            UIMgr.create2DAsync("Cmn_Window06", Global.getAnchor(Global.ANCHOR.C).transform, onLockWindowComplete, this);

        }


        //////////////////////////////////////////////////
        /// ユーティリティ.
        //////////////////////////////////////////////////
        private void SetBattleLavel(proto.StoryMainInfo a_data)
        {
            m_battle_icon.gameObject.SetActive(StoryMainInfoEx.HasBattle(a_data));
        }

        private void SetLockLavel(proto.StoryMainInfo a_data)
        {
            LockBtn.SetActive(StoryMainInfoEx.IsLock(a_data));
        }

        private void SetNewIcon(proto.StoryMainInfo a_data)
        {
            New_icon.SetActive(StoryMainInfoEx.IsNew(a_data));
        }

        /// <summary>
        /// ロック解除条件ウィンドウ作成完了.
        /// </summary>
        /// <param name="a_window">ウィンドウ.</param>
        private void onLockWindowComplete(GameObject a_window)
        {

            int nSlPartNo = TSceneBaseBehaviourSingleton<StoryMenu>.instance.StoryPartIndex;

            // Overwrites any earlier window reference, so OnDestroy reaches only the latest
            // window.
            LockInfoWindow = a_window;
            if (LockInfoWindow == null)
            {
                return;
            }

            ui.cmn.CmnWindow06 cmnWindow = LockInfoWindow.GetComponent<ui.cmn.CmnWindow06>();
            if (cmnWindow == null)
            {
                GameObject.Destroy(LockInfoWindow);
                return;
            }

            StoryMgr mgr = TSingleton<StoryMgr>.instance;
            int nSectionNo = mgr.MainSectionIndex;
            proto.StoryMainShowReceiveData receiveData = mgr.MainShowData;

            // The selection may have changed while the window loaded; an out-of-range index
            // discards the window.
            if (m_index >= receiveData.parts[nSlPartNo].sections[nSectionNo].stories.Length)
            {
                GameObject.Destroy(LockInfoWindow);
                return;
            }

            proto.StoryMainInfo data = receiveData.parts[nSlPartNo].sections[nSectionNo].stories[m_index];

            // The center button is what closes the window, by destroying it.
            cmnWindow.onCenterButtonFunc += () =>
            {
                Debug.Log("centerButton");

                GameObject.Destroy(a_window);
            };

            cmnWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.STORY, 10, 20));
            // The body shows the story's unlock_text after StrTable.convTag processing.
            cmnWindow.SetBodyText(StrTable.convTag(data.unlock_text));
            cmnWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

        }

    }

}
