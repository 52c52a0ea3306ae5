/*
 * Wraps a single Buddy found among the group's parts and passes the slot lifecycle calls
 * (initialize, release, clear, set, update) on to it. During Awake it picks the part whose name
 * contains "Buddy". set gets this slot's hand data by index. Every other call forwards to the
 * Buddy, so that part must exist before any call.
 */
using battle;
using UnityEngine;

namespace ui.battle
{
	public class BuddySlot : ui.common.GroupClone
	{
		//===========================================================
		// <T>バディを返す.</T> 
		//===========================================================
		public Buddy buddy
		{
			get { return m_buddy; }
		}

		//===========================================================
		// <T>インデックスを返す.</T> 
		//===========================================================
		public int index
		{
			get { return m_index; }
		}





		//===========================================================
		// 
		// Non-MonoBehaviourBased variable.
		// 
		//===========================================================
		private static readonly string PARTS_NAME = "Buddy";

		private Buddy m_buddy = null;
		private int m_index = 0;





		protected override void Awake()
		{
			base.Awake();

			// Scans the inherited part list and skips null entries; if several part names contain
			// "Buddy", the last one wins.
			for (int i = 0; i < m_parts.Length; ++i)
			{
				var parts = m_parts[i];
				if (parts == null) { continue; }

				if (parts.name.Contains(PARTS_NAME) == false) { continue; }

				m_buddy = parts.GetComponent<Buddy>();
			}
		}

		//===========================================================
		/// <summary>
		/// 初期化を行う.
		/// </summary>
		/// <param name="slotIndex">インデックス.</param>
		/// <returns>TRUEが返った場合は正常に終了、FALSEが返った場合は異常終了.</returns>
		//===========================================================
		public bool initialize(int slotIndex)
		{
			// The index is stored before the buddy is initialized, so the buddy already sees the
			// right slot index when it receives this slot as its parent.
			release();
			m_index = slotIndex;
			m_buddy.initialize(this);
			return true;
		}

		//===========================================================
		/// <summary>
		/// リリースを行う.
		/// </summary>
		//===========================================================
		public void release()
		{
			m_buddy.release();
		}

		//===========================================================
		/// <summary>
		/// クリアを行う.
		/// </summary>
		//===========================================================
		public void clear()
		{
			m_buddy.clear();
		}

		//===========================================================
		/// <summary>
		/// 設定を行う.
		/// </summary>
		//===========================================================
		public void set()
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Looks up the hand slot by this slot's index; a null result reaches Buddy.set, which
			// treats it as type NONE.
			var slotdata = data.arthur.hands_data.getBuddySlot(index);
			m_buddy.set(slotdata);
		}

		//===========================================================
		/// <summary>
		/// 更新を行う.
		/// </summary>
		//===========================================================
		public void update()
		{
			m_buddy.update();
		}

		//===========================================================
		/// <summary>
		/// アニメの終了を返す.
		/// </summary>
		//===========================================================
		public bool isAnimEnd()
		{
			return m_buddy.isAnimEnd();
		}
	}
}
