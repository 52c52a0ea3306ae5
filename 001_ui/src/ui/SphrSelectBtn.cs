/*
 * Displays one sphere slot of an arthur's deck as a button. SetSphrIocn loads the slot's icon,
 * sets is_used for chalice spheres whose hand flag is set, and shows either a turn count or a
 * disabled overlay. Clicks while is_used is set, and drags started while hovering, are passed out
 * through onStateChangeFunc and onShowSphrInfoFunc. The reservation and the info display are left
 * to whoever sets those callbacks.
 */
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		public class SphrSelectBtn : INSMonoBehaviour
		{
			[SerializeField]
			private Transform	sphrIconLink;
			[SerializeField]
			private GameObject	readyIcon;
			[SerializeField]
			private GameObject	turnCountObj;
			[SerializeField]
			private GameObject	disableObj;
			[SerializeField]
			private UILabel		turnCountLbl;
			[SerializeField]
			private GameObject	emptyIcon;

			private common.Sphere20_00	sphrIcon	= null;

			private proto.SphrInfo		sphrInfo;

			public System.Action<SphrSelectBtn>	onStateChangeFunc;
			
			private bool				is_mouse_over;

			//! 使用状態
			private bool				is_used;

			//! 使用予約状態
			private bool				is_ready;
			public bool isReady
			{
				get{
					return is_ready;
				}
				set{
					// Setting the flag also shows or hides the ready icon, which is why Awake sets
					// it to hide that icon at start.
					is_ready = value;
					readyIcon.SetActive (value);
				}
			}
			
			private ARTHUR_TYPE			arthurType;

			private BATTLE5_SPHR_SLOT	sphrSlot;

			public BATTLE5_SPHR_SLOT	SphrSlot
			{
				get{
					return sphrSlot;
				}
			}

			public bool isUsed
			{
				get{
					return is_used;
				}
			}

			public System.Action<BATTLE5_MEMBER_TYPE, BATTLE5_SPHR_SLOT> onShowSphrInfoFunc;

			private void Awake ()
			{
				isReady = false;
			}

			private void Update()
			{
				// A drag that starts while the cursor is over the button opens the info once;
				// clearing the flag stops repeats until the next mouse over.
				if( is_mouse_over )
				{
					if( TSingleton<InputMgr>.Instance.isDrag() )
					{
						onShowSkillInfo();
						is_mouse_over = false;
					}
				}
			}

			public void SetSphrIocn( ARTHUR_TYPE type, int slot )
			{
				MemberData data = BattleParamMgr.Instance.getMemberData( type );
				if( data == null ){
					return ;
				}

				isReady = false;
				
				// slot is a zero-based deck index, while the stored slot enum is slot + 1, e.g.
				// index 0 becomes enum value 1.
				global::battle.DeckData.SphrBattleData deckSphrSlot = data.arthur.deck_data.sphrbattle_datas[ slot ];

				arthurType	= type;
				sphrSlot	= (BATTLE5_SPHR_SLOT)(slot + 1);
				is_used		= false;
				if( deckSphrSlot != null && deckSphrSlot.info != null )
				{
					sphrInfo	= deckSphrSlot.info;
					bool is_chalice	= ( deckSphrSlot.csvdata != null && deckSphrSlot.csvdata.type == SPHR_TYPE.CHALICE );
					// Set only for chalice type spheres whose hand flag at the same index is true.
					is_used		= data.arthur.hands_data.is_use_grailsphr[ slot ] && is_chalice;

					emptyIcon.SetActive(false);
					if( sphrIcon == null )
					{
						// The icon prefab is loaded once; the callback reads is_used and sphrInfo
						// when loading finishes, so it shows the values from the latest call.
						UIMgr.create2DAsync( "Sphere/Sphere20_00", sphrIconLink, 
							delegate (GameObject obj) {
								sphrIcon = obj.GetComponent<common.Sphere20_00>();
								sphrIcon.setEnableBoxCol(false);
								
								setSphrIcon( is_used );

							}, this
						);
					}
					else
					{
						sphrIcon.gameObject.SetActive(true);
						setSphrIcon( is_used );
					}

					// The count applies only to a chalice sphere whose hand card is still unused:
					// a positive play_cond.param is shown in the turn count label, while zero or
					// less shows the disabled overlay.
					var handSlot = data.arthur.hands_data.getHandSlot( BATTLE5_CARD_TYPE.NONE, sphrSlot );
					if( handSlot != null && 
						is_chalice &&
						!handSlot.hand.isUse()) 
					{
						int turnCount = handSlot.hand.play_cond.param;
						if( turnCount > 0){
							turnCountObj.SetActive (true);
							disableObj.SetActive (false);
							turnCountLbl.text = StrTable.format (StrTable.MAIN_ID.BATTLE, 11, 1, turnCount);
						} else {
							turnCountObj.SetActive (false);
							disableObj.SetActive (true);
						}
					} else {
						turnCountObj.SetActive(false);
						disableObj.SetActive(false);
					}
					
				}
				else
				{
					if( sphrIcon != null )
					{
						sphrIcon.gameObject.SetActive(false);
					}
					// An empty slot clears sphrInfo, which makes onClick and onShowSkillInfo
					// return early.
					emptyIcon.SetActive(true);
					sphrInfo	= null;
					turnCountObj.SetActive(false);
					disableObj.SetActive(false);
				}
			}

			private void setSphrIcon( bool is_use )
			{
				if( sphrIcon == null || sphrInfo == null ){
					return ;
				}

				sphrIcon.setDataFromSphrInfo( sphrInfo );
				sphrIcon.setVisibleLockIcon( false );
				// The filter colour is switched on when is_use is false.
				sphrIcon.setFilterColor( !is_use );
			}

		#region Event
			//! クリックした時のイベント
			//! ユーザーフェイズの時にクリックできる
			private void onClick()
			{
				if( sphrInfo == null ){
					return ;
				}
						
				// Only a sphere with is_used set reacts; the state change itself is left to
				// onStateChangeFunc.
				if( !is_used ){
					return ;
				}

				// 解除
				Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1.0f );

				if( onStateChangeFunc != null )
				{
					onStateChangeFunc( this );
				}
			}

			//! マウスオーバーした時のイベント
			private void onMouseOver()
			{
				is_mouse_over = true;
			}

			//! マウスカーソルがボタン領域から出た時のイベント
			private void onMouseOut()
			{
				is_mouse_over = false;
				// Leaving the button hides any open skill info panel.
				TSingleton<SkillInfoPanelMgr>.Instance.hide();
			}

			//! マウスを押しっぱなしにした時のイベント
			private void onShowSkillInfo()
			{
				MemberData data = BattleParamMgr.Instance.getMemberData( arthurType );
				if( data == null )
				{
					return ;
				}

				if( sphrInfo == null )
				{
					return ;
				}

				if( onShowSphrInfoFunc != null )
				{
					onShowSphrInfoFunc( data.member_type, sphrSlot );
				}
			}
			#endregion

		}
	}
}
