// Stands in for the card box's row (ui/card/CardInventoryItem.cs, left out of the build: it is written against names
// that exist nowhere). A tap on row N does what that row's click does: select its card, sphere or buddy, then tell the list.
using card_inve;
using UnityEngine;

namespace Host
{
	public class CardBoxRow : MonoBehaviour
	{
		// --tap CardBoxRow.notifyClick=N: row N of the list as shown (sorted and filtered).
		public void notifyClick(int index)
		{
			CardInventorySettings s = TSingleton<CardInventorySettings>.Instance;
			CardUtility.CardListInfo info = CardUtility.GetCardListInfo(s.ViewMode);
			int i = info.sortedCardIndexAry[index];
			if (s.ViewMode == InventoryViewMode.Sphere) s.CardSelectProcess(new CardIDPair { uniqid = info.sphrInfoAry[i].uniqid, sphrid = info.sphrInfoAry[i].sphrid });
			else if (s.ViewMode == InventoryViewMode.Buddy) s.CardSelectProcess(new CardIDPair { uniqid = info.buddyInfoAry[i].uniqid, buddyid = info.buddyInfoAry[i].buddyid });
			else s.CardSelectProcess(new CardIDPair { uniqid = info.cardInfoAry[i].uniqid, cardid = info.cardInfoAry[i].cardid });
			GetComponent<CardInventoryUpdater>().OnClickItem(index);
		}
	}
}
