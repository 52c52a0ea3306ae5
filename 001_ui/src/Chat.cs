/*
 * Runs in-battle chat for the scene. It forwards open, close, slide and buddy requests to the
 * serialized chat window. It sends a chosen chat index to the battle server when connected, and
 * shows chat from either side on the matching Arthur panel. On start it wires the category-click
 * handler and makes sure stamp data and history are loaded; on destroy it unhooks the handler and
 * saves the stamp history.
 */
using System.Collections;
using UnityEngine;

public class Chat : TSceneBaseBehaviourSingleton<Chat>
{

	/** 選択中のカテゴリーID */
	public int select_category_id
	{
		get{ return m_select_category_id;}
		private set{ m_select_category_id = value;}
	}

#region SerializeField
	[SerializeField]
	private ChatWindow m_chat_window = null;
#endregion SerializeField
	private int m_select_category_id;

	/**
	 * 開始処理 1.
	 * Behaviourのルートの直下にあるGameObject達に対して行われる。
	 */
	protected override IEnumerator PostStart ()
	{
		// The callback is static and shared by every category list item, so OnDestroy sets it back
		// to null to stop items calling into a destroyed Chat.
		ChatCategoryListItem.click_callback = onClickCategory;

		// チャットスタンプ一覧未取得ならだす
		if (TSingleton<ChatStampMgr>.instanceNoCreate == null)
		{
			// When no ChatStampMgr exists yet, instance creates one, and the history load waits
			// until the stamp list request completes; otherwise the history is loaded at once.
			TSingleton<ChatStampMgr>.instance.stampShowSend(() => {
				// スタンプ履歴取得
				TSingleton<ChatStampMgr>.instance.onLoadStampHistory();
			});
		}
		else
		{
			// スタンプ履歴取得
			TSingleton<ChatStampMgr>.instance.onLoadStampHistory();
		}

		yield return null;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();

		ChatCategoryListItem.click_callback = null;

		// スタンプ履歴保存
		if (TSingleton<ChatStampMgr>.instance != null)
		{
			TSingleton<ChatStampMgr>.instance.onSaveStampHistory();
		}
	}

	public void Open()
	{
		if (m_chat_window != null)
		{
			m_chat_window.open();
		}
	}
	public void Close()
	{
		if (m_chat_window != null)
		{
			m_chat_window.close();
		}
	}
	public bool isWindowOpen()
	{
		return (m_chat_window != null) && (m_chat_window.isInitialized);
	}
	public bool isWindowInOut()
	{
		return (m_chat_window != null) && (m_chat_window.isChatWindowOn);
	}
	public void SwitchInOut()
	{
		if (m_chat_window != null)
		{
			m_chat_window.switchInOut();
		}
	}
	public void SetBuddy(bool isHolderFight_)
	{
		if (m_chat_window != null)
		{
			m_chat_window.SetBuddy(isHolderFight_);
		}
	}

	private void ShowChat(BATTLE5_MEMBER_TYPE player_type_, int chat_idx_)
	{
		ui.battle.ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.getArthurPanel(player_type_);
		if (arthur_panel == null)
			return;
		
		arthur_panel.say(chat_idx_);
	}
	
	public void SendChat(int chat_idx_)
	{
		BattlesvMgr battle_sv_mgr = TSingleton<BattlesvMgr>.instance;
		if (battle_sv_mgr == null)
			return;

		// The local player's own chat is still shown below when the client is not connected; only
		// the server send is skipped.
		if (battle_sv_mgr.m_btlsv_client.IsConnected())
		{
			battle_sv_mgr.m_btlsv_client.SendChat(chat_idx_);
		}
		// チャット表示
		ShowChat(battle_sv_mgr.m_player_member_type, chat_idx_);
	}
	public void RecvChat(BATTLE5_MEMBER_TYPE player_type_, int chat_idx_)
	{
		// チャット表示
		ShowChat(player_type_, chat_idx_);
	}

	private void onClickCategory(int idx)
	{
		// Clicking the category that is already selected returns early, so the window is not
		// rebuilt.
		if (select_category_id == idx)
		{
			return;
		}
		select_category_id = idx;
		if (m_chat_window != null)
		{
			m_chat_window.updateChatWindow();
		}
	}
}
