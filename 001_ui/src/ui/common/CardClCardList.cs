/*
 * A scroll list that treats a press on a card, reported through sendPressEvent and
 * sendReleaseEvent, like a press on the list itself. m_is_card_press joins the base m_is_press in
 * updateTarget and runScroll. While either is set the list tracks the target directly; otherwise
 * it eases toward it.
 */
using ui.common;
using UnityEngine;

namespace ui.common
{
	public class CardClCardList : DynamicList
	{
		protected bool m_is_card_press;

		public virtual void sendPressEvent()
		{
			this.m_is_card_press = true;
			this.onPress();
		}

		public virtual void sendReleaseEvent()
		{
			this.m_is_card_press = false;
			this.onRelease();
		}

		protected override void updateTarget()
		{
			// While the scrollbar thumb is held, the target is left unchanged.
			if (this.m_scrollbar != null && this.m_scrollbar.thumb != null && this.m_scrollbar.thumb.IsPress)
			{
				return;
			}
			if (this.isScroll())
			{
				if (this.m_is_press || this.m_is_card_press)
				{
					this.updateTargetPress();
				}
				else if (this.m_is_skip)
				{
					this.snapItem();
				}
				else
				{
					this.setTarget(this.m_target, true);
				}
			}
		}

		protected override void runScroll()
		{
			if (this.m_is_press || this.m_is_card_press || this.m_is_skip)
			{
				this.setScrollPos(this.m_target);
			}
			else
			{
				// Each frame moves MOVE_SCALE of the remaining distance, capped at m_speed_limit
				// when that is nonzero. Once a step's length is 1 or less, the list snaps to the
				// target.
				Vector3 step = this.m_target - this.getScrollPos();
				step *= MOVE_SCALE;
				if (this.m_speed_limit != 0f && step.sqrMagnitude > this.m_speed_limit * this.m_speed_limit)
				{
					step.Normalize();
					step *= this.m_speed_limit;
				}
				if (step.sqrMagnitude > 1f)
				{
					this.setScrollPos(this.getScrollPos() + step);
				}
				else
				{
					this.setScrollPos(this.m_target);
				}
			}
		}

		protected void OnLeftButton(GameObject a_buttonEvent)
		{
			this.setItemIndex(this.item_index - 1, true);
		}

		protected void OnRightButton(GameObject a_buttonEvent)
		{
			this.setItemIndex(this.item_index + 1, true);
		}
	}
}
