/*
 * Lets the player choose which value card icons display (level, rarity, skill, stats and so on)
 * and reports the choice through me_close_callback. Open converts the current view mode to a
 * toggle index, subscribes OnSelectViewMode to the toggle group and marks that toggle selected. A
 * later toggle change converts the index back to a view mode, raises the event and closes the
 * window. The handler is added in Open and removed in DoClose, so each Open should be paired with
 * a close. SetOpenMode swaps between the buddy and card child objects, and initialization starts
 * with the card one.
 */
namespace ui.card_inve
{
	public class CardInveCardViewChangeWindow : ui.cmn.CmnWindowBase
	{
        [UnityEngine.SerializeField] private ui.common.ToggleGroup m_filter_toggle;
        [UnityEngine.SerializeField] private UnityEngine.GameObject m_buddyObject;
        [UnityEngine.SerializeField] private UnityEngine.GameObject m_cardObject;
        /// <summary>
        /// Each value is the toggle index used with m_filter_toggle, so both converters depend on
        /// this numbering. None (12) has no case in either switch.
        /// </summary>
        private enum ToggleType
		{
			Level   = 0,
            Rarity  = 1,
            Skill   = 2,
            Cost    = 3,
            Hp      = 4,
            Atk     = 5,
            Int     = 6,
            Mnd     = 7,
            Fame    = 8,
            Love    = 9,
            ExSkill = 10,
            Abiruty = 11,
            None    = 12,
		};

		/// <summary>
		/// Raised only after a toggle is chosen, just before closing. It is not raised when the
		/// window is closed through OnCloseButton.
		/// </summary>
		public event System.Action<ui.common.CardIcon20_00.ViewMode>	me_close_callback;

		protected override bool DoInitialize()
		{
            // Starts in card layout: m_cardObject is shown and m_buddyObject is hidden.
            SetOpenMode(false);
			return true;
		}

        public void SetOpenMode(bool in_is_buddy)
        {
            m_buddyObject.gameObject.SetActive(in_is_buddy);
            m_cardObject.gameObject.SetActive(!in_is_buddy);
        }

		public void Open(ui.common.CardIcon20_00.ViewMode in_current_mode)
		{
            bool is_buddy = global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Buddy);
            int next_toggle_type = (int)this.ConvertToToggleType(in_current_mode);
            // DoClose removes this subscription. Calling Open twice without closing would register
            // the handler twice.
            m_filter_toggle.OnGroupStateChangeFunc += this.OnSelectViewMode;
            m_filter_toggle.SetToggleState(next_toggle_type, common.ToggleState.Selected, false);
            this.Open();
        }

        protected override void DoClose()
        {
            m_filter_toggle.OnGroupStateChangeFunc -= this.OnSelectViewMode;
            base.DoClose();
        }

        void OnSelectViewMode(ui.common.ToggleBase toggle, int index)
		{
			// An index outside 0–11 converts to ViewMode.None.
			var selected_viewmode = this.ConvertToViewMode(index);

            // The closure captures the converted mode, so the deferred Skill path reports the same
            // value as the immediate path.
            global::battle.SkillParameterCacheRunner.Callback cb = (bool is_success) =>
            {
                OnSelectViewModeImpl(selected_viewmode);
            };

            // Only the Skill mode preloads skill data for all cards before reporting; every
            // other mode reports at once.
            if (selected_viewmode == ui.common.CardIcon20_00.ViewMode.Skill)
            {
                global::battle.SkillParameterCacheRunner.StartAllCard(this, cb);
            }
            else
            {
                cb(true);
            }
        }

		void OnSelectViewModeImpl(ui.common.CardIcon20_00.ViewMode in_selected_viewmode)
		{
			// Guards against the case where nothing has subscribed.
			if (this.me_close_callback != null) {
				this.me_close_callback(in_selected_viewmode);
			}

			// Closing runs DoClose, which detaches the toggle handler before the base close logic.
			this.Close();
		}

		/// <summary>
		/// Closes without reporting a mode.
		/// </summary>
		void OnCloseButton()
		{
			this.Close();
        }

        ui.common.CardIcon20_00.ViewMode ConvertToViewMode(int in_toggle_type_index)
		{
			switch ((ToggleType)in_toggle_type_index) {
			case ToggleType.Level: return ui.common.CardIcon20_00.ViewMode.Level;
			case ToggleType.Rarity: return ui.common.CardIcon20_00.ViewMode.Rarity;
			case ToggleType.Skill: return ui.common.CardIcon20_00.ViewMode.Skill;
			case ToggleType.Cost: return ui.common.CardIcon20_00.ViewMode.Cost;
			case ToggleType.Hp: return ui.common.CardIcon20_00.ViewMode.Hp;
			case ToggleType.Atk: return ui.common.CardIcon20_00.ViewMode.Atk;
			case ToggleType.Int: return ui.common.CardIcon20_00.ViewMode.Int;
			case ToggleType.Mnd: return ui.common.CardIcon20_00.ViewMode.Mnd;
			case ToggleType.Fame: return ui.common.CardIcon20_00.ViewMode.Fame;
			case ToggleType.Love: return ui.common.CardIcon20_00.ViewMode.Love;
			case ToggleType.ExSkill: return ui.common.CardIcon20_00.ViewMode.ExSkill;
			case ToggleType.Abiruty: return ui.common.CardIcon20_00.ViewMode.Abiruty;
			}
			// Fallback for any unmapped index, for example 12 (None) or -1.
			return ui.common.CardIcon20_00.ViewMode.None;
		}
        ToggleType ConvertToToggleType(ui.common.CardIcon20_00.ViewMode in_viewmode)
        {
            switch(in_viewmode)
            {
            case ui.common.CardIcon20_00.ViewMode.Level: return ToggleType.Level;
            case ui.common.CardIcon20_00.ViewMode.Rarity: return ToggleType.Rarity;
            case ui.common.CardIcon20_00.ViewMode.Skill: return ToggleType.Skill;
            case ui.common.CardIcon20_00.ViewMode.Cost: return ToggleType.Cost;
            case ui.common.CardIcon20_00.ViewMode.Hp: return ToggleType.Hp;
            case ui.common.CardIcon20_00.ViewMode.Atk: return ToggleType.Atk;
            case ui.common.CardIcon20_00.ViewMode.Int: return ToggleType.Int;
            case ui.common.CardIcon20_00.ViewMode.Mnd: return ToggleType.Mnd;
            case ui.common.CardIcon20_00.ViewMode.Fame: return ToggleType.Fame;
            case ui.common.CardIcon20_00.ViewMode.Love: return ToggleType.Love;
            case ui.common.CardIcon20_00.ViewMode.ExSkill: return ToggleType.ExSkill;
            case ui.common.CardIcon20_00.ViewMode.Abiruty: return ToggleType.Abiruty;
            }
            // Any unmatched mode, including None, maps to index 0. So converting None to a toggle
            // and back yields Level, not None.
            return ToggleType.Level;
        }
	}
}
