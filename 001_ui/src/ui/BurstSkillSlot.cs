/*
 * Wraps one burst skill slot. On Awake it finds its BurstSkill panel among the cloned group parts,
 * then forwards lifecycle, update, selection and battle notifications to that panel. The panel is
 * initialized with this slot as its owner.
 */
using UnityEngine;

namespace ui
{
	namespace battle
	{
		using common;

		public class BurstSkillSlot : common.GroupClone
		{
			// 定数
			private static readonly string	PARTS_NAME		= "BurstSkill";
			
			// 変数
			private BurstSkill				m_burstskill	= null;
			private int						m_index			= 0;

			// プロパティ
			public BurstSkill		burstskill	{ get { return m_burstskill; } }
			public int				index		{ get { return m_index; } }
			/// <summary>
			/// Index is cast straight to the slot enum, so slot numbering depends on the enum's
			/// values matching the indices given to initialize.
			/// </summary>
			public BATTLE5_BURST_SKILL_SLOT	slot		{ get { return (BATTLE5_BURST_SKILL_SLOT)index; } }

			// MonoBehaviour interface
			protected override void Awake()
			{
				// base.Awake
				base.Awake();

				// 初期化.
				for( int i = 0; i < m_parts.Length; i++ )
				{
					// Scans every part; the last one whose name contains PARTS_NAME supplies
					// m_burstskill, and every forwarding method below needs one to have been
					// found.
					GameObject obj = m_parts[ i ];
					if( obj == null ){
						continue;
					}
					if( !obj.name.Contains( PARTS_NAME ) )
					{
						continue;
					}

					m_burstskill = obj.GetComponent<BurstSkill>();
				}
			}

			//! 初期化
			public bool initialize( int index )
			{
				// Releasing before storing the index lets a slot be initialized again without a
				// separate release call.
				release();

				m_index = index;

				// バーストスキルパネル
				m_burstskill.initialize( this );

				return true;
			}
			//! 開放
			public void release()
			{
				// バーストスキルパネル
				m_burstskill.release();
			}
			public void clear()
			{
				// バーストスキルパネル
				m_burstskill.clear();
			}
			public void set()
			{
				// バーストスキルパネル
				m_burstskill.set( index );
			}
			public void update()
			{
				// バーストスキルパネル
				m_burstskill.update();
			}
			public void updateSelect()
			{
				m_burstskill.updateSelect();
			}
			public bool isAnimEnd()
			{
				// バーストスキルパネル
				return m_burstskill.isAnimEnd();
			}
			// BATTLE5_STATE.BURST_SKILL_EXEC
			public void notifyBurstSkillExec()
			{
				// バーストスキルパネル
				m_burstskill.notifyBurstSkillExec();
			}
			//! 入力開始通知
			public void notifyInputStart()
			{
				m_burstskill.notifyInputStart();
			}
		}
	}
}
