/*
 * Cycles a CHALICE sphr's evolution-stage preview. SetSphrInfo records the starting evo_count and
 * follows the evo_id chain to the last evo_count, then resets to Early. Each click advances
 * nowState and sets the sprite to nowBtnState, the state the next click leads to. It then reports
 * the state and count to SphrInfoScene.onUpdateState. The button stays hidden from Awake until a
 * CHALICE is set.
 */
using UnityEngine;
using proto;

using ui.common;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoLvMaxStateChangeBtn : TMonoBehaviourSingleton<SphrInfoLvMaxStateChangeBtn>
		{
			private static readonly string LevelMaxSpriteNameString = "SideBtn_SphrMax_01";
			private static readonly string LevelMaxPlus1SpriteNameString = "SideBtn_SphrMax_02";
			private static readonly string LevelMaxPlus2SpriteNameString = "SideBtn_SphrMax_03";
			private static readonly string LevelMaxPlus3SpriteNameString = "SideBtn_SphrMax_04";
			private static readonly string LevelMaxPlus4SpriteNameString = "SideBtn_SphrMax_05";
			private static readonly string EarlySpriteNameString = "SideBtn_SphrMax_06";
			
			[SerializeField]
			private UISprite btnImg;

			public enum SphrState {
				LevelMax = 0,
				LevelMaxPlus1,
				LevelMaxPlus2,
				LevelMaxPlus3,
				LevelMaxPlus4,
				Early,
			};

			/// <summary>
			/// nowCount is the previewed evo_count, lowCount is the starting one, and limitCount is
			/// the last one in the evolution chain.
			/// </summary>
			private int nowCount = 0;
			private int lowCount = 0;
			private int limitCount = 0;
			
			private SphrState nowState = SphrState.Early;
			private SphrState nowBtnState = SphrState.Early;			

			protected override void Awake()
			{
				base.Awake();
				this.gameObject.SetActive(false);
			}
			
			public void SetSphrInfo( SphrInfo p_data )
			{
				if ( p_data == null ) {
					return;
				}
				
				SphrCsvData cData = TSingleton<SphrContainer>.get().getData( p_data.sphrid );

				if ( cData == null ) {
					return;
				}
				
				if ( cData.type == SPHR_TYPE.CHALICE ) {
					limitCount = lowCount = nowCount = cData.evo_count;

					SphrCsvData endCData = TSingleton<SphrContainer>.get().getData( cData.evo_id );

					// Stops when getData returns null. For example, a start of 1 with later stages
					// of 2 and 3 gives a limitCount of 3.
					while( endCData != null ) {
						limitCount = endCData.evo_count;
						endCData = TSingleton<SphrContainer>.get().getData( endCData.evo_id );
					}

					nowState = SphrState.Early;
					// The first click will show LevelMax offset by lowCount. For example, lowCount
					// 1 gives LevelMaxPlus1.
					nowBtnState = (SphrState)(0 + lowCount);

					UpdateSphrBtn();

					this.gameObject.SetActive(true);
				}
				else {
					this.gameObject.SetActive(false);
				}
			}
			
			public void UpdateSphrBtn(){
				switch( nowBtnState ){
					case SphrState.LevelMax:
						btnImg.spriteName = LevelMaxSpriteNameString;
						break;
					case SphrState.LevelMaxPlus1:
						btnImg.spriteName = LevelMaxPlus1SpriteNameString;
						break;
					case SphrState.LevelMaxPlus2:
						btnImg.spriteName = LevelMaxPlus2SpriteNameString;
						break;
					case SphrState.LevelMaxPlus3:
						btnImg.spriteName = LevelMaxPlus3SpriteNameString;
						break;
					case SphrState.LevelMaxPlus4:
						btnImg.spriteName = LevelMaxPlus4SpriteNameString;
						break;
					case SphrState.Early:
						btnImg.spriteName = EarlySpriteNameString;
						break;
				}
			}
			
			/// <summary>
			/// With lowCount 0 and limitCount 2, clicks run Early, then LevelMax (button Plus1),
			/// then Plus1 (button Plus2), then Plus2 (count 2, button Early), then back to Early
			/// (count 0, button LevelMax). Outside Early, the int value of nowState stays equal to
			/// nowCount.
			/// </summary>
			public void onClick()
			{        
				switch( nowState ) {
				case SphrState.Early:
					nowState = (SphrState)(0 + lowCount);
					nowBtnState = (SphrState)(0 + lowCount + 1);
					if (nowCount == limitCount) {
						nowBtnState = SphrState.Early;
					}
					break;
					
				case SphrState.LevelMax:
				case SphrState.LevelMaxPlus1:
				case SphrState.LevelMaxPlus2:
				case SphrState.LevelMaxPlus3:
				case SphrState.LevelMaxPlus4:
					if (nowCount + 1 > limitCount) {
						nowCount = lowCount;
						nowState = SphrState.Early;
						nowBtnState = (SphrState)(0 + lowCount);
					}
					else {
						nowState = (SphrState)((int)nowState + 1);
						nowCount++;
						nowBtnState = (SphrState)((int)nowBtnState + 1);
					}
					
					if (nowCount == limitCount) {
						nowBtnState = SphrState.Early;
					}
					break;
				}
				
				UpdateSphrBtn();
				
				SphrInfoScene.Instance.onUpdateState(nowState, nowCount);
			}
		}
	}
}
