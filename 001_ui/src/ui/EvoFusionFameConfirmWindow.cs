/*
 * A window listing deck cards whose fame will drop, using a fixed set of EvoFusionFameConfirmItem
 * rows, that forwards left and right button presses to event subscribers. SetDeckCardUniqIds
 * stores the needed fame per card and the deck ids, then refreshes the rows.
 */
using UnityEngine;
using System;

namespace ui
{
	namespace fusion
	{
		public class EvoFusionFameConfirmWindow : ui.cmn.CmnWindowBase
		{
			/// <summary>
			/// 左ボタンオブジェクト
			/// </summary>
			[SerializeField]
			private GameObject leftButton;
			
			/// <summary>
			/// 右ボタンオブジェクト
			/// </summary>
			[SerializeField]
			private GameObject rightButton;

			/// <summary>
			/// 名声不足がおこったさいの選択名声カードの更新用
			/// </summary>
			[SerializeField]
			private EvoFusionFameConfirmItem[] fameCardList = null;

			[SerializeField]
			private ui.common.DynamicList cardList = null;

			/// <summary>左ボタン押下時の処理</summary>
			public event Action onLeftButtonFunc = null;
			
			/// <summary>右ボタン押下時の処理</summary>
			public event Action onRightButtonFunc = null;
			private int[] needFameArry = null;
			private long[] deckCardUniqueIDArray = null;

			//-------------------------------------------------------
			// public

			public void SetDeckCardUniqIds(int[] needFameArry, long[] _deckCardUniqueIDArray)
			{
				this.needFameArry = needFameArry;
				deckCardUniqueIDArray = _deckCardUniqueIDArray;

				UpdateCardIcon();
			}

			private void UpdateCardIcon()
			{
				// totalIndex is a cursor shared across rows. Each row scans forward to the next
				// card whose fame is strictly above its need, so each card fills at most one row.
				// Example: fames 5, 20 and 30 with need 10 each fill row 0 with 20→10 and row 1
				// with 30→20, and hide row 2.
				int totalIndex = 0;
				for (int i = 0; i < fameCardList.Length; ++i)
				{
					if ((deckCardUniqueIDArray.Length > i)
					    && (needFameArry.Length > i)
					    && (deckCardUniqueIDArray.Length > totalIndex))
					{
						for (int j = totalIndex; j < deckCardUniqueIDArray.Length; ++j)
						{
							totalIndex++;

							proto.CardInfo currentCardInfo = CardUtility.GetCardInfoFromID(deckCardUniqueIDArray[j], 0);
							if ((currentCardInfo != null) && (currentCardInfo.fame > needFameArry[j]))
							{
								fameCardList[i].updateItem(deckCardUniqueIDArray[j],currentCardInfo.fame, currentCardInfo.fame - needFameArry[j]);
								fameCardList[i].gameObject.SetActive(true);
								break;
							}
							fameCardList[i].gameObject.SetActive(false);

						}
					}
					else
					{
						fameCardList[i].gameObject.SetActive(false);
					}
				}
			}
			
			//-------------------------------------------------------
			// private
			
			/// <summary>ボタン押下時</summary>
			private void OnLeftButton(GameObject go)
			{
				// An event with no subscribers is null, so the press then does nothing.
				if (onLeftButtonFunc != null)
				{
					onLeftButtonFunc();
				}
			}

			private void OnRightButton(GameObject go)
			{
				if (onRightButtonFunc != null)
				{
					onRightButtonFunc();
				}
			}
		}
	}
}
