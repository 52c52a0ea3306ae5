/*
 * Confirmation dialog that shows a list of deck cards, spheres and buddies by their unique ids. It
 * keeps three id arrays, sizes cardList to their combined length, and answers each list item's
 * request through the static OnGetCardUniqueIDFunc, which is hooked in DoInitialize and unhooked
 * in DoDestroy. Open(mode) sets the body and info texts for the mode, refreshes the list and jumps
 * to its first item. The left and right buttons only raise their events.
 */
using UnityEngine;
using System;

namespace ui.card
{
    public class DeckCardUseCheckWindow : ui.cmn.CmnWindowBase {
		public enum OpenMode{
			Sell,
			Material,
			SphereSell,
			SphereMaterial,
			BuddySell,
			BuddyMaterial,
			CardMove,
			EvoMaterial,
		}
		[SerializeField]
		UILabel titleLabel;

		[SerializeField]
		UILabel bodyLabel;

		[SerializeField]
		UILabel infoLabel;

		[SerializeField]
		GameObject leftButton;

		[SerializeField]
		UILabel leftButtonLabel;

		[SerializeField]
		GameObject rightButton;

		[SerializeField]
		UILabel rightButtonLabel;

		[SerializeField]
		ui.common.DynamicList cardList;

		/// <summary>
		/// Result of GetUniqueID: an id plus flags telling which array it came from.
		/// </summary>
		public class UniqIDData{
			public long uniqid;
			public bool is_sphere;
			public bool is_buddy;
		}

		long[] deckCardUniqueIDArray;

		long[] deckSphereUniqueIDArray;

		long[] deckBuddyUniqueIDArray;

		public event Action onLeftButtonFunc;
		public event Action onRightButtonFunc;

		//-----------------------------------------------.
		protected override bool DoInitialize()
		{
			// ListItemのGetUniqueIDにコールバック登録
			DeckCardUseCheckListItem.OnGetCardUniqueIDFunc += GetUniqueID;
			return true;
		}

		public void Open( OpenMode a ){
			Open ();
			// Sell, SphereSell and BuddySell share one body text, and the three material modes
			// share another. The info line uses one text for Sell, Material and CardMove, a second
			// text for the buddy modes, and is empty for the sphere modes and EvoMaterial.
			switch (a) {
			case OpenMode.Sell:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 0) );
				infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 1) ;
				break;
			case OpenMode.Material:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 10) );
				infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 1) ;
				break;
			case OpenMode.SphereSell:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 0) );
				infoLabel.text = string.Empty; 
				break;
			case OpenMode.SphereMaterial:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 10) );
				infoLabel.text = string.Empty;
				break;
			case OpenMode.BuddySell:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 0) );
				infoLabel.text = infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 2);
				break;
			case OpenMode.BuddyMaterial:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 10) );
				infoLabel.text = infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 2);
				break;
			case OpenMode.CardMove:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 11) );
				infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 10, 1) ;
				break;
			case OpenMode.EvoMaterial:
				bodyLabel.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 20, 10) );
				infoLabel.text = string.Empty;
				break;
			}

			UpdateCardIcon();

			cardList.setItemIndex(0, false);
		}

		protected override void DoDestroy()
		{
			DeckCardUseCheckListItem.OnGetCardUniqueIDFunc -= GetUniqueID;
		}
	
		public void SetDeckCardUniqIds(long[] cardUniqIds)
		{
			deckCardUniqueIDArray = cardUniqIds;
			UpdateCardIcon();
		}

		public void SetDeckSphereUniqIds(long[] cardUniqIds)
		{
			deckSphereUniqueIDArray = cardUniqIds;
			UpdateCardIcon();
		}

		public void SetDeckBuddyUniqIds(long[] cardUniqIds)
		{
			deckBuddyUniqueIDArray = cardUniqIds;
			UpdateCardIcon();
		}

		void UpdateCardIcon()
		{
			int item_count = 0;

			// The count is the sum of the lengths of the non-null arrays; for example, 3 cards and
			// 2 spheres give 5.
			if (deckCardUniqueIDArray != null)
			{
				item_count += deckCardUniqueIDArray.Length;
			}
			if (deckSphereUniqueIDArray != null)
			{
				item_count += deckSphereUniqueIDArray.Length;
			}
			if (deckBuddyUniqueIDArray != null)
			{
				item_count += deckBuddyUniqueIDArray.Length;
			}

			// With zero ids, the list count is not changed and the previous count stays.
			if (item_count != 0)
			{
				cardList.setItemCount(item_count);
			}

			cardList.updateItems();
		}

		public void SetTitleText(string text)
		{
			titleLabel.text = text;
		}

		public void SetLeftButtonText( string text ){
			leftButtonLabel.text = text;
		}
		public void SetRightButtonText( string text ){
			rightButtonLabel.text = text;
		}

		void OnLeftButton( GameObject obj ){
			if( onLeftButtonFunc != null ){
				onLeftButtonFunc();
			}
		}
		void OnRightButton( GameObject obj ){
			if( onRightButtonFunc != null ){
				onRightButtonFunc();
			}
		}

		DeckCardUseCheckWindow.UniqIDData GetUniqueID(int index)
		{
			DeckCardUseCheckWindow.UniqIDData data = new DeckCardUseCheckWindow.UniqIDData ();

			// Card ids fill the first indices.
			if (deckCardUniqueIDArray != null && index < deckCardUniqueIDArray.Length)
			{
				data.uniqid = deckCardUniqueIDArray[index];
				data.is_sphere = false;
				data.is_buddy = false;
				return data;
			}
			

			// Spheres follow the cards: with 3 cards and 2 spheres, index 4 reads sphere[1]. A
			// non-empty sphere array ends the lookup here with the result marked as a sphere, and
			// an index past its range leaves uniqid at 0.
			if (deckSphereUniqueIDArray != null && deckSphereUniqueIDArray.Length != 0)
			{
				if (deckCardUniqueIDArray == null && index < deckSphereUniqueIDArray.Length)
				{
					data.uniqid = deckSphereUniqueIDArray[index];
				}
				else if (deckCardUniqueIDArray != null && index < deckSphereUniqueIDArray.Length + deckCardUniqueIDArray.Length)
				{
					data.uniqid = deckSphereUniqueIDArray [index - deckCardUniqueIDArray.Length];
				}
				data.is_buddy = false;
				data.is_sphere = true;
				return data;
			}
 			
			// Reached only when the sphere array is null or empty. Buddies then follow the cards
			// with the same offset.
			if (deckBuddyUniqueIDArray != null && deckBuddyUniqueIDArray.Length != 0)
			{
				if (deckCardUniqueIDArray == null && index < deckBuddyUniqueIDArray.Length)
				{
					data.uniqid = deckBuddyUniqueIDArray[index];
				}
				else if (deckCardUniqueIDArray != null && index < deckBuddyUniqueIDArray.Length + deckCardUniqueIDArray.Length)
				{
					data.uniqid = deckBuddyUniqueIDArray [index - deckCardUniqueIDArray.Length];
				}
				data.is_buddy = true;
				data.is_sphere = false;
				return data;
			}

			// When no array covers the index, the result has uniqid 0 and both flags false.
			return data;
		}
	}
}
