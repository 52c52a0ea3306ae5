/*
 * Drives the shared menu overlay (menu button, status panel, menu bar, item manager, dimming
 * filter and title bar) as a scene singleton. PostStart subscribes to user-info updates and
 * scene-change starts, fills the status and runs SetupScene for the current scene; OnDestroy
 * removes both subscriptions. Open and close requests pass through private _Open* helpers that
 * animate objects through Menu_InOut, and the home scene is handled apart: the filter never opens
 * there and the status moves with the bar. _OpenMainMenu is where the open and close callbacks
 * fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using System.Collections;

namespace menu
{
	public class Menu : TSceneBaseBehaviourSingleton<Menu>
	{
		[SerializeField]private UnityEngine.GameObject m_menu_btn = null;
		[SerializeField]private UI_InOutObject m_filter = null;
        [SerializeField]private UnityEngine.GameObject m_menu_bar = null;
        [SerializeField]private Menu_ItemMgr m_itemm_mgr = null;
        [SerializeField]private Menu_Status m_status = null;
		[SerializeField]private Menu_Title m_title = null;

		/// <summary>
		/// Set only by _OpenMenuBtn when a move actually started, and cleared by Hide; SetupScene
		/// and SetupOpen read it so the button is not sent in again.
		/// </summary>
		private bool m_menu_btn_open = false;

		/// <summary>
		/// Each callback slot holds one delegate, so assigning through any setter replaces the
		/// previous one; _OpenMainMenu calls the open or the close slot.
		/// </summary>
		private Action m_menu_open_callback;
		private Action m_menu_close_callback;
		/// <summary>
		/// Run by ChangeScene just before the menu is closed at the start of a scene transition.
		/// </summary>
		private Action m_menu_scene_change_callback;
		/// <summary>
		/// Asked by onClick_Menu before toggling; returning false cancels the click, sound
		/// included.
		/// </summary>
		private Func<bool> m_menu_click_prev_callback;
		private ui.friend.FriendSearchWindow m_friend_search_window;
		/// <summary>
		/// True while the search window is being created asynchronously, so repeated requests
		/// during the load start no second creation.
		/// </summary>
		private bool m_friend_search_window_loading = false;

        public bool isOpening
        {
            // Reflects only the item manager, not the button, bar or status.
            get { return m_itemm_mgr.IsOpen; }
        }

        public Menu_Title getMenuTitle
        {
            get { return m_title; }
        }

        // Other names callers use for the title bar.
        public Menu_Title titleBar { get { return m_title; } }
        public Menu_Title header { get { return m_title; } }
        public Menu_Title headerInfo { get { return m_title; } }
        public Menu_Title title_module { get { return m_title; } }
        public Menu_Title title { get { return m_title; } }

        public Menu_Status getMenuStatus
        {
            get { return m_status; }
        }

        public Action onMenuOpenCallback 
		{
			set {m_menu_open_callback = value;}
		}

		public Action onMenuCloseCallback
		{
			set {m_menu_close_callback = value;}
		}

		// CardSell's names for the same two callbacks: called as the menu starts to open or close.
		public Action StartedOpenAnimationFunc { set {m_menu_open_callback = value;} }
		public Action StartedCloseAnimationFunc { set {m_menu_close_callback = value;} }
		
		public Action onMenuChanegSceneCallback
		{
			set {m_menu_scene_change_callback = value;}
		}

		public Func<bool> onMenuClickPrevCallback
		{
			set {m_menu_click_prev_callback = value;}
		}

		//-------------------------------------------------

		protected override void Awake()
		{
			base.Awake();
		}

		protected override IEnumerator PostStart()
		{
			GameMgr game_mgr = TSingleton<GameMgr>.Instance;
			scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;

            // Both subscriptions are removed in OnDestroy, so the managers drop their delegates to
            // this component.
            game_mgr.onUserInfoReceiveCallback += this.SetStatus;
            scene_mgr.rendition_s_start_callback += ChangeScene;

            SetStatus(game_mgr.User);

			// Notifications and banner are skipped in the home scene here; OpenMenuItems sets them
			// there.
			if((scene.SCENE_ID)scene_mgr.nowSceneID != scene.SCENE_ID.SCENE_HOME)
			{
				SetNotification(game_mgr.NotificationInfo);
                SetBanner();

                // ルーキーキャンペーン
                SetRookie();
			}

            // Runs after SetStatus, so the status panel already has user data when SetupScene
            // opens it.
            this.SetupScene((scene.SCENE_ID)scene_mgr.nowSceneID);

            SetCrystalBonusInfo(game_mgr.BonusInfo);

            yield return null;
		}

		protected override void OnDestroy()
		{
			// The search window was created separately through UIMgr, so it is destroyed here
			// explicitly.
			if(m_friend_search_window != null)
			{
				UnityEngine.Object.Destroy(m_friend_search_window.gameObject);
				m_friend_search_window = null;
			}
			
			if(TSingleton<GameMgr>.Instance != null)
            {
                TSingleton<GameMgr>.Instance.onUserInfoReceiveCallback -= this.SetStatus;
            }

			TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback -= ChangeScene;

			base.OnDestroy();
		}

		//-------------------------------------------------

		protected void SetStatus(proto.UserInfo data)
		{
			// Null data leaves the previously shown values in place.
			if(data != null)
			{
				m_status.SetParam(data);
			}
		}

        public void SetNotification(HomeNotificationInfo info)
        {
            m_itemm_mgr.SetNotification(info);
        }

        public void SetTowerID()
        {
            m_itemm_mgr.SetTowerID();
        }

        public void SetCrystalBonusInfo(PurchaseBonusInfo bonus)
        {
            m_itemm_mgr.SetCrystalBonusInfo(bonus);
        }

        public void SetRookie()
        {
            m_status.SetRookie();
        }

        public void SetBanner()
        {
            m_itemm_mgr.SetBanner();
        }

		//-------------------------------------------------

		public void OpenMenuItems(ITEM item)
		{
			this.OpenMenuBtn();
			this.OpenStatus();
			this.OpenMainMenu( item );
            getMenuTitle.Open();

            // あらかじめ開いておいて非表示にする
            _OpenMenuBar(true, false);

            if((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID == scene.SCENE_ID.SCENE_HOME)
            {
                SetNotification(TSingleton<GameMgr>.Instance.NotificationInfo);
                SetBanner();
            }
		}
		
		public void CloseMenuItems()
		{
			this.CloseMenuBtn();
			this.CloseStatus();
			// CloseMenu also fires the close callback, after the button and status have started
			// closing.
			this.CloseMenu();
            getMenuTitle.Close();

            // バーも隠しとく
            _OpenMenuBar(false, false);
		}

        /// <summary>
        /// Deactivates everything at once without animation and resets m_menu_btn_open, so the next
        /// SetupScene or SetupOpen sends the button in again.
        /// </summary>
        private void Hide()
        {
            m_menu_btn.SetActive(false);
            m_menu_btn_open = false;
            m_filter.gameObject.SetActive(false);
            m_menu_bar.SetActive(false);

            m_itemm_mgr.Hide();
        }

		//-------------------------------------------------

		private bool OpenObj(bool isOpen, UnityEngine.GameObject obj)
		{
			// Returns false for a missing object; otherwise adds Menu_InOut when absent and
			// returns whether Move started the In or Out animation.
			if(obj == null)
			{
				return false;
			}

            Menu_InOut InOut = obj.GetComponent<Menu_InOut>();
            if (InOut == null)
            {
                InOut = obj.AddComponent<Menu_InOut>();
            }

            if (InOut != null)
            {
                return InOut.Move((isOpen ? UI_InOut.ANIMATION.In : UI_InOut.ANIMATION.Out), null);
            }
            return false;
		}

		private void _OpenFilter(bool isOpen)
		{
			if(m_filter == null)
			{
				return;
			}
			
			// In the home scene an open request returns here, while a close request still goes
			// through.
			if(TSingleton<scene.SimpleSceneMgr>.Instance != null)
			{
				switch((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID)
				{
					case scene.SCENE_ID.SCENE_HOME:
						if(isOpen)
						{
							return;
						}
						break;
				}
			}

			if(isOpen == true)
			{
				// Open and Close run only when the state differs, so repeated calls do nothing.
				if(m_filter.isOpen == false)
				{
					m_filter.Open();
				}
			}
			else
			{
				if(m_filter.isOpen == true)
				{
					m_filter.Close();
				}
			}
		}

		private bool _OpenMenuBar(bool isOpen, bool not_supported)
		{
			if(m_menu_bar == null)
			{
				return false;
			}

			// In the home scene the bar always moves and the status follows it; in other scenes it
			// moves only when not_supported is true. For example SwitchMenu passes false and
			// leaves the bar still outside home, while SetupScene passes true.
			if(TSingleton<scene.SimpleSceneMgr>.Instance != null)
			{
				switch((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID)
				{
					case scene.SCENE_ID.SCENE_HOME:
						_OpenStatus(isOpen);
						break;
					default:
						if(not_supported == false)
						{
							return false;
						}
						break;
				}
			}

			return ( OpenObj(isOpen, m_menu_bar) );
		}

		private bool _OpenMenuBtn(bool isOpen)
		{
			if(m_menu_btn == null)
			{
				return false;
			}

			bool isMoved = OpenObj(isOpen, m_menu_btn);
			// The flag follows only successful moves, so a refused animation leaves the recorded
			// state unchanged.
			if(isMoved == true)
			{
				m_menu_btn_open = isOpen;
			}
			return isMoved;
		}

		public bool OpenMenuBtn()
		{
			return this._OpenMenuBtn( true );
		}

		public bool CloseMenuBtn()
		{
			return this._OpenMenuBtn( false );
		}
		
		/// <summary>
		/// ITEM.None is passed because closing needs no particular item.
		/// </summary>
		public void CloseMenu()
		{
			this._OpenMainMenu( false, ITEM.None );
		}

		public void SwitchMenu()
		{
            // Ignored while the title is animating, so a fast double tap cannot toggle twice.
            if(this.m_title.isBusy)
            {
                return;
            }

			// The direction comes from the item manager: a closed menu opens and an open one
			// closes.
			bool isOpen = !m_itemm_mgr.IsOpen;
			
			_OpenMenuBar( isOpen, false );

			switch((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID)
			{
				case scene.SCENE_ID.SCENE_HOME:
					if( isOpen == true ){ getMenuTitle.SetTitle( Title.Home, true ); }
					else
					{
  						if(m_title.isOpen == true){ getMenuTitle.Close(); }
					}
					break;
						
				default:
					// Outside home, closing restores the previous title if one was open, uses
					// ClosePrevTitle when only the current title is open, and otherwise sets the
					// previous title with false.
					if( isOpen == true ){ getMenuTitle.SetTitle( Title.Menu, true ); }
					else if(m_title.isPrevOpen == true)
					{
						getMenuTitle.SetPrevTitle(true);
					}
					else if(m_title.isOpen == true)
					{
						getMenuTitle.ClosePrevTitle();
					}
					else
					{
						getMenuTitle.SetPrevTitle(false);
					}
					break;
			}

			// Runs after the bar and title, so the open or close callback fires once they have
			// been updated.
			_OpenMainMenu( isOpen, ITEM.None );
		}

        public void AllOpenMenu(bool isOpen)
        {
            _OpenStatus(isOpen);
            // Moves the bar through OpenObj directly, skipping the scene check in _OpenMenuBar.
            OpenObj(isOpen, m_menu_bar);
            _OpenMenuBtn(isOpen);

            if(isOpen)
            {
                getMenuTitle.Open();
            }
            else if(getMenuTitle.isOpen == true)
            {
                getMenuTitle.Close();
            }

            if(isOpen)
            {
                // The main menu opens only in the home scene but closes in every scene.
                if((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID == scene.SCENE_ID.SCENE_HOME)
                {
                    _OpenMainMenu(true, ITEM.None);
                }
            }
            else
            {
                _OpenMainMenu(false, ITEM.None);
            }
        }

		private void _OpenMainMenu(bool isOpen, ITEM item)
		{
            if (isOpen)
            {
                m_itemm_mgr.Open(item);
            }
            else
            {
                m_itemm_mgr.Close();
            }
			
			_OpenFilter (isOpen);

			// The callback is chosen by IsOpen read after Open or Close, not by the isOpen
			// argument.
			if(m_itemm_mgr.IsOpen)
			{
				if(m_menu_open_callback != null)
				{
					m_menu_open_callback();
				}
			}
			else
			{
				if(m_menu_close_callback != null)
				{
					m_menu_close_callback();
				}
			}
		}

		public void OpenMainMenu(ITEM item)
		{
			this._OpenMainMenu( true, item );
		}

		//-------------------------------------------------

		private void _OpenStatus(bool isOpen)
		{
			if(isOpen){this.m_status.Open();}
			else{this.m_status.Close();}
		}

		public void OpenStatus()
		{
			this._OpenStatus( true  );
		}

		public void CloseStatus()
		{
			this._OpenStatus( false );
		}

		//-------------------------------------------------

		private void OnCreateFriendSearchWindow(GameObject iGameObject)
		{
			// Cleared first, so a failed creation lets a later call try again.
			m_friend_search_window_loading = false;

			if(iGameObject == null)
			{
				return;
			}

			m_friend_search_window = iGameObject.GetComponent< ui.friend.FriendSearchWindow >();
			if(m_friend_search_window == null) { return; }

			// The window opens as soon as it is created, which completes the first
			// OpenFriendSearchWindow request.
			OnOpenFriendSearchWindow();
		}

		public void OpenFriendSearchWindow()
		{
			if((m_friend_search_window == null))
			{
				// Calls made while the window is loading are dropped rather than queued.
				if(m_friend_search_window_loading)
				{
					return;
				}

				m_friend_search_window_loading = true;
				// Returns right after starting the load; the window opens later in
				// OnCreateFriendSearchWindow.
				UIMgr.create2DAsync( "Cmn_WindowSearch01", Global.ANCHOR.C, Global.LAYER.N, OnCreateFriendSearchWindow, this );
				
				return;
			}
			
			OnOpenFriendSearchWindow();
		}
		
		private void OnOpenFriendSearchWindow()
		{
			m_friend_search_window.Open();
		}

		//-------------------------------------------------

		private void onClick_Menu()
		{
			if( m_menu_click_prev_callback != null)
			{
				if(m_menu_click_prev_callback() == false){ return; }
			}

			// The sound still plays when SwitchMenu returns early because the title is busy.
			this.SwitchMenu();

			Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1.0f );
		}

        public void OnClick_Eventbanner()
		{
			scene.SimpleSceneMgr.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_EVENT_PAGE, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
		}

		private void ChangeScene()
		{
			// The scene-change callback runs before CloseMenu, which then fires the close
			// callback.
			if(m_menu_scene_change_callback != null)
			{
				m_menu_scene_change_callback();
			}

			CloseMenu();
		}

		public void SetupScene(scene.SCENE_ID next_id)
		{
			switch(next_id)
			{
				case scene.SCENE_ID.SCENE_STORY_SELECT:
				case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
				case scene.SCENE_ID.SCENE_FRIEND:
				case scene.SCENE_ID.SCENE_PROFILE_BG:
				case scene.SCENE_ID.SCENE_SHOP:
                case scene.SCENE_ID.SCENE_ITEMINVENTORY:
                case scene.SCENE_ID.SCENE_PRESENT:
				case scene.SCENE_ID.SCENE_TEAM_START_ONE:
				case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
				case scene.SCENE_ID.SCENE_PVP_START_NPC:
				case scene.SCENE_ID.SCENE_MISSION:
				case scene.SCENE_ID.SCENE_AVATAR:
				case scene.SCENE_ID.SCENE_AVATAR_SHOP:
				case scene.SCENE_ID.SCENE_CHAT_EDIT:
				case scene.SCENE_ID.SCENE_STAGE_START:
				case scene.SCENE_ID.SCENE_CARD_EXCHANGE:
                case scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY:
				case scene.SCENE_ID.SCENE_STORY_MENU:
				case scene.SCENE_ID.SCENE_EVENT_PAGE:
				case scene.SCENE_ID.SCENE_MENU :
                    case scene.SCENE_ID.SCENE_PROFILE:
				case scene.SCENE_ID.SCENE_TEAMLOBBY:

					// First group: button, status and bar are all brought in, each only if not
					// already open.
					if(m_menu_btn_open == false)
					{
						OpenMenuBtn();
					}


					if(m_status.isOpen == false)
					{
						OpenStatus();
					}

					this._OpenMenuBar( true, true );
					break;

				case scene.SCENE_ID.SCENE_DECK:
				case scene.SCENE_ID.SCENE_CARDEXPFUSION:
				case scene.SCENE_ID.SCENE_CARDEVOFUSION:
				case scene.SCENE_ID.SCENE_CARDSELL:
				case scene.SCENE_ID.SCENE_CARDCL:
				case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
				case scene.SCENE_ID.SCENE_TEAMRACE_ENTRY:
				case scene.SCENE_ID.SCENE_GACHA:

					// Second group: button and bar only; the status keeps whatever state it had.
					if(m_menu_btn_open == false)
					{
						OpenMenuBtn();
					}

					this._OpenMenuBar( true, true );
					break;

				case scene.SCENE_ID.SCENE_HOME:
					break;

				default:
					// Any scene not listed, SCENE_RESULT and SCENE_AVATAR_RESULT included, has
					// every part hidden at once.
					this.Hide();
					break;
			}

			// Runs for every scene, hidden ones included.
			this.m_title.SetupScene(next_id);
		}

		//-------------------------------------------------

		public static bool IsCreate()
		{
			// Returns false when an instance already exists or no scene manager is present;
			// otherwise true only for the listed scenes.
			if(Menu.Instance != null){return false;}

			if(TSingleton<scene.SimpleSceneMgr>.Instance == null){ return false;}

			switch((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID)
			{
				case scene.SCENE_ID.SCENE_HOME:
				case scene.SCENE_ID.SCENE_STORY_SELECT:
				case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
				case scene.SCENE_ID.SCENE_RESULT:
				case scene.SCENE_ID.SCENE_DECK:
				case scene.SCENE_ID.SCENE_CARDEXPFUSION:
				case scene.SCENE_ID.SCENE_CARDEVOFUSION:
				case scene.SCENE_ID.SCENE_CARDSELL:
				case scene.SCENE_ID.SCENE_FRIEND:
				case scene.SCENE_ID.SCENE_PROFILE_BG:
				case scene.SCENE_ID.SCENE_CARDCL:
				case scene.SCENE_ID.SCENE_SHOP:
                case scene.SCENE_ID.SCENE_ITEMINVENTORY:
                case scene.SCENE_ID.SCENE_PRESENT:
				case scene.SCENE_ID.SCENE_TEAM_START_ONE:
				case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
				case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
				case scene.SCENE_ID.SCENE_PVP_START_NPC:
				case scene.SCENE_ID.SCENE_MISSION:
				case scene.SCENE_ID.SCENE_AVATAR:
				case scene.SCENE_ID.SCENE_AVATAR_SHOP:
				case scene.SCENE_ID.SCENE_AVATAR_RESULT:
				case scene.SCENE_ID.SCENE_CHAT_EDIT:
				case scene.SCENE_ID.SCENE_TEAMRACE_ENTRY :
				case scene.SCENE_ID.SCENE_STAGE_START :
				case scene.SCENE_ID.SCENE_CARD_EXCHANGE :
				case scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY :
				case scene.SCENE_ID.SCENE_STORY_MENU :
				case scene.SCENE_ID.SCENE_EVENT_PAGE:
				case scene.SCENE_ID.SCENE_MENU:
				case scene.SCENE_ID.SCENE_GACHA:
                case scene.SCENE_ID.SCENE_PROFILE:
                case scene.SCENE_ID.SCENE_TEAMLOBBY:
					return true;
			}

			return false;
		}

        public void SetupOpen(int state, bool isCurrent)
        {
            // The numeric state follows SetupScene's groups: 0 opens button, status and bar, 1
            // button and bar, 2 changes nothing, any other value hides all.
            switch (state)
            {
                case 0:
                    if (m_menu_btn_open == false)
                    {
                        OpenMenuBtn();
                    }
                    if (m_status.isOpen == false)
                    {
                        OpenStatus();
                    }
                    this._OpenMenuBar(true, true);
                    break;
                case 1:
                    if (m_menu_btn_open == false)
                    {
                        OpenMenuBtn();
                    }
                    this._OpenMenuBar(true, true);
                    break;
                case 2:
                    break;
                default:
                    this.Hide();
                    break;
            }

            // The title opens only when isCurrent is true, whatever the state.
            if (isCurrent) getMenuTitle.Open();
        }
	}
}
