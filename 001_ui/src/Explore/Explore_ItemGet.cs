/*
 * Plays an item-acquire cut-in. It creates an effect asynchronously, and the effect's arrival
 * starts the In step. The state machine then moves from In through Wait and Out to End, playing
 * the matching clip for In and Out and advancing in Update when playback stops. After In, the
 * Explore_StageAction scene instance receives EndCallback through m_EncountCallback and drives the
 * move to Out; without that instance the cut-in goes straight to Out. The caller's onEnd runs on
 * finishing Out, and OnDisable releases effects and resets the state to None for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Explore
{
	public class Explore_ItemGet : INSMonoBehaviour
	{
		public 	enum UPDATE_TYPE
		{
			In,
			Wait,
			Out,
			End,
			None,
		}
		
		/// <summary>
		/// Current step. End accepts only a change to None, so once finished, ItemGet and ItemClose
		/// have no effect until OnDisable resets it.
		/// </summary>
		private	UPDATE_TYPE 	m_update_type;
		
		private	ui.common.ItemIcon10_00	m_item_icon;
		private	Action 			m_end_callback;
		private	Action 			m_animend_callback;
		
		private GameObject 		m_item_effect;
		private GameObject 		m_item_ui_effect;
		
		private	Dictionary<UPDATE_TYPE, string>		m_animation_list = new Dictionary<UPDATE_TYPE, string>();
		
		/// <summary>
		/// ItemGet formats this with the constant 1, giving "ef_Exp_ItemGet01".
		/// </summary>
		private static readonly string ITEMGET_FX_NAME_FMT = "ef_Exp_ItemGet{0:d2}";

		public ui.common.ItemIcon10_00 ItemIcon
		{
			get{	return m_item_icon;		}
			set{	m_item_icon = value;	}
		}
		
		void Awake()
		{
			if(gameObject.GetComponent<Animation>() != null)
			{
				foreach(AnimationState state in gameObject.GetComponent<Animation>())
				{
					// Only In, Wait and Out are mapped; ChangeUpdate plays clips for In and Out
					// alone.
					for(UPDATE_TYPE type = UPDATE_TYPE.In; type < UPDATE_TYPE.End; type ++)
					{
						if(state.name.Contains(type.ToString()) && !m_animation_list.ContainsKey(type))
						{
							m_animation_list.Add(type, state.name);
						}
					}
				}
			}
			
			m_end_callback 		= null;
			m_animend_callback 	= null;
			m_item_effect 		= null;
			m_item_ui_effect 	= null;
			m_update_type 		= UPDATE_TYPE.None;
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (m_animend_callback != null)
			{
				if(gameObject.GetComponent<Animation>() != null && gameObject.GetComponent<Animation>().isPlaying)
				{
					return;
				}
				// The field is cleared before the call because EndCallback may arm it again for
				// the next step.
				Action function = m_animend_callback;
				m_animend_callback = null;
				function();
			}
		}
		
		void OnDisable()
		{
			ReleaseEffect();
			ChangeUpdate(UPDATE_TYPE.None);
		}
		
		/// <summary>
		/// アイテムカットイン処理
		/// </summary>
		public bool ItemGet(int itemId, Action onEnd)
		{
			Action callback = onEnd;
			string effectname = string.Format(ITEMGET_FX_NAME_FMT, 1);

			// The state and onEnd are set only when the async delegate runs; ItemGet itself
			// returns true immediately.
			TSingleton<EffectMgr>.instance.create2DAsync(effectname
			                                       , Global.ANCHOR.C
			                                       , Global.LAYER.N
			                                       , 0.0f
			                                       , delegate (GameObject res)
			{
				m_item_effect = res;
				if(m_item_effect != null)
				{
					m_item_effect.AddComponent<ParticleStopToDestroy>();
				}
				m_end_callback = callback;
				ChangeUpdate(UPDATE_TYPE.In);
			}
			);
			return true;
		}
		
		public void ItemClose()
		{
			ChangeUpdate(UPDATE_TYPE.Out);
		}
		
		private void EndCallback()
		{
			switch(m_update_type)
			{
				//IN終了
			case UPDATE_TYPE.In:
				if(TSceneBaseBehaviourSingleton<Explore_StageAction>.instance != null)
				{
					// The stage action later invokes EndCallback in the Wait state, which releases
					// the effect and moves on to Out.
					TSceneBaseBehaviourSingleton<Explore_StageAction>.instance.m_EncountCallback = EndCallback;
					ChangeUpdate(UPDATE_TYPE.Wait);
				}
				else
				{
					ChangeUpdate(UPDATE_TYPE.Out);
				}
				break;
			case UPDATE_TYPE.Wait:
				ReleaseEffect();
				ChangeUpdate(UPDATE_TYPE.Out);
				break;
				//OUT終了
			case UPDATE_TYPE.Out:
				//カットイン終了処理
				if(m_end_callback != null)
				{
					// The field is cleared before invoking, so the completion handler runs once
					// even if it reenters this component.
					Action function = m_end_callback;
					m_end_callback = null;
					function();
				}
				//Effect破棄
				ReleaseEffect();
				ChangeUpdate(UPDATE_TYPE.End);
				break;
			}
		}
		
		private void ReleaseEffect()
		{
			if(m_item_ui_effect != null)
			{
				Destroy(m_item_ui_effect);
				m_item_ui_effect = null;
			}
			if(m_item_effect != null)
			{
				Destroy(m_item_effect);
				m_item_effect = null;
			}
		}
		
		private void ChangeUpdate(UPDATE_TYPE type)
		{
			if(m_update_type != type)
			{
				// None is the only state reachable from End.
				if(m_update_type == UPDATE_TYPE.End && type != UPDATE_TYPE.None)
				{
					return;
				}
				m_update_type = type;
				switch(m_update_type)
				{
				case UPDATE_TYPE.In:
				case UPDATE_TYPE.Out:
					if(m_animation_list.ContainsKey(type))
					{
						if(gameObject.GetComponent<Animation>() != null && gameObject.GetComponent<Animation>().GetClip(m_animation_list[type]) != null)
						{
							gameObject.GetComponent<Animation>().Play(m_animation_list[type]);
							m_animend_callback = EndCallback;
							return;
						}
					}
					// With no matching clip, the step completes inside this call, e.g. a missing
					// Out clip runs onEnd and reaches End immediately.
					EndCallback();
					break;
				}
			}
		}
	}
}
