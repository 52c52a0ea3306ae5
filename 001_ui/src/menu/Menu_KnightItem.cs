/*
 * Knight menu item: maps four unlock bits to lock badges for the deck, exp fusion, sell and
 * evolution buttons, then uses those badges to gate each button. SetNotification writes the lock
 * state. Each click handler reads it back through IsShowSub and either opens the matching scene or
 * shows the locked dialog with the lock sound. The main button is refused while the lock pop's
 * main badge is showing.
 */
using UnityEngine;
using proto;
using scene;

namespace menu
{
public class Menu_KnightItem : Menu_Item
{
	/// <summary>
	/// Indices into m_pop_lock; bits 15, 16, 18 and 17 of unlock_feature_flag unlock them in this
	/// order.
	/// </summary>
	private enum LOCK
	{
		DECK = 0,
		FUSION,
		SELL,
		EVOLUTION,
	}

	[SerializeField]
	private Menu_Pop m_pop_lock;

	public override void SetNotification(HomeNotificationInfo _data)
	{
		if (0 != (_data.unlock_feature_flag & 32768))
		{
			m_pop_lock.Hide(0);
		}
		else
		{
			m_pop_lock.Show(0);
		}
		if (0 != (_data.unlock_feature_flag & 65536))
		{
			m_pop_lock.Hide(1);
		}
		else
		{
			m_pop_lock.Show(1);
		}
		if (0 != (_data.unlock_feature_flag & 262144))
		{
			m_pop_lock.Hide(2);
		}
		else
		{
			m_pop_lock.Show(2);
		}
		if (0 != (_data.unlock_feature_flag & 131072))
		{
			m_pop_lock.Hide(3);
		}
		else
		{
			m_pop_lock.Show(3);
		}
	}

	public override void HideNotification()
	{
		m_pop_lock.AllHide();
	}

	/// <summary>
	/// A locked main button uses menu message 11, while the locked sub buttons use message 10.
	/// </summary>
	protected override void onClickMain()
	{
		if (!m_mgr.enable_input)
		{
			return;
		}
		if (m_pop_lock.IsShowMain())
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			base.onClickMain();
		}
	}

	/// <summary>
	/// When the deck scene is already current, no scene change is queued, but the click sound still
	/// plays.
	/// </summary>
	private void onClickDeck()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(0))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			if (!SimpleSceneMgr.GetIns().isNowSceneID(SCENE_ID.SCENE_DECK))
			{
				SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_DECK, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			}
			onClickPlaySE();
		}
	}

	private void onClickExp()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(1))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_CARDEXPFUSION, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickSell()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(2))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_CARDSELL, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickEvo()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(3))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_CARDEVOFUSION, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}
}
}
