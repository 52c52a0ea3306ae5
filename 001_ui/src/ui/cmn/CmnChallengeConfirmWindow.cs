/*
 * A window listing the team-battle challenges, used both inside and outside the TeamSlSt scene.
 * DoInitialize stores the static instance and saves the window's starting position. DoOpen closes
 * the window at once when there is no challenge data; otherwise it sets the list size to the
 * challenge count, scrolls to the first row and refreshes the rows. Without a TeamSlSt manager,
 * the in and out animation names are null and the window is placed at z -350. DoClose reopens the
 * pause window if one exists and runs onCloseCallback once.
 */
using UnityEngine;
using ui.common;
using System;

namespace ui.cmn
{
	public class CmnChallengeConfirmWindow : CmnWindowBase
	{
		[SerializeField] private GameObject windowObject;

		[SerializeField] private DynamicList challengeList;

		private Vector3 defaultPos = default(Vector3);

		private readonly float BATTLE_CONF_WINDOW_POS_Z = -350f;

		protected static CmnChallengeConfirmWindow m_instance = null;

		public Action onCloseCallback;

		public override string InAnimationName()
		{
			if (TSceneBaseBehaviourSingleton<TeamSlSt>.manager == null)
			{
				return null;
			}
			return base.InAnimationName();
		}

		public override string OutAnimationName()
		{
			if (TSceneBaseBehaviourSingleton<TeamSlSt>.manager == null)
			{
				return null;
			}
			return base.OutAnimationName();
		}

		public static CmnChallengeConfirmWindow instance
		{
			get
			{
				return m_instance;
			}
		}
		public static CmnChallengeConfirmWindow Instance { get { return m_instance; } }

		protected override bool DoInitialize()
		{
			m_instance = this;
			// Saved once here so that every open can rebuild its position from this value.
			defaultPos = windowObject.transform.localPosition;
			return base.DoInitialize();
		}

		protected override void DoDestroy()
		{
			base.DoDestroy();
			m_instance = null;
		}

		protected override void DoOpen()
		{
			if (TSingleton<TeamBtMgr>.instance.mchallenge == null || TSingleton<TeamBtMgr>.instance.mchallenge.infos == null)
			{
				Close();
				return;
			}
			// The position is rebuilt from defaultPos on every open, so the z override does not
			// carry into a later open inside the team scene.
			Vector3 localPosition = new Vector3(defaultPos.x, defaultPos.y, defaultPos.z);
			if (TSceneBaseBehaviourSingleton<TeamSlSt>.manager == null)
			{
				localPosition.z = BATTLE_CONF_WINDOW_POS_Z;
			}
			windowObject.transform.localPosition = localPosition;
			proto.ChallengeInfo[] infos = TSingleton<TeamBtMgr>.instance.mchallenge.infos;
			// Setting the count, the start index and then calling updateItems makes each row's
			// updateItem read its challenge by index.
			challengeList.setItemCount(infos.Length);
			challengeList.setItemIndex(0);
			challengeList.updateItems();
		}

		protected override void DoClose()
		{
			if (CmnWindowPause.instance != null)
			{
				CmnWindowPause.instance.Open();
			}
			if (onCloseCallback != null)
			{
				onCloseCallback();
				// The callback is cleared after it runs, so a later close does not call it again.
				onCloseCallback = null;
			}
		}

		private void OnClickClose()
		{
			Close();
		}

		protected override void DoNotifyBack()
		{
			OnClickClose();
		}
	}
}
