/*
 * Plays the sphere fusion result effect: a status panel comparing before and after sphere info, a
 * sphere icon, and a touch screen that advances the effect. initialize must run first. It loads
 * the touch screen and icon asynchronously when they are missing and calls back once they are
 * ready; until both exist, startEffect does nothing. startEffect creates a StatusState that Update
 * steps each frame. When that state ends, the caller's state callback receives its type, and the
 * effect finishes at once or, when is_return is set, through a belt dialog.
 */
using System;
using UnityEngine;

namespace fusion
{
	public class SphereFusionResult : TMonoBehaviourSingleton<SphereFusionResult>
	{
		[SerializeField]
		private UIDesc m_ui_desc;

		private bool m_is_battleplugin_init;
		/// <summary>
		/// Null whenever no effect is running, which makes Update a no-op.
		/// </summary>
		private IState m_current_state;
		private bool m_is_return;
		/// <summary>
		/// Both callbacks are stored by startEffect and dropped in OnDestroy so that a destroyed
		/// object calls no one.
		/// </summary>
		private Action<StateType> m_on_state_end_callback;
		private Action m_on_effect_end_callback;

		public void initialize(Action init_end_callback)
		{
			// The background stays hidden until startEffect runs.
			m_ui_desc.m_background.SetActive(false);

			// init_count counts pending async loads. The callback fires when the last load
			// finishes, or at the end of initialize when nothing had to be loaded.
			int init_count = 0;
			// need_load is computed before any request, so the final check knows whether an async
			// load will deliver the callback. With both parts missing, init_count rises to 2, and
			// only the second completed load brings it to 0 and fires the callback.
			bool need_load = m_ui_desc.m_touch_screen == null || m_ui_desc.m_sphere_icon == null;
			if (m_ui_desc.m_touch_screen == null)
			{
				init_count++;
				UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (GameObject obj) =>
				{
					// A failed load returns without decrementing, so init_end_callback never fires
					// in that case.
					if (obj == null)
						return;

					m_ui_desc.m_touch_screen = obj.GetComponent<ui.common.TouchScreen>();
					m_ui_desc.m_touch_screen.close();

					init_count--;
					if (init_count <= 0 && init_end_callback != null)
						init_end_callback();
				}, this);
			}

			if (m_ui_desc.m_sphere_icon == null)
			{
				init_count++;
				UIMgr.create2DAsync("Sphere/Sphere10_00", m_ui_desc.m_sphere_icon_link, (GameObject obj) =>
				{
					if (obj == null)
						return;

					// Disabling the colliders stops the icon from taking touches meant for the
					// touch screen.
					foreach (Collider col in obj.GetComponents<Collider>())
					{
						col.enabled = false;
					}
					m_ui_desc.m_sphere_icon = obj.GetComponent<ui.common.Sphere10_00>();
					m_ui_desc.m_sphere_icon.setVisibleLock(false);
					// Hidden until the status step shows it.
					obj.SetActive(false);

					init_count--;
					if (init_count <= 0 && init_end_callback != null)
						init_end_callback();
				}, this);
			}

			// Points every child anchor at the main UI camera so the layout follows that camera.
			foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>())
			{
				anchor.uiCamera = UICamera.mainCamera;
			}

			if (!need_load && init_end_callback != null)
				init_end_callback();
		}

		public void startEffect(proto.SphrInfo before, proto.SphrInfo after, bool is_return, Action<StateType> on_state_end, Action on_effect_end)
		{
			// Guards against starting before initialize has finished loading both parts.
			if (m_ui_desc.m_touch_screen == null || m_ui_desc.m_sphere_icon == null)
				return;

			m_ui_desc.m_sphere_skill_disp.SetSphereInfo(before, after);
			m_ui_desc.m_sphere_icon.setDataFromSphrInfo(after);
			m_ui_desc.m_background.SetActive(true);

			m_on_state_end_callback = on_state_end;
			m_on_effect_end_callback = on_effect_end;
			m_is_return = is_return;

			m_current_state = new StatusState(m_ui_desc);
			// The state reports its end through this event, which leads to the caller's callbacks
			// and the effect's end.
			m_current_state.m_on_state_end_callback += onStateEnd;
		}

		private void onStateEnd()
		{
			if (m_on_state_end_callback != null)
				m_on_state_end_callback(m_current_state.getStateType());

			endEffect();
		}

		private void _endEffect()
		{
			// The state is disposed and cleared before the background hides and the end callback
			// runs, so Update stops stepping it.
			m_current_state.Dispose();
			m_current_state = null;
			m_ui_desc.m_background.SetActive(false);

			if (m_on_effect_end_callback != null)
				m_on_effect_end_callback();
		}

		private void endEffect()
		{
			if (!m_is_return)
			{
				_endEffect();
			}
			else
			{
				// The effect end is passed to the belt dialog, so cleanup and the end callback
				// wait on that dialog.
				TSingleton<DialogMgr>.instance.openBeltDialog(
					StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 3, 1, new object[0]),
					null, _endEffect, Global.getAnchor(Global.ANCHOR.C).transform);
			}
		}

		protected override void Awake()
		{
			base.Awake();

			if (TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null)
			{
				TSingleton<battle.BattlePluginMgr>.instance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
				m_is_battleplugin_init = true;
			}
		}

		protected void Update()
		{
			if (m_current_state == null)
				return;

			m_current_state.update();
		}

		protected override void OnDestroy()
		{
			if (m_is_battleplugin_init)
			{
				if (TSingleton<battle.BattlePluginMgr>.instance != null)
				{
					TSingleton<battle.BattlePluginMgr>.instance.release();
				}
				m_is_battleplugin_init = false;
			}

			// Disposes a state that is still running if the object is destroyed in the middle of
			// an effect.
			if (m_current_state != null)
			{
				m_current_state.Dispose();
				m_current_state = null;
			}

			m_on_state_end_callback = null;
			m_on_effect_end_callback = null;

			base.OnDestroy();
		}

		/// <summary>
		/// Base state with no-op hooks; derived states raise their end through sendStateEndEvent.
		/// </summary>
		private class IState : IDisposable
		{
			protected UIDesc m_ui_desc;

			public event Action m_on_state_end_callback;

			public IState(UIDesc ui_desc)
			{
				m_ui_desc = ui_desc;
			}

			public virtual StateType getStateType()
			{
				return StateType.NONE;
			}

			public virtual void update()
			{
			}

			public virtual void onClick()
			{
			}

			public virtual void Dispose()
			{
			}

			protected void sendStateEndEvent()
			{
				if (m_on_state_end_callback != null)
					m_on_state_end_callback();
			}
		}

		private class StatusState : IState
		{
			/// <summary>
			/// m_current_step starts at SKILL_UI_IN, the enum default. That step runs once, then
			/// SKILL idles until onClick moves it to UI_OUT, which plays the out animations,
			/// signals the end and parks at END.
			/// </summary>
			private enum Step
			{
				SKILL_UI_IN = 0,
				SKILL = 1,
				UI_OUT = 2,
				END = 3,
			}

			private Step m_current_step;

			public StatusState(UIDesc ui_desc) : base(ui_desc)
			{
			}

			public override StateType getStateType()
			{
				return StateType.FUSION;
			}

			public override void update()
			{
				switch (m_current_step)
				{
				case Step.SKILL_UI_IN:
					m_ui_desc.m_skill_obj.SetActive(true);
					m_ui_desc.m_sphere_icon.gameObject.SetActive(true);
					m_ui_desc.m_chara_image_anim.Play("FusionRe_Chr_In_00");
					m_ui_desc.m_skill_anim.Play("FusionRe_Status_In_00");
					// Touches now reach this state's onClick.
					m_ui_desc.m_touch_screen.Callback = onClick;
					m_ui_desc.m_touch_screen.show();
					m_current_step = Step.SKILL;
					break;
				case Step.UI_OUT:
					m_ui_desc.m_sphere_icon.gameObject.SetActive(false);
					m_ui_desc.m_chara_image_anim.Play("FusionRe_Chr_Out_00");
					m_ui_desc.m_skill_anim.Play("FusionRe_Status_Out_00");
					// Handlers run inside this call, so the parent's handler may dispose the state
					// and clear its reference before the step moves to END.
					sendStateEndEvent();
					m_current_step = Step.END;
					break;
				}
			}

			public override void onClick()
			{
				// Touches in any other step are ignored, so repeated taps cannot restart the out
				// animation.
				if (m_current_step == Step.SKILL)
				{
					m_current_step = Step.UI_OUT;
				}
			}
		}

		[Serializable]
		private class UIDesc
		{
			[SerializeField]
			public ExpFusionResultSphereStatusDisp m_sphere_skill_disp;
			[SerializeField]
			public Transform m_sphere_icon_link;
			[SerializeField]
			public Animation m_chara_image_anim;
			[SerializeField]
			public Animation m_skill_anim;
			[SerializeField]
			public GameObject m_skill_obj;
			[SerializeField]
			public GameObject m_background;

			/// <summary>
			/// Not set in the editor; initialize fills these two when they are still null.
			/// </summary>
			public ui.common.TouchScreen m_touch_screen;
			public ui.common.Sphere10_00 m_sphere_icon;
		}

		public enum PlayType
		{
			NONE = 0,
			FAME = 1,
			FUSION = 2,
			SPHERE_FUSION = 3,
			ALL = 4,
		}

		/// <summary>
		/// Passed to the state-end callback; the base state reports NONE and StatusState reports
		/// FUSION.
		/// </summary>
		public enum StateType
		{
			NONE = 0,
			FAME = 1,
			FUSION = 2,
			SPHERE_FUSION = 3,
		}
	}
}
