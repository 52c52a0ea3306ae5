/*
 * Runs the row of gimmick list items shown during a team race battle. It opens and closes the
 * window, and it shows a skill info panel while an unlocked item with a count above zero is
 * pressed during a drag. Script-driven steps (preview, fix, phase) each register two signal
 * handlers on a scriptor and write the item's object, index, counts, type and picture id into it
 * as named values. The scriptor later fires those signals, which update the item's icon or count
 * from the values it holds. The check methods compare an item's shown count with the matching
 * server list to tell whether a step changes anything.
 */
using UnityEngine;

namespace ui.battle
{
	public class TeamRaceReserveGimmick : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Items are identified by position, and the same index is used into the server's type and
		/// count lists.
		/// </summary>
		[SerializeField] private ui.common.GimmickListItem[] m_item_list;
		/// <summary>
		/// Set by notifyUserAttack and cleared by notifyInputStart or onMouseOut; while it is set,
		/// hovering starts nothing and Update ends any active press.
		/// </summary>
		bool m_is_lock = false;
		private bool m_is_press = false;
		/// <summary>
		/// -1 means no item is hovered; onMouseOver sets it to the matching slot and onMouseOut
		/// resets it.
		/// </summary>
		private int m_mouse_over_idx = (-1);
		/// <summary>
		/// Signal and value names shared with the scriptor; the notify methods write values under
		/// these names and the signal handlers read them back.
		/// </summary>
		static readonly string GIMMICK_ITEM_UPDATE_ICON_SIGNAL = "GimmickItemIconSignal";
		static readonly string GIMMICK_ITEM_UPDATE_NUM_SIGNAL = "GimmickItemNumSignal";
		static readonly string GIMMICK_ITEM_OBJ_VALUE_NAME = "gimmick_item_obj";
		static readonly string GIMMICK_ITEM_IDX_VALUE_NAME = "gimmick_item_idx";
		static readonly string GIMMICK_ITEM_BASE_GIMMICK_TYPE_VALUE_NAME = "gimmick_item_base_gimmick_type";
		static readonly string GIMMICK_ITEM_NEXT_GIMMICK_TYPE_VALUE_NAME = "gimmick_item_next_gimmick_type";
		static readonly string GIMMICK_ITEM_NOW_NUM_VALUE_NAME = "gimmick_item_now_num";
		static readonly string GIMMICK_ITEM_NEXT_NUM_VALUE_NAME = "gimmick_item_next_num";
		static readonly string GIMMICK_ITEM_MSG_VALUE_NAME = "gimmick_item_msg";
		static readonly string GIMMICK_ITEM_PICT_ID_VALUE_NAME = "gimmick_item_pict_id";
		public override string InAnimationName()
		{
			return "Battle_AutoBtn_In_00";
		}
		public override string OutAnimationName()
		{
			return "Battle_AutoBtn_Out_00";
		}
		protected override bool DoInitialize()
		{
			isBackButtonAutoClose = false;
			// Each item is given its slot index, then the window starts closed until uiInOut opens
			// it.
			for (int i = 0, iMax = m_item_list.Length; i < iMax; i++)
			{
				m_item_list[i].initialize(i);
			}
			Close();
			return true;
		}
		protected virtual void Update()
		{
			// Nothing happens unless a press is active on a slot inside the list.
			if (!m_is_press || m_mouse_over_idx < 0 || m_mouse_over_idx >= m_item_list.Length)
			{
				return;
			}
			ui.common.GimmickListItem item = m_item_list[m_mouse_over_idx];
			// A locked window, an item whose type is the sizeof sentinel (the type
			// notifyGimmickComeback sets for a zero count), or a count of zero ends the hover and
			// hides the panel.
			if (m_is_lock
				|| item.type >= TEAMBATTLE_GIMMICK_TYPE.sizeof_TEAMBATTLE_GIMMICK_TYPE
				|| item.num <= 0)
			{
				this.onMouseOut();
				return;
			}
			if (TSingleton<SkillInfoPanelMgr>.Instance == null)
			{
				return;
			}
			// The panel is set up only once per press: while it is already showing, or while no
			// drag is in progress, this frame does nothing.
			if (TSingleton<SkillInfoPanelMgr>.Instance.isShow()
				|| !TSingleton<InputMgr>.Instance.isDrag())
			{
				return;
			}
			TSingleton<SkillInfoPanelMgr>.Instance.setTransform(Global.getAnchor(Global.ANCHOR.R).transform, true, true);
			TSingleton<SkillInfoPanelMgr>.Instance.setLocalPos(new Vector3((-600), 150, 0));
			TSingleton<SkillInfoPanelMgr>.Instance.set(item.type);
			TSingleton<SkillInfoPanelMgr>.Instance.show(true, BATTLE5_CARD_TYPE.NONE);
		}
		public void uiInOut(bool is_in, bool is_finish = false)
		{
			if (is_in)
			{
				Open();
			}
			else
			{
				Close();
			}
		}
		public void notifyGimmickPreview(ScriptorBase scriptor, int idx)
		{
			// An index past the item list writes nothing to the scriptor, not even the signal
			// handlers.
			if (idx >= m_item_list.Length)
			{
				return;
			}
			// Handlers are registered first, so if the server preview is missing only the object,
			// index and current count reach the scriptor, while base type, next count and picture
			// id stay unset.
			setCommonGimmick(scriptor);
			if (scriptor != null)
			{
				scriptor.setValue(GIMMICK_ITEM_OBJ_VALUE_NAME, new ScriptorVariableGameObject(m_item_list[idx].gameObject));
				scriptor.setValue(GIMMICK_ITEM_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
				scriptor.setValue(GIMMICK_ITEM_NOW_NUM_VALUE_NAME, new ScriptorVariableInt(m_item_list[idx].num));
				if (TSingleton<BattlesvMgr>.Instance == null)
				{
					return;
				}
				GimmickPreview preview = TSingleton<BattlesvMgr>.Instance.m_gimmick_preview;
				if (preview == null)
				{
					return;
				}
				// Both server lists must be long enough for this slot.
				if (idx >= preview.gimmick_type_list.Length
					|| idx >= preview.num_list.Length)
				{
					return;
				}
				scriptor.setValue(GIMMICK_ITEM_BASE_GIMMICK_TYPE_VALUE_NAME, new ScriptorVariableInt(preview.gimmick_type_list[idx]));
				scriptor.setValue(GIMMICK_ITEM_NEXT_NUM_VALUE_NAME, new ScriptorVariableInt(preview.num_list[idx]));
				// The picture is looked up by the server's type, not by the item's current type.
				scriptor.setValue(GIMMICK_ITEM_PICT_ID_VALUE_NAME, new ScriptorVariableInt(this.getPictID(preview.gimmick_type_list[idx])));
			}
		}
		/// <summary>
		/// True when the preview would change the slot's count, e.g. shown count 3 and preview
		/// count 1 gives true; a missing manager or preview gives false.
		/// </summary>
		public bool checkGimmickPreviewAction(int idx)
		{
			if (TSingleton<BattlesvMgr>.Instance == null)
			{
				return false;
			}
			GimmickPreview preview = TSingleton<BattlesvMgr>.Instance.m_gimmick_preview;
			if (preview == null)
			{
				return false;
			}
			return (m_item_list[idx].num != preview.num_list[idx]);
		}
		/// <summary>
		/// Same flow as notifyGimmickPreview, but it reads the fixed result and also passes that
		/// slot's message.
		/// </summary>
		public void notifyGimmickFix(ScriptorBase scriptor, int idx)
		{
			if (idx >= m_item_list.Length)
			{
				return;
			}
			setCommonGimmick(scriptor);
			if (scriptor != null)
			{
				scriptor.setValue(GIMMICK_ITEM_OBJ_VALUE_NAME, new ScriptorVariableGameObject(m_item_list[idx].gameObject));
				scriptor.setValue(GIMMICK_ITEM_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
				scriptor.setValue(GIMMICK_ITEM_NOW_NUM_VALUE_NAME, new ScriptorVariableInt(m_item_list[idx].num));
				if (TSingleton<BattlesvMgr>.Instance == null)
				{
					return;
				}
				GimmickFix fix = TSingleton<BattlesvMgr>.Instance.m_gimmick_fix;
				if (fix == null)
				{
					return;
				}
				if (idx >= fix.gimmick_type_list.Length
					|| idx >= fix.num_list.Length)
				{
					return;
				}
				scriptor.setValue(GIMMICK_ITEM_BASE_GIMMICK_TYPE_VALUE_NAME, new ScriptorVariableInt(fix.gimmick_type_list[idx]));
				scriptor.setValue(GIMMICK_ITEM_NEXT_NUM_VALUE_NAME, new ScriptorVariableInt(fix.num_list[idx]));
				scriptor.setValue(GIMMICK_ITEM_MSG_VALUE_NAME, new ScriptorVariableString(fix.msg_list[idx]));
				scriptor.setValue(GIMMICK_ITEM_PICT_ID_VALUE_NAME, new ScriptorVariableInt(this.getPictID(fix.gimmick_type_list[idx])));
			}
		}
		public bool checkGimmickFixAction(int idx)
		{
			if (TSingleton<BattlesvMgr>.Instance == null)
			{
				return false;
			}
			GimmickFix fix = TSingleton<BattlesvMgr>.Instance.m_gimmick_fix;
			if (fix == null)
			{
				return false;
			}
			return (m_item_list[idx].num != fix.num_list[idx]);
		}
		/// <summary>
		/// Unlike preview and fix, every value comes from the item itself rather than from server
		/// data, and the next count is fixed at 0.
		/// </summary>
		public void notifyGimmickPhase(ScriptorBase scriptor, int idx)
		{
			this.setCommonGimmick(scriptor);
			if (scriptor != null)
			{
				scriptor.setValue(GIMMICK_ITEM_OBJ_VALUE_NAME, new ScriptorVariableGameObject(m_item_list[idx].gameObject, false));
				scriptor.setValue(GIMMICK_ITEM_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
				scriptor.setValue(GIMMICK_ITEM_NOW_NUM_VALUE_NAME, new ScriptorVariableInt(m_item_list[idx].num));
				scriptor.setValue(GIMMICK_ITEM_BASE_GIMMICK_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_item_list[idx].type));
				scriptor.setValue(GIMMICK_ITEM_NEXT_NUM_VALUE_NAME, new ScriptorVariableInt(0));
				scriptor.setValue(GIMMICK_ITEM_PICT_ID_VALUE_NAME, new ScriptorVariableInt(this.getPictID((int)m_item_list[idx].type)));
			}
		}
		/// <summary>
		/// Compares the slot against the server action's count list and returns true when the count
		/// would change.
		/// </summary>
		public bool checkGimmickPhaseAction(int idx)
		{
			if (TSingleton<BattlesvMgr>.Instance == null)
			{
				return false;
			}
			GimmickAction action = TSingleton<BattlesvMgr>.Instance.m_gimmick_action;
			if (action == null)
			{
				return false;
			}
			return (m_item_list[idx].num != action.num_list[idx]);
		}
		/// <summary>
		/// Applies server comeback data to a slot directly, with no scriptor involved.
		/// </summary>
		public void notifyGimmickComeback(int idx)
		{
			if (TSingleton<BattlesvMgr>.Instance == null)
			{
				return;
			}
			GimmickComeback next = TSingleton<BattlesvMgr>.Instance.m_gimmick_comeback;
			if (next == null)
			{
				return;
			}
			if (idx >= next.gimmick_type_list.Length || idx >= next.num_list.Length)
			{
				return;
			}
			// A count of 0 swaps the icon to the sizeof sentinel type, e.g. count 0 with type 2
			// shows the sentinel rather than type 2; otherwise the server type is used.
			TEAMBATTLE_GIMMICK_TYPE next_gimmick = next.num_list[idx] == 0 ? TEAMBATTLE_GIMMICK_TYPE.sizeof_TEAMBATTLE_GIMMICK_TYPE : (TEAMBATTLE_GIMMICK_TYPE)next.gimmick_type_list[idx];
			m_item_list[idx].updateItemIcon(next_gimmick);
			m_item_list[idx].updateItemNum(next.num_list[idx]);
		}
		void setCommonGimmick(ScriptorBase scriptor)
		{
			if (scriptor != null)
			{
				// The handlers read the next type or count back from the scriptor's values, so the
				// script decides when the item visibly changes.
				scriptor.AddSignalFunc(GIMMICK_ITEM_UPDATE_ICON_SIGNAL, new ScriptorBase.SignalFunc(updateGimmickItemIconSignal));
				scriptor.AddSignalFunc(GIMMICK_ITEM_UPDATE_NUM_SIGNAL, new ScriptorBase.SignalFunc(updateGimmickItemNumSignal));
			}
		}
		public void updateGimmickItemIconSignal(ScriptorBase scriptor)
		{
			// This class never writes the next-type value, so it comes only from the scriptor's
			// own values; if either lookup yields null, the signal is ignored.
			ScriptorVariableInt next_gimmick_type_var = scriptor.getValue<ScriptorVariableInt>(GIMMICK_ITEM_NEXT_GIMMICK_TYPE_VALUE_NAME);
			ScriptorVariableInt idx_var = scriptor.getValue<ScriptorVariableInt>(GIMMICK_ITEM_IDX_VALUE_NAME);
			if (next_gimmick_type_var == null
				|| idx_var == null)
			{
				return;
			}
			int idx = idx_var.getInt();
			TEAMBATTLE_GIMMICK_TYPE next_gimmick_type = (TEAMBATTLE_GIMMICK_TYPE)next_gimmick_type_var.getInt();
			if (idx >= m_item_list.Length)
			{
				return;
			}
			m_item_list[idx].updateItemIcon(next_gimmick_type);
		}
		public void updateGimmickItemNumSignal(ScriptorBase scriptor)
		{
			// The next count is written by the notify methods (the server count, or 0 in the phase
			// step), so this signal moves the shown count to that value.
			ScriptorVariableInt next_num_var = scriptor.getValue<ScriptorVariableInt>(GIMMICK_ITEM_NEXT_NUM_VALUE_NAME);
			ScriptorVariableInt idx_var = scriptor.getValue<ScriptorVariableInt>(GIMMICK_ITEM_IDX_VALUE_NAME);
			if (next_num_var == null
				|| idx_var == null)
			{
				return;
			}
			int idx = idx_var.getInt();
			int next_num = next_num_var.getInt();
			if (idx >= m_item_list.Length)
			{
				return;
			}
			m_item_list[idx].updateItemNum(next_num);
		}
		/// <summary>
		/// Finds the gimmick skill record for the room's gimmick id, taken from the
		/// countdown-finish data, then the icon entry with a matching type; if either lookup fails
		/// it returns 0.
		/// </summary>
		int getPictID(int gimmick_type)
		{
			GimmickSkillCsvData data = TSingleton<GimmickSkillContainer>.Instance.getData(TSingleton<BattlesvMgr>.Instance.m_roomcountdown_finish.gimmickid);
			if (data == null)
			{
				return 0;
			}
			GimmickCsvData gimmick_data = data.icon_data_list.Find((GimmickCsvData item) =>
			{
				return (item.gimmick_type == gimmick_type);
			});
			if (gimmick_data == null)
			{
				return 0;
			}
			return gimmick_data.pict_id;
		}
		public void notifyInputStart()
		{
			// Hovering works again once the player can give input.
			m_is_lock = false;
		}
		public void notifyUserAttack()
		{
			m_is_lock = true;
		}
		public void onMouseOver(GameObject go)
		{
			if (m_is_lock)
			{
				return;
			}
			// If the component is not one of m_item_list, the press flag is still set, but the
			// index keeps its previous value.
			ui.common.GimmickListItem item = go.GetComponent<ui.common.GimmickListItem>();
			if (item == null)
			{
				return;
			}
			this.m_is_press = true;
			for (int i = 0, max = m_item_list.Length; i < max; i++)
			{
				if (item == m_item_list[i])
				{
					this.m_mouse_over_idx = i;
					break;
				}
			}
		}
		public void onMouseOut()
		{
			// Mouse out also clears the lock, so the next hover after an attack works again.
			if (m_is_lock)
			{
				m_is_lock = false;
			}
			this.m_is_press = false;
			this.m_mouse_over_idx = (-1);
			if (TSingleton<SkillInfoPanelMgr>.Instance != null)
			{
				TSingleton<SkillInfoPanelMgr>.Instance.hide();
			}
		}
	}
}
