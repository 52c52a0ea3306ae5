/*
 * Draws a buddy's experience progress on a BarBase. set(BuddyInfo) looks up the level cap from
 * BuddyDataContainer and passes it with the info's exp values to the numeric set. It hides the
 * object when info or its CSV data is missing, and the numeric set does nothing while the object
 * is inactive.
 */
using UnityEngine;
using ui;
using proto;
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoExpBar : INSMonoBehaviour
		{
			//=====================================================================================
			// 定数・定義
			[SerializeField]
			private BarBase expBar;
			
			
			//=====================================================================================
			// メソッド
			public void set( int nowLevelExp, int nextLevelExp, int lv, int lvMax )
			{
				//自分がアクティブじゃないと意味がないので
				if (!gameObject.activeSelf)
				{
					return;
				}
				
				float expRate = 0.0f;
				// While a partner deck is viewed the bar is always full.
				if( DeckSl.Instance != null && DeckSl.Instance.IsPartnerDeckView == true )
				{
					expRate = 1.0f;
				}
				else if ( lv < lvMax )
				{
					// The fill is the first value over the sum of both: now 30 and next 70 give 30
					// / 100 = 0.3.
					int nextExpValue = (nowLevelExp + nextLevelExp);
					
					// When the sum is 0 the division is skipped and the bar stays empty.
					if ( nextExpValue > 0 )
						expRate = ( float )nowLevelExp / ( float )( nextExpValue );
				}
				else
				{
					expRate = 1.0f;
				}
				
				expBar.setValue(expRate);
			}
			
			
			//配分演出用
			public void setMax()
			{
				expBar.setValue(1.0);
			}
			
			public void set( BuddyInfo info )
			{
				if ( info == null )
				{
					gameObject.SetActive( false );
					return;
				}
				
				BuddyCsvData csvData = ( TSingleton<BuddyDataContainer>.Instance as BuddyDataContainer ).getBuddyCsvData( info.buddyid );
				if ( csvData != null )
				{		
					set( info.now_lv_exp, info.next_lv_exp, info.lv, csvData.lv_max );
					return;
				}
				
				gameObject.SetActive( false );
			}
		}
	}
}
