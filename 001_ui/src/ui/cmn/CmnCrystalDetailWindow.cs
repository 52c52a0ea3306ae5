/*
 * A window showing the user's coin and coin_free counts, kept current through GameMgr callbacks.
 * DoInitialize subscribes OnUserInfoCoinReceive to both user-info events and draws the current
 * userInfo at once. DoDestroy unsubscribes only if initialization ran and GameMgr still exists.
 * Both the close button and going back reopen the buy-crystal window when ShortageCrystalExecutor
 * reports IsDetailed.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnCrystalDetailWindow : CmnWindowBase
	{
		[SerializeField] private UILabel m_coin_text;

		[SerializeField] private UILabel m_coin_free_text;

		protected override void DoDestroy()
		{
			if (isInitialized && TSingleton<GameMgr>.instance != null)
			{
				GameMgr instance = TSingleton<GameMgr>.instance;
				instance.onUserInfoReceiveCallback -= new Action<proto.UserInfo>(OnUserInfoCoinReceive);
				instance.onUserInfoCoinReceiveCallback -= new Action<proto.UserInfo>(OnUserInfoCoinReceive);
			}
		}

		protected override bool DoInitialize()
		{
			GameMgr instance = TSingleton<GameMgr>.instance;
			instance.onUserInfoReceiveCallback += new Action<proto.UserInfo>(OnUserInfoCoinReceive);
			instance.onUserInfoCoinReceiveCallback += new Action<proto.UserInfo>(OnUserInfoCoinReceive);
			OnUserInfoCoinReceive(instance.userInfo);
			return true;
		}

		private void OnUserInfoCoinReceive(proto.UserInfo userInfo)
		{
			if (userInfo != null)
			{
				// Both counts use the same string-table format. A null userInfo leaves the labels
				// as they were.
				string @string = StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 1);
				m_coin_text.text = string.Format(@string, userInfo.coin);
				m_coin_free_text.text = string.Format(@string, userInfo.coin_free);
			}
		}

		private void OnCloseButton()
		{
			Close();
			if (TSingleton<ShortageCrystalExecutor>.instance.IsDetailed)
			{
				TSingleton<ShortageCrystalExecutor>.instance.OpenBuyCrystalWindow();
			}
		}

		protected override void DoNotifyBack()
		{
			if (TSingleton<ShortageCrystalExecutor>.instance.IsDetailed)
			{
				TSingleton<ShortageCrystalExecutor>.instance.OpenBuyCrystalWindow();
			}
		}
	}
}
