/*
 * Shows a buddy's current level as sprite digits and its cap as a label. set(BuddyInfo) takes the
 * cap from BuddyDataContainer's CSV data and hides the object when info or that data is missing.
 */
using UnityEngine;
using proto;
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoLevel : INSMonoBehaviour
		{
			[SerializeField]
			private NumberTipSpriteLong nowLevelNumber;
			
			[SerializeField]
			private UILabel maxLevelLabel;
			
			public int Level
			{
				get
				{
					return nowLevelNumber.Value;
				}
			}
			
			public int MaxLevel
			{
				get
				{
					// Read back from the label text, so it reflects the last value that set wrote,
					// passed through Global.parseInt with 1 as its second argument.
					return Global.parseInt(maxLevelLabel.text, 1);
				}
			}
			
			public void set( int nowLevel, int maxLevel )
			{
				if( nowLevelNumber != null )
				{
					nowLevelNumber.Value = nowLevel;
				}
				
				if( maxLevelLabel != null )
				{
					maxLevelLabel.text = maxLevel.ToString();
				}
			}
			
			public void set( BuddyInfo info )
			{
				if( info == null )
				{
					gameObject.SetActive(false);
					return;
				}
				
				BuddyCsvData csvData = ( TSingleton<BuddyDataContainer>.Instance as BuddyDataContainer ).getBuddyCsvData( info.buddyid );
				if( csvData != null )
				{
					set( info.lv, csvData.lv_max ); 
					return;
				}
				
				gameObject.SetActive(false);
			}
		}
	}
}
