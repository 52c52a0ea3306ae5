/*
 * Runs the friend list scene. PostStart initialises the PvP rank container. Once that finishes, it
 * requests the follow list and then the follower list from FriendMgr, each request waiting for the
 * previous one. When both have arrived, the Follow tab is drawn and the panels slide in. SetTab
 * reads both received datasets. It saves the outgoing tab's scroll position, rebuilds the picker
 * and restores the new tab's position, then updates the count label, empty message and header
 * title. Back closes the profile first if it is open. Otherwise it schedules the home scene,
 * slides the panels out and deletes FriendMgr.
 */
using UnityEngine;
using System.Collections;
using proto;

//==============================================================
//! Friend Script
//==============================================================
public class Friend : TSceneBaseBehaviourSingleton<Friend>
{
	//==============================================================
	public enum TAB
	{
		None,

		Follow,
		Follower,

		/// <summary>
		/// Number of tab values, used to size the per-tab scroll array.
		/// </summary>
		sizeof_TAB
	}

	//==============================================================
	[SerializeField]
	private UI_InOut m_list_inout;
	[SerializeField]
	private ui.common.DynamicPicker	m_friend_list;

	[SerializeField]
	private UI_InOut	m_num_info_inout;
	[SerializeField]
	private UILabel	m_num_info_label;

	[SerializeField]
	private UI_InOut	m_search_btn_inout;

	[SerializeField]
	private UI_InOut	m_back_btn_inout;

	[SerializeField]
	private UISprite	m_notice_btn_sprite;
	[SerializeField]
	private UILabel	m_notice_pop_lable;

	[SerializeField]
	private UILabel	m_brank_label;

	//==============================================================
	private TAB m_tab_type;
	/// <summary>
	/// Saved picker index per tab, indexed by TAB. Because m_tab_type starts at None, the first
	/// SetTab stores into the None slot.
	/// </summary>
	private int[] m_tab_scr_idx = new int[(int)TAB.sizeof_TAB];

	//==============================================================
	public TAB tab
	{
		get {return this.m_tab_type;}
	}

	//==============================================================
	protected override void OnDestroy()
	{
		// The rank container is released only when an instance exists.
		if ( TSingleton<PvPRankContainer>.Instance != null )
		{
			TSingleton<PvPRankContainer>.Instance.release();
		}

		//----------------------------------------
		// スーパー
		base.OnDestroy();
	}

	//==============================================================
	protected override void registAddScenes()
	{
		//----------------------------------------
		// スーパー
		base.registAddScenes();

		//----------------------------------------
		this.m_addscene_list.Add(new SceneBaseBehaviour.AddScene("Profile",true));
	}

	//==============================================================
	protected override IEnumerator PostStart()
	{
		// The result flag is ignored, so the friend requests start even if initialisation reports
		// failure.
		TSingleton<PvPRankContainer>.Instance.initialize( (bRet)=>{
			FollowShowSend();
		});



		//----------------------------------------
		// 背景
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00",	"Bg_Friend00/Bg_Friend00",	this);

		// The background load is asynchronous. The coroutine only yields one frame.
		yield return null;
	}

	//==============================================================
	public override void notifyBack()
	{
		//----------------------------------------
		// プロフィール
		if( TSceneBaseBehaviourSingleton<profile.Profile>.Instance.isOpen )
		{
			// Back closes an open profile first, and leaves this screen only when no profile is
			// showing.
			TSceneBaseBehaviourSingleton<profile.Profile>.Instance.onClickBack();
		}
		else
		{
			this.onClickBack();
		}
	}

	//==============================================================
	// 画面演出
	//==============================================================
	private void InOut( UI_InOut.ANIMATION a_anim )
	{
		// Every panel gets the same animation. The notice button and blank label are not part of
		// this group.
		this.m_list_inout.ChangeInOut( a_anim );
		this.m_num_info_inout.ChangeInOut( a_anim );
		this.m_search_btn_inout.ChangeInOut( a_anim );

		this.m_back_btn_inout.ChangeInOut( a_anim );
	}

	//==============================================================
	private void Open()
	{
		this.InOut( UI_InOut.ANIMATION.In );
	}
	private void Close()
	{
		this.InOut( UI_InOut.ANIMATION.Out );
	}

	//==============================================================
	//! フォロー
	//==============================================================
	private void FollowShowSend()
	{
		// The follower request is sent only after the follow response arrives, so both datasets
		// exist when the tab is set.
		ServiceLocator<FriendMgr>.Resolve().FollowShowSend(()=>{
			this.FollowerShowSend();
		});
	}

	//==============================================================
	//! フォロワー
	//==============================================================
	private void FollowerShowSend()
	{
		// The follower list is read from offset 0.
		this.FollowerShowSend(0);
	}
	private void FollowerShowSend(int a_read_num)
	{
		ServiceLocator<FriendMgr>.Resolve().FollowerShowSend(a_read_num,()=>{
			// Forced so that Follow is redrawn even if it is already the current tab.
			this.SetTab( Friend.TAB.Follow, true );
			this.Open();
		});
	}

	//==============================================================
	private void SetTab( Friend.TAB a_tab, bool a_frc=false )
	{
		//----------------------------------------
		if( a_tab == Friend.TAB.None )
		{
			// None is never shown, so the request is ignored.
			return;
		}

		//----------------------------------------
		if ( a_frc==false && a_tab == this.m_tab_type )
		{
			// Choosing the current tab again without force does nothing.
			return;
		}

		//----------------------------------------
		proto.FollowoFollowShowReceiveData  follow_data     = ServiceLocator<FriendMgr>.Resolve().Follow_Show_data;
		proto.FollowFollowerShowReceiveData follower_data   = ServiceLocator<FriendMgr>.Resolve().Follower2_Show_data;

		//----------------------------------------
		//! 受信してないのでスルー
		if( follow_data == null )
		{
			// If either dataset is missing, nothing changes, including the current tab.
			return;
		}

		//----------------------------------------
		//! 受信してないのでスルー
		if( follower_data == null )
		{
			return;
		}

		//----------------------------------------
		this.m_tab_scr_idx[(int)this.m_tab_type] = this.m_friend_list.item_index;
		this.m_tab_type = a_tab;

		//----------------------------------------
		//! 初期化
		int all_num		= 0;
		int all_picker	= 0;
		int max_num		= 0;
		int txt_id		= 0;
		string notice_btn_texture = string.Empty;
		menu.Title title_tex = menu.Title.None;
		switch( a_tab )
		{
		case Friend.TAB.Follow:			//!< フォロー
			//----------------------------------------
			txt_id = 30;

			//----------------------------------------
			//! 数字
			all_num		= ( follow_data.friends == null ) ? 0 : follow_data.friends.Length;
			all_picker	= all_num;
			// Follow shows "count/max", so 12 friends with follow_max 50 shows "12/50".
			max_num		= follow_data.follow_max;

			//----------------------------------------
			notice_btn_texture = "SideBtn_NoticeFr_00";
			title_tex = menu.Title.Friend_List;
			break;

		case Friend.TAB.Follower:		//!< フォロワー
			//----------------------------------------
			txt_id = 31;

			//----------------------------------------
			//! 数字
			all_num		= follower_data.follower_num;
			// For followers, the shown count comes from follower_num, while the picker rows come
			// from the friends array length.
			all_picker	= ( follower_data.friends == null ) ? 0 : follower_data.friends.Length;
			max_num		= all_num;

			//----------------------------------------
			notice_btn_texture = "SideBtn_NoticeFr_01";
			title_tex = menu.Title.Friend_Notice;
			break;
		}

		//----------------------------------------
		//! テクスチャー
		this.m_notice_btn_sprite.spriteName = notice_btn_texture;

		//----------------------------------------
		//! ピーカー
		this.m_friend_list.setItemCount(0);
		// The picker count is set to zero and then to the row count of the new tab.
		this.m_friend_list.setItemCount(all_picker);
		// The saved index is capped by all_num. A saved 40 with 25 entries restores index 25.
		if( all_num < this.m_tab_scr_idx[(int)this.m_tab_type] )
		{
			this.m_tab_scr_idx[(int)this.m_tab_type] = all_num;
		}
		this.m_friend_list.setItemIndex( this.m_tab_scr_idx[(int)this.m_tab_type], false );

		//----------------------------------------
		//! 通知数
		this.SetNotificationNum(0);

		//----------------------------------------
		//! 数値
		this.m_num_info_inout.gameObject.SetActive(true);
		if( a_tab == Friend.TAB.Follow )
		{
			this.SetInfoNum( all_num, max_num );
		}
		else if( a_tab == Friend.TAB.Follower )
		{
			this.SetInfoNum( string.Format("{0}",all_num) );
		}
		else
		{
			this.m_num_info_inout.gameObject.SetActive(false);
		}

		//----------------------------------------
		{
			// The blank panel shows only when the count is zero or less. Its text comes from
			// string table group 212 with the tab's txt_id.
			this.m_brank_label.transform.parent.gameObject.SetActive( all_num <= 0 );
			if( all_num <= 0 )
			{
				this.m_brank_label.text = StrTable.getString( 212, 0, txt_id );
			}
		}

		//----------------------------------------
		this.m_list_inout.ChangeInOut( UI_InOut.ANIMATION.In );

		//----------------------------------------
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.header.SetTitle( title_tex, true );
	}

	//==============================================================
	//! タブ切り替え
	//==============================================================
	private void SwitchTab()
	{
		//----------------------------------------
		Friend.TAB sw_tab = this.m_tab_type;
		// None has no counterpart and stays None, which SetTab then ignores.
		switch( this.m_tab_type )
		{
		case Friend.TAB.Follow:	sw_tab = Friend.TAB.Follower;	break;
		case Friend.TAB.Follower:	sw_tab = Friend.TAB.Follow;		break;
		}

		//----------------------------------------
		this.SetTab( sw_tab );
	}

	//==============================================================
	private void SetNotificationNum( int a_num )
	{
		// A zero or negative count hides the badge. SetTab always passes 0.
		if( 0 < a_num )
		{
			//----------------------------------------
			this.m_notice_pop_lable.transform.parent.gameObject.SetActive(true);
			this.m_notice_pop_lable.text = a_num.ToString();
		}
		else
		{
			//----------------------------------------
			this.m_notice_pop_lable.transform.parent.gameObject.SetActive(false);
		}
	}

	//==============================================================
	private void SetInfoNum( int a_num1, int a_num2 )
	{
		// The D format prints plain integers, as in "12/50".
		this.SetInfoNum(string.Format( "{0:D}/{1:D}", a_num1, a_num2));
	}
	private void SetInfoNum( string a_num )
	{
		this.m_num_info_label.text = a_num;
	}

	//==============================================================
	// 画面推移
	//==============================================================
	private void ReturnHome()
	{
		//----------------------------------------
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
			(int)scene.SCENE_ID.SCENE_HOME,
			0,
			0,
			scene.SimpleSceneMgr.RENDITION.DEFAULT,
			true,
			null,
			true );

		//----------------------------------------
		this.Close();

		//----------------------------------------
		ServiceLocator<FriendMgr>.delete();
	}

	//==============================================================
	// スクリプトイベント
	//==============================================================
	public void onProfileClose()
	{
		//----------------------------------------
		//! 画面別のタイトル表示に切り替える
		menu.Title title = menu.Title.None;
		// With no tab set, the title falls back to None.
		switch( this.m_tab_type )
		{
		case Friend.TAB.Follow:		title = menu.Title.Friend_List;	break;
		case Friend.TAB.Follower:	title = menu.Title.Friend_Notice;	break;
		}

		//----------------------------------------
		//! テキスト変更
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.header.SetTitle( title, true );
	}

	//==============================================================
	// ピッカーからの通知
	//==============================================================
	public void onNotifyShow()
	{
		//----------------------------------------
		this.ShowSend();
	}

	//==============================================================
	//! 通知
	//==============================================================
	private void ShowSend()
	{
		// Only the follow data is requested again. The current tab is then forced to redraw with
		// it and the previously received follower data.
		ServiceLocator<FriendMgr>.Resolve().FollowShowSend(()=>{
			this.SetTab( this.m_tab_type, true );
		});
	}


	//==============================================================
	// コールバック
	//==============================================================
	// タブ切り替え
	private void onClickTab()
	{
		//----------------------------------------
		this.SwitchTab();
	}

	//==============================================================
	// ユーザー検索
	private void onClickSearch()
	{
		//----------------------------------------
		if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null )
		{
			//----------------------------------------
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenFriendSearchWindow();
		}
	}

	//==============================================================
	// 返る
	private void onClickBack()
	{
		//----------------------------------------
		//! ホーム画面戻る
		this.ReturnHome();
	}
}
