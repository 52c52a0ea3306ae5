/*
 * Base for gacha confirm windows: subclasses fill the view in SetGachaInfos and report presses
 * through the protected Run methods. These raise events that the owner subscribes to, and each Run
 * does nothing when no handler is attached.
 */
namespace ui.gacha
{
	using proto;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class IGachaCheckWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField]
		private GameObject filterObject;

		public void SetActiveFilter(bool isActive)
		{
			// The filter object is optional; without it this call does nothing.
			if (filterObject != null)
			{
				filterObject.SetActive(isActive);
			}
		}

		public virtual void SetGachaInfos(List<GachaInfo> list)
		{
		}

		// 側からガチャ実行用のイベントを代入して利用する
		public event Action<GachaInfo> OnExecGachaFunc;

		// 側からクローズボタンを押した時のイベントを代入して利用する
		public event Action OnCloseButtonFunc;

		// ユニット排出比率ウィンドウを開く時のイベントを代入して利用する
		public event Action<GachaInfo> OnOpenUnitRatioFunc;

		/// <summary>
		/// Removes every subscriber from all three events at once.
		/// </summary>
		public virtual void ClearEvents()
		{
			OnExecGachaFunc = null;
			OnCloseButtonFunc = null;
			OnOpenUnitRatioFunc = null;
		}

		protected void RunExecGachaEvent(GachaInfo gachaInfo)
		{
			if (OnExecGachaFunc != null)
			{
				OnExecGachaFunc(gachaInfo);
			}
		}

		protected void RunCloseButtonEvent()
		{
			if (OnCloseButtonFunc != null)
			{
				OnCloseButtonFunc();
			}
		}

		protected void RunOpenUnitRatioEvent(GachaInfo gachaInfo)
		{
			if (OnOpenUnitRatioFunc != null)
			{
				OnOpenUnitRatioFunc(gachaInfo);
			}
		}

		protected override void DoNotifyBack()
		{
			// カード詳細画面が開いている場合は、先にカード詳細画面を閉じる.
			if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isOpen())
			{
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.close();
				return;
			}
			base.DoNotifyBack();
		}
	}
}
