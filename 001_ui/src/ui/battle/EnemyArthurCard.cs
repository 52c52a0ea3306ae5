/*
 * One card slot in the enemy hand. It stores a card type and sphere slot, mirrors them into a
 * battle card icon, and reports clicks to its owning EnemyArthur. Hovering arms m_is_press only
 * while the owner's link-card panel is open. Update then shows the skill info panel during a drag,
 * placed according to which side the member is on. In online PvP, slot 0 and delayed skills show a
 * dummy frame instead of the icon.
 */
using UnityEngine;
using ui.common;
using btl = battle;

namespace ui.battle
{
	// 敵アーサー用のカードクラス.
	public class EnemyArthurCard : INSMonoBehaviour
	{
		[SerializeField]
		ui.common.BattleCardIcon m_icon;					// カードアイコン.
		[SerializeField]
		GameObject m_dmy_frame;								// ダミーフレーム.

		/// <summary>
		/// Stays -1 until initialize sets the slot index; updateDispDummyFrame reads it.
		/// </summary>
		int m_idx = -1;										// インデックス.
		EnemyArthur m_admin;								// 自身の管理クラス.
		BATTLE5_MEMBER_TYPE m_member_type;				// プレイヤータイプ.
		private BATTLE5_CARD_TYPE m_card_type;
		private BATTLE5_SPHR_SLOT m_sphr_slot;
		/// <summary>
		/// Set by onMouseOver only when the owner allows selection, and cleared by onMouseOut,
		/// which also hides the panel.
		/// </summary>
		bool m_is_press;									// プレス中かどうか.


		// アイコン情報.
		public ui.common.BattleCardIcon Icon
		{
			get
			{
				return m_icon;
			}
		}


		// カードタイプを取るプロパティ.
		public BATTLE5_CARD_TYPE CardType
		{
			get
			{
				return m_card_type;
			}
			protected set
			{
				m_card_type = value;
			}
		}


		// カードクロスを取得する.
		public BATTLE5_SPHR_SLOT SphrSlot
		{
			get
			{
				return m_sphr_slot;
			}
			protected set
			{
				m_sphr_slot = value;
			}
		}


		// アップデートメソッド.
		protected void Update()
		{
			if( SkillInfoPanelMgr.Instance == null )
			{
				return;
			}
			
			if( m_is_press == false )
			{
				return;
			}
			
			// Positions and shows the panel only while it is hidden and a drag is in progress, so
			// it is set up once per hover.
			if( SkillInfoPanelMgr.Instance.isShow() == false )
			{
				if( InputMgr.Instance.isDrag() == true )
				{
					Global.ANCHOR anchor;
					// ENEMY1 and ENEMY2 place the panel 350 units left against the right anchor.
					// ENEMY3 and ENEMY4 place it 350 units right against the left anchor. Any
					// other type is centred.
					switch( m_member_type )
					{
						case BATTLE5_MEMBER_TYPE.ENEMY1:
						case BATTLE5_MEMBER_TYPE.ENEMY2:
							SkillInfoPanelMgr.Instance.setLocalPos( new Vector3( -350.0f , 0.0f , 0.0f ) );
							anchor = Global.ANCHOR.R;
							break;
						
						case BATTLE5_MEMBER_TYPE.ENEMY3:
						case BATTLE5_MEMBER_TYPE.ENEMY4:
							SkillInfoPanelMgr.Instance.setLocalPos( new Vector3( 350.0f , 0.0f , 0.0f ) );
							anchor = Global.ANCHOR.L;
							break;
						
						default:
							SkillInfoPanelMgr.Instance.setLocalPos( new Vector3( 0.0f , 0.0f , 0.0f ) );
							anchor = Global.ANCHOR.C;
							break;
					}
					SkillInfoPanelMgr.Instance.setTransform( Global.getAnchor( anchor ).transform , true , true );
					SkillInfoPanelMgr.Instance.set( m_member_type , CardType , SphrSlot );
					SkillInfoPanelMgr.Instance.show( true , CardType );
				}
			}
		}
		
		
		// カードの初期化.
		public void initialize( EnemyArthur admin , int idx )
		{
			m_admin = admin;
			m_idx = idx;
			
			UIButtonMessage btnmsg = null;
			// Adds four message components, which call this object's methods by name: hover in and
			// out plus click on the icon, and click on the dummy frame.
			btnmsg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnMouseOver;
			btnmsg.functionName = "onMouseOver";
			
			btnmsg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnMouseOut;
			btnmsg.functionName = "onMouseOut";

			btnmsg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
			btnmsg.functionName = "onClick";
			
			btnmsg = m_dmy_frame.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
			btnmsg.functionName = "onClick";

			updateDispDummyFrame();
		}


		// カードタイプを設定するメソッド.
		public void setCardType( BATTLE5_MEMBER_TYPE member_type , BATTLE5_CARD_TYPE t , BATTLE5_SPHR_SLOT slot )
		{
			m_member_type = member_type;
			CardType = t;
			SphrSlot = slot;
			
			// Refreshes the icon and then the dummy frame, because the frame choice reads the
			// icon's skill data.
			m_icon.setDataForBattle(member_type, t, slot, 0);
			updateDispDummyFrame();
		}
		
		
		/// <summary>
		/// update rewrites the icon data, while update2 refreshes it through updateForBattle;
		/// neither touches the dummy frame.
		/// </summary>
		public void update()
		{
			m_icon.setDataForBattle(m_member_type, CardType, SphrSlot, 0);
		}
		public void update2()
		{
			m_icon.updateForBattle(m_member_type, CardType, SphrSlot, 0);
		}
		
		// 何も設定していないかどうかを返す.
		public bool isEmpty()
		{
			return ( CardType == BATTLE5_CARD_TYPE.NONE && SphrSlot == BATTLE5_SPHR_SLOT.NONE );
		}
		
		
		// カードにマウスオーバーが入った時に呼ばれるメソッド.
		public void onMouseOver()
		{
			if( m_admin != null && m_admin.IsCardSelectable == true )
			{
				m_is_press = true;
			}
		}


		// カードにマウスオーバーが抜けたときに呼ばれるメソッド.
		public void onMouseOut()
		{
			m_is_press = false;
			if( SkillInfoPanelMgr.Instance != null )
			{
				SkillInfoPanelMgr.Instance.hide();
			}
		}

		
		// カードをクリックをした時に呼ばれるメソッド.
		public void onClick()
		{
			if( m_admin != null )
			{
				m_admin.notifySelectCardClick();
			}
		}
		
		
		// ダミーフレームの表示を更新するメソッド.
		private void updateDispDummyFrame()
		{
			// In every mode other than online PvP, the icon is shown and the dummy frame is
			// hidden.
			BATTLE5_MODE mode = btl.BattleMgr.Instance.battleMode;
			switch( mode )
			{
			case BATTLE5_MODE.PVP_ONLINE:
				// In online PvP, slot 0 always shows the dummy frame. Other slots show it only
				// while their skill reports a delay.
				if( m_idx == 0 || ( m_icon.skill_data != null && m_icon.skill_data.isDelay() == true ) )
				{
					m_dmy_frame.SetActive( true );
					m_icon.gameObject.SetActive( false );
				}
				else
				{
					m_dmy_frame.SetActive( false );
					m_icon.gameObject.SetActive( true );
				}
				break;
				
			default:
				m_dmy_frame.SetActive( false );
				m_icon.gameObject.SetActive( true );
				break;
			}
		}
	}

}
