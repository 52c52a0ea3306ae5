/*
 * Controls the menu title banner: a texture and text chosen by a Title value, shown and hidden
 * through an in/out animation. SetupScene maps a scene id to a title and to whether the banner
 * opens; the SetTitle overloads either apply a title and open, or close first and apply the new
 * title only after the out animation ends. Each applied change records the previous title and open
 * state, so SetPrevTitle and ClosePrevTitle can return to them. A quest variant moves the text to
 * a separate label and shows an extra sprite.
 */
using UnityEngine;
using System;


/// <summary>
/// メニュータイトル
/// </summary>
namespace menu
{
	public class Menu_Title : INSMonoBehaviour {

		[SerializeField]
		protected UI_InOut m_inout;
		[SerializeField]
		protected UITexture m_texture;
		[SerializeField]
		protected UILabel m_label;
		[SerializeField]
		protected UILabel	questLabel;
		[SerializeField]
		protected UISprite 	questSprite;

		/// <summary>
		/// m_next_title holds a title waiting for the close animation to finish; m_prev_title is
		/// the one replaced by the last applied change.
		/// </summary>
		protected Title	m_title;
		protected Title	m_prev_title;
		protected Title	m_next_title;

		// 開閉フラグ
		protected bool				m_open;
		protected bool				m_prev_open;

		/// タイトル切り替え用フラグ
		protected bool				m_closed_title;

		/// <summary>
		/// The caller's completion callback, held while onClose runs in its place.
		/// </summary>
		protected System.Action		m_closed_cb;

		protected bool				isQuestTittle;
		protected bool				isPrevQuestTittle;

		public Title title{
			get{ return m_title;}
			private set{ m_title = value;}
		}

		public bool isOpen{
			get{ return m_open;}
		}
		public bool isPrevOpen{
			get{ return m_prev_open;}
		}

		/// <summary>
		/// True while the in/out animation is playing.
		/// </summary>
		public bool isBusy{
			get{ return m_inout.IsPlaying();}
		}

		/// <summary>
		/// 起動.
		/// </summary>
		public void Start () {
			//ゲームモードでタイトルの表示切替
			questSprite.gameObject.SetActive(false);
			isQuestTittle = false;
			isPrevQuestTittle = false;
		}

		/// <summary>
		/// 開く.
		/// </summary>
		public void Open (System.Action onComplete) {
			m_inout.ChangeInOut(UI_InOut.ANIMATION.In, onComplete);
			m_open = true;
		}
		public void Open () {
			Open(null);
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public void Close (System.Action onComplete) {
			// When a deferred title change is pending, the caller's callback is stored and onClose
			// is passed to the animation instead, so the title swaps before the caller is
			// notified.
			if(m_closed_title){
				m_closed_cb = onComplete;
				onComplete = onClose;
			}
			m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, onComplete);
			m_open = false;
		}
		public void Close () {
			Close(null);
		}
		/// <summary>
		/// 閉じられた
		/// </summary>
		protected void onClose(){
			//タイトルセットする
			SetTitle(m_next_title);
			// Clearing the pending state here means a later plain Close no longer rewrites the
			// title.
			m_next_title = Title.None;
			m_closed_title = false;

			if(m_closed_cb != null){
				m_closed_cb();
				m_closed_cb = null;
			}
		}

		/// <summary>
		/// シーンからタイトルセット
		/// </summary>
		public void SetupScene (scene.SCENE_ID id) {
			//タイトルとOpen/Closeの有無
			Title title = Title.None;
			bool isOpen = false;

			//指定されたシーン毎に識別
			switch(id){
			//ホーム
			case scene.SCENE_ID.SCENE_HOME:
				title = Title.Home;
				isOpen = false;
				break;
				
				//ストーリー
			case scene.SCENE_ID.SCENE_STORY_SELECT:
				title = Title.MainStory;
				isOpen = false;
				break;
				
			case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
				title = Title.SubStory;
				isOpen = true;
				break;
				
			case scene.SCENE_ID.SCENE_MENU:
				title = Title.Menu;
				isOpen = false;
				break;
			case scene.SCENE_ID.SCENE_SHOP:
				title = Title.Shop_Item;
				isOpen = false;
				break;
			case scene.SCENE_ID.SCENE_PRESENT:
				title = Title.PresentBox;
				isOpen = false;
				break;
			case scene.SCENE_ID.SCENE_CARDEXPFUSION:
				title = Title.CardExpfusion;
				isOpen = true;
				break;
			case scene.SCENE_ID.SCENE_CARDEVOFUSION:
				title = Title.CardEvofusion;
				isOpen = true;
				break;

			//フレンド
			case scene.SCENE_ID.SCENE_FRIEND:
				title = Title.Friend_List;
				isOpen = false;
				break;

			case scene.SCENE_ID.SCENE_CARDCL:
				title = Title.CardCL;
				isOpen = true;
				break;

			/*インベントリ*/
			case scene.SCENE_ID.SCENE_ITEMINVENTORY:
				title = Title.ItemInventory;
				isOpen = false;
				break;

			case scene.SCENE_ID.SCENE_PROFILE:
				title = Title.Profile;
				isOpen = true;
				break;

			case scene.SCENE_ID.SCENE_PROFILE_BG:
				title = Title.Profile;
				isOpen = true;
				break;

			case scene.SCENE_ID.SCENE_MISSION:
				title = Title.Mission;
				isOpen = true;
				break;
				
			case scene.SCENE_ID.SCENE_AVATAR:
				title = Title.Avatar;
				isOpen = true;
				break;

			case scene.SCENE_ID.SCENE_AVATAR_SHOP:
				title = Title.AvatarShop;
				isOpen = true;
				break;
				
			case scene.SCENE_ID.SCENE_AVATAR_RESULT:
				title = Title.AvatarResult;
				isOpen = false;
				break;

			// チャットルーム
			case scene.SCENE_ID.SCENE_CHAT_EDIT:
				title = Title.ChatEdit;
				isOpen = true;
				break;
			case scene.SCENE_ID.SCENE_CARD_EXCHANGE:
				title = Title.CardExchange;
				isOpen = true;
				break;
			case scene.SCENE_ID.SCENE_EVENT_PAGE:
				title = Title.EventPage;
				isOpen = true;
				break;
			case scene.SCENE_ID.SCENE_DECK:
				Deck deck = FindObjectOfType<Deck>();
				title = Title.Deck;
				// While the deck inventory is open the banner is closed instead of opened. FindObjectOfType must find a
				// Deck in the scene or this line throws.
				if(deck.IsOpenInventory){
					isOpen = false;
					Close();
				}else{
					isOpen = true;
				}
				break;

			case scene.SCENE_ID.SCENE_RESULT:
			case scene.SCENE_ID.SCENE_TEAM_START_ONE:
			case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
			case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
			case scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY:
				// Result, team-start, tower-entry and card-sell scenes leave the banner untouched;
				// a scene not listed falls through with Title.None and no open, which SetTitle
				// shows with the Menu texture and text.
				return;
			case scene.SCENE_ID.SCENE_CARDSELL:				
				return;
			}
			SetTitle(title);
			if(isOpen){
				Open();
			}
		}

		/// <summary>
		/// タイトルセットアップ
		/// </summary>
		public void SetTitle (Title title) {
			// Nothing happens when the title is unchanged, so repeats do not overwrite the
			// previous-title record; otherwise the old title and open flag are saved before
			// m_title is replaced.
			if(title != m_title){
				SetTitleTexture(title);
				SetMessage(title);
				m_prev_title = m_title;
				m_prev_open = m_open;
				m_title = title;
			}
		}
		/// <summary>
		/// タイトルセットアップ系
		/// </summary>
		public void SetTitle (Title title, bool open, System.Action onComplete){
			if(open){
				SetTitle(title);
				Open(onComplete);
			}else{
				// Closing defers the change: the title is stored here and applied by onClose once
				// the out animation completes.
				m_next_title = title;
				m_closed_title = true;
				Close(onComplete);
			}
		}
		public void SetTitle (Title title, bool open){
			// The quest flag is cleared before SetTitle because SetMessage reads it to choose a
			// label; its earlier value is kept for SetPrevQuestType.
			isPrevQuestTittle = isQuestTittle;
			if(isQuestTittle)
			{
				isQuestTittle = false;
				questSprite.gameObject.SetActive(false);
			}
			SetTitle(title, open, null);
		}

		/// <summary>
		/// Questタイトルセットアップ系
		/// </summary>
		public void SetQuestTitle (Title title, bool open, bool flag){
			// The quest flag is set before SetTitle so SetMessage writes to the quest label; the
			// sprite name keeps all but its last two characters and ends in 01 when flag is true,
			// 00 otherwise.
			isQuestTittle = true;
			string tmpName = questSprite.spriteName;
			questSprite.gameObject.SetActive(true);
			questSprite.spriteName = string.Format("{0}{1:D2}",tmpName.Substring(0, tmpName.Length - 2) , (flag) ? 1 : 0);
			SetTitle(title, open, null);
		}

		public void SetPrevQuestType(){
			questSprite.gameObject.SetActive(isPrevQuestTittle);
			isQuestTittle = isPrevQuestTittle;
		}
		
		/// <summary>
		/// 前のタイトルへセットアップ
		/// </summary>
		public void SetPrevTitle () {
			// The quest state is restored first so the previous title's text lands on the matching
			// label.
			SetPrevQuestType();
			SetTitle(m_prev_title);
		}
		/// <summary>
		/// 前のタイトルへセットアップ系
		/// </summary>
		public void SetPrevTitle (bool open, System.Action onComplete) {
			SetPrevQuestType();
			SetTitle(m_prev_title, open, onComplete);
		}
		public void SetPrevTitle (bool open) {
			SetPrevTitle(open, null);
		}

		/// <summary>
		/// 前のタイトルを閉じる
		// 遅延処理で前のタイトルセットに変更
		/// </summary>
		public void ClosePrevTitle () {
			// The current title closes first, and the previous one is applied from the completion
			// callback.
			Close(onClosePrevTitle);
		}
		protected void onClosePrevTitle(){
			//前タイトルに設定
			SetPrevTitle();
		}

		/// <summary>
		/// タイトルテクスチャーをセットアップ.
		/// </summary>
		private void SetTitleTexture (Title title) {
			// None falls back to Menu, and the enum value becomes a three-digit file number, e.g.
			// an enum value of 7 loads title_007; both card-exchange sub-titles share number 260.
			Title _title = (title == Title.None) ? Title.Menu : title;
			int index = (int)_title;
			switch (title) {
			case Title.CardExchange_Lineup:
			case Title.CardExchange_Material:
				index = 260;
				break;
			}
			string path = string.Format("05_Image_Assets/title/title_{0:D3}", index);
			TextureMgr.loadAsync(path, delegate(Texture2D	t2d) {
				// 再取得チェック
				if (t2d == null) {
					return;
				}

				m_texture.mainTexture = t2d;
				return;
			}, this);
		}

		/// <summary>
		/// メッセージセットアップ.
		/// </summary>
		private void SetMessage (Title title) {
			Title _title = (title == Title.None) ? Title.Menu : title;

			int index = (int)_title;
			// Exactly one of the two labels gets the string-table text and the other is emptied.
			if (isQuestTittle)
			{
				questLabel.text = StrTable.getString(StrTable.MAIN_ID.MENU, 0, index);
				m_label.text = string.Empty;
			}
			else
			{
				m_label.text = StrTable.getString(StrTable.MAIN_ID.MENU, 0, index);
				questLabel.text = string.Empty;
			}
		}
	}
}
