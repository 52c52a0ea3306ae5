/*
 * Shows one room member through one of three child displays (entry, reserve, in), with one active
 * at a time. RoomIn and RoomReserve pick the target display, play the UI_InOutObject close
 * animation, swap the active child in its callback and then reopen. When switching to entry, the
 * loading animation time is copied from another panel already on entry so their animations run in
 * step.
 */
using UnityEngine;

namespace ui.battle
{
	public class ArthurMemberInfo : INSMonoBehaviour
	{
		public enum DISP
		{
			ENTRY,
			RESERVE,
			IN,
		
			sizeof_DISP,
		}

		protected UI_InOutObject m_inout;

		/// <summary>
		/// Indexed by DISP, so the inspector order must be entry, reserve, in.
		/// </summary>
		[SerializeField] protected ArthurMemberInfoDisp[] m_disp = new ArthurMemberInfoDisp[(int)DISP.sizeof_DISP];

		public DISP disp
		{
			get;
			protected set;
		}

		public ArthurMemberInfoDisp info
		{
			get { return this.m_disp[(int)this.disp]; }
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected void Awake()
		{
			// Adds UI_InOutObject when missing so the transitions below always have one to use.
			this.m_inout = this.gameObject.GetComponent<UI_InOutObject>();
			if(this.m_inout == null)
			{
				this.m_inout = this.gameObject.AddComponent<UI_InOutObject>();
			}

			this.disp = DISP.ENTRY;
			m_disp[0].gameObject.SetActive(true);
			m_disp[1].gameObject.SetActive(false);
			m_disp[2].gameObject.SetActive(false);
		}


		/// <summary>
		/// ルームに入室
		/// </summary>
		public virtual void RoomIn(RoomMemberInfo member_info)
		{
			// Human players (is_cpu 0) go to IN and CPU members to ENTRY; SetInfo runs on the
			// target even when no switch follows.
			int next = (member_info.is_cpu == 0) ? (int)DISP.IN : (int)DISP.ENTRY;
			m_disp[next].SetInfo(member_info);

			if(this.disp != (DISP)next)
			{
				// Captured before disp changes, because the close callback runs later and must
				// hide the old child.
				int now = (int)this.disp;

				m_inout.Close(() => {
					m_disp[now].gameObject.SetActive(false);
					m_disp[next].gameObject.SetActive(true);

					if(next == (int)DISP.ENTRY)
					{
						foreach (ArthurPanelBase panel in TMonoBehaviourSingleton<ArthurPanelSet>.I.arthurpanels)
						{
							ArthurMemberInfo member = panel.memberInfo;
							if(member != null && member != this)
							{
								if (member.disp == DISP.ENTRY)
								{
									ArthurMemberInfoDispEntry entry_dst = m_disp[(int)DISP.ENTRY] as ArthurMemberInfoDispEntry;
									ArthurMemberInfoDispEntry entry_src = member.info as ArthurMemberInfoDispEntry;
									if (entry_dst != null && entry_src != null && entry_dst.animation != null && entry_src.animation != null)
										entry_dst.animation.time = entry_src.animation.time;
									// The search stops at the first other member on entry, even if
									// its animation could not be copied.
									break;
								}
							}
						}
					}

					m_inout.Open(null);
				});
				// disp takes the new value at once, before the callback has swapped the children.
				this.disp = (DISP)next;
			}
		}

		/// <summary>
		/// ルームに予約
		/// </summary>
		public virtual void RoomReserve(RoomMemberReserveInfo member_info)
		{
			// Reserve updates are ignored once the member is in; otherwise RESERVE or ENTRY is
			// chosen, without calling SetInfo.
			if (this.disp == DISP.IN)
				return;

			int next = (member_info.isReserve == true) ? (int)DISP.RESERVE : (int)DISP.ENTRY;
			if (this.disp != (DISP)next)
			{
				int now = (int)this.disp;

				m_inout.Close(() => {
					m_disp[now].gameObject.SetActive(false);
					m_disp[next].gameObject.SetActive(true);
					
					if (next == (int)DISP.ENTRY)
					{
						foreach (ArthurPanelBase panel in TMonoBehaviourSingleton<ArthurPanelSet>.I.arthurpanels)
						{
							ArthurMemberInfo member = panel.memberInfo;
							if (member != null && member != this)
							{
								if (member.disp == DISP.ENTRY)
								{
									ArthurMemberInfoDispEntry entry_dst = m_disp[(int)DISP.ENTRY] as ArthurMemberInfoDispEntry;
									ArthurMemberInfoDispEntry entry_src = member.info as ArthurMemberInfoDispEntry;
									if (entry_dst != null && entry_src != null && entry_dst.animation != null && entry_src.animation != null)
										entry_dst.animation.time = entry_src.animation.time;
									break;
								}
							}
						}
					}

					m_inout.Open(null);
				});
				this.disp = (DISP)next;
			}
		}
	}
}
