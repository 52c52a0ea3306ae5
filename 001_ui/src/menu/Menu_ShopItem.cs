/*
 * Shop menu item: one unlock bit opens the crystal shop, item shop and card exchange together, and
 * a second bit opens the item inventory. Those lock badges then gate each click. It also shows a
 * trade-shop new badge and, during a bonus or present period, a crystal bonus badge that hides the
 * new pop's main badge. The crystal shop button runs the crystal shortage process instead of
 * changing scene.
 */
using UnityEngine;
using proto;
using scene;

namespace menu
{
public class Menu_ShopItem : Menu_Item
{
	/// <summary>
	/// Bit 25 of unlock_feature_flag clears indices 0 to 2, and bit 24 clears index 3.
	/// </summary>
	private enum LOCK
	{
		CRYSTAL_SHOP = 0,
		ITEM_SHOP,
		CARD_EXCHANGE,
		ITEM_INVENTORY,
	}

	private enum BONUS
	{
		CRYSTAL_SHOP = 0,
	}

	private enum NEW
	{
		TRADE_SHOP = 0,
	}

	[SerializeField]
	private Menu_Pop m_pop_lock;

	[SerializeField]
	private Menu_Pop m_pop_bonus;

	[SerializeField]
	private Menu_Pop m_pop_new;

	public override void SetNotification(HomeNotificationInfo _data)
	{
		if (0 != (_data.unlock_feature_flag & 33554432))
		{
			m_pop_lock.Hide(0);
			m_pop_lock.Hide(1);
			m_pop_lock.Hide(2);
			// Only the exact value 1 counts as new. During a bonus or present period, the new
			// pop's main badge is hidden so the bonus badge can take its place.
			if (1 == _data.is_trade_shop_new)
			{
				m_pop_new.Show(0);
				if (GameMgr.GetIns().IsBonusOrPresentPeriod)
				{
					m_pop_new.HideMain();
				}
			}
			else
			{
				m_pop_new.Hide(0);
			}
		}
		else
		{
			m_pop_lock.Show(0);
			m_pop_lock.Show(1);
			m_pop_lock.Show(2);
			m_pop_new.Hide(0);
		}
		if (0 != (_data.unlock_feature_flag & 16777216))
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
	/// Reads the unlock flags from GameMgr's stored notification info, not from _data. The bonus
	/// badge needs both bit 25 and an active bonus or present period.
	/// </summary>
	public override void SetCrystalBonusInfo(PurchaseBonusInfo _data)
	{
		HomeNotificationInfo homeNotificationInfo = GameMgr.GetIns().NotificationInfo;
		if (0 != (homeNotificationInfo.unlock_feature_flag & 33554432))
		{
			if (GameMgr.GetIns().IsBonusOrPresentPeriod)
			{
				m_pop_bonus.Show(0);
				m_pop_new.HideMain();
			}
			else
			{
				m_pop_bonus.Hide(0);
			}
		}
		else
		{
			m_pop_bonus.Hide(0);
		}
	}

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
	/// Locked crystal shop and card exchange clicks only play the lock sound, without the dialog
	/// that item inventory shows.
	/// </summary>
	private void onClickCrystalShop()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(0))
		{
			onClickPlayLockSE();
		}
		else
		{
			ui.cmn.ShortageCrystalExecutor.GetIns().ExecShortageProcess();
			onClickPlaySE();
		}
	}

	private void onClickItemShop()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(1))
		{
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_SHOP, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickItemInventory()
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
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_ITEMINVENTORY, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickCardExchange()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(2))
		{
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_CARD_EXCHANGE, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}
}
}
