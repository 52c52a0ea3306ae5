/*
 * Static helpers that show a reward on one of four icon widgets. SetRewardDisp picks the widget
 * from the reward type, hides the other three and hands the reward to the matching Set…Icon
 * method. That method activates its widget and fills it from reward_typeid or a fixed picture ID.
 */
namespace ui.home
{
	public static class RewardDispSetter
	{
		/// <summary>
		/// Picture IDs used for GOLD, FP and COIN rewards, whose display ignores reward_typeid.
		/// </summary>
		private static readonly int BondsPointIconID = 10020;
		private static readonly int GoldIconID = 10030;
		private static readonly int CrystalIconID = 10050;
		
		// 報酬の種類に応じたアイコンを表示する.
		public static void SetRewardDisp( proto.RewardInfo reward, ui.common.ItemImage itemImage, ui.common.CardIcon20_00 cardIcon,
		                                  ui.common.Sphere20_00 sphereIcon, ui.common.BuddyIcon20_00 buddyIcon,
		                                  bool isDispCardNum, bool isDispItemNum )
		{
			// Types with no case here, COMPLETE_ITEM among them, change no widget, though
			// SetItemIcon handles COMPLETE_ITEM when called directly.
			switch( (REWARD_TYPE)reward.type )
			{
			case REWARD_TYPE.CARD:
			case REWARD_TYPE.CARD_STACK:
				itemImage.gameObject.SetActive( false );
				sphereIcon.gameObject.SetActive( false );
				buddyIcon.gameObject.SetActive( false );
				SetCardIcon( reward, cardIcon, isDispCardNum );
				break;
			case REWARD_TYPE.SPHR:
				cardIcon.gameObject.SetActive( false );
				itemImage.gameObject.SetActive( false );
				buddyIcon.gameObject.SetActive( false );
				SetSphrIcon( reward, sphereIcon );
				break;
			case REWARD_TYPE.BUDDY:
				cardIcon.gameObject.SetActive( false );
				sphereIcon.gameObject.SetActive( false );
				itemImage.gameObject.SetActive( false );
				SetBuddyIcon( reward, buddyIcon );
				break;
			case REWARD_TYPE.GOLD:
			case REWARD_TYPE.ITEM:
			case REWARD_TYPE.FP:
			case REWARD_TYPE.COIN:
			case REWARD_TYPE.NAVI_CHARACTER:
			case REWARD_TYPE.COSTUME:
				cardIcon.gameObject.SetActive( false );
				sphereIcon.gameObject.SetActive( false );
				buddyIcon.gameObject.SetActive( false );
				SetItemIcon( reward, itemImage, isDispItemNum );
				break;
			}
		}
		
		public static void SetCardIcon( proto.RewardInfo reward, ui.common.CardIcon20_00 cardIcon, bool isDispNum )
		{
			cardIcon.gameObject.SetActive( true );
			cardIcon.setDataFromID( reward.reward_typeid );
			// With isDispNum false, the card shows a count of 1 whatever reward.num is.
			cardIcon.setCardNum( isDispNum ? reward.num : 1 );
		}
		
		public static void SetSphrIcon( proto.RewardInfo reward, ui.common.Sphere20_00 sphereIcon )
		{
			sphereIcon.gameObject.SetActive( true );
			sphereIcon.setDataFromID( reward.reward_typeid );
		}
		
		public static void SetBuddyIcon( proto.RewardInfo reward, ui.common.BuddyIcon20_00 buddyIcon )
		{
			buddyIcon.gameObject.SetActive( true );
			buddyIcon.setDataFromID( reward.reward_typeid );
		}
		
		public static void SetItemIcon( proto.RewardInfo reward, ui.common.ItemImage itemImage, bool isDispNum )
		{
			// Activated before the type switch, so it stays visible even for a type with no case
			// or a missing navi or costume record, keeping whatever image it had.
			itemImage.gameObject.SetActive( true );
			
			switch( (REWARD_TYPE)reward.type )
			{
			case REWARD_TYPE.GOLD:
				itemImage.setImageFromPictID( GoldIconID );
				itemImage.setNum( reward.num );
				itemImage.setNumVisible( isDispNum );
				break;
			case REWARD_TYPE.COMPLETE_ITEM:
			case REWARD_TYPE.ITEM:
				itemImage.setDataFromID( reward.reward_typeid );
				itemImage.setNum( reward.num );
				itemImage.setNumVisible( isDispNum );
				break;
			case REWARD_TYPE.FP:
				itemImage.setImageFromPictID( BondsPointIconID );
				itemImage.setNum( reward.num );
				itemImage.setNumVisible( isDispNum );
				break;
			case REWARD_TYPE.COIN:
				itemImage.setImageFromPictID( CrystalIconID );
				itemImage.setNum( reward.num );
				itemImage.setNumVisible( isDispNum );
				break;
			case REWARD_TYPE.NAVI_CHARACTER:
				{
					// Navi and costume rewards take their picture from master data and hide the
					// count; if the record is missing, neither the image nor the count visibility
					// changes.
					var naviData = TSingleton<NaviDataContainer>.getInstance().getNaviCsvData( reward.reward_typeid );
					if( naviData == null )
					{
						break;
					}
					itemImage.setImageFromPictID( naviData.item_pict_id );
					itemImage.setNumVisible( false );
				}
				break;
			case REWARD_TYPE.COSTUME:
				{
					var costumeData = TSingleton<CostumeContainer>.getInstance().getData( reward.reward_typeid );
					if( costumeData != null )
					{
						itemImage.setImageFromPictID( costumeData.item_pict_id );
						itemImage.setNumVisible( false );
					}
				}
				break;
			}
		}
	}
}
