/*
 * Plays a sphere-acquire cut-in through the same In, Wait, Out and End stepping as the card and
 * item versions. Sphere data is read through the SphereDataContainer and SphereCsvData aliases,
 * and its rarity and evolution count choose the effect. Each In or Out step plays its clip and
 * advances from Update when playback stops, or advances at once if no clip fits. After In, the
 * Explore_StageAction scene instance gets EndCallback through m_EncountCallback and decides when
 * Out begins; without it, Out follows directly. OnDisable clears effects and returns to None so
 * the cut-in can be shown again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SphereDataContainer = SphrContainer;
using SphereCsvData = SphrCsvData;

namespace Explore
{
	public class Explore_SphereGet : INSMonoBehaviour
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
		/// Current step. End only yields to None, so a finished cut-in ignores SphereGet and
		/// SphereClose until OnDisable.
		/// </summary>
		private	UPDATE_TYPE 	updateType;

		private	ui.common.Sphere10_00	sphereIcon;
		private	Action 	endCallback;
		private	Action 	animendCallback;

		private GameObject 	sphereEffect;
		private GameObject 	sphereUiEffect;
		private GameObject 	sphereRarity;

		private	Dictionary<UPDATE_TYPE, string>		animationList = new Dictionary<UPDATE_TYPE, string>();


		/// <summary>
		/// Uses the same name pattern as the card cut-in, e.g. rarity 4 and evo_count 2 give
		/// "ef_Exp_CardGet04_02".
		/// </summary>
		private static readonly string SPHEREGET_FX_NAME_FMT = "ef_Exp_CardGet{0:d2}_{1:d2}";

		public ui.common.Sphere10_00 SphereIcon
		{
			get{	return sphereIcon;		}
			set{	sphereIcon = value;	}
		}

		void Awake()
		{
			if(gameObject.GetComponent<Animation>() != null)
			{
				foreach(AnimationState state in gameObject.GetComponent<Animation>())
				{
					// The loop stops before End, so only In, Wait and Out receive state names.
					for(UPDATE_TYPE type = UPDATE_TYPE.In; type < UPDATE_TYPE.End; type ++)
					{
						if(state.name.Contains(type.ToString()) && !animationList.ContainsKey(type))
						{
							animationList.Add(type, state.name);
						}
					}
				}
			}

			endCallback 		= null;
			animendCallback 	= null;
			sphereEffect 		= null;
			sphereUiEffect 		= null;
			updateType 		= UPDATE_TYPE.None;
		}


		// Update is called once per frame
		void Update ()
		{
			if (animendCallback != null)
			{
				if(gameObject.GetComponent<Animation>() != null && gameObject.GetComponent<Animation>().isPlaying)
				{
					return;
				}
				// The field is cleared before the call so that EndCallback can arm it again for
				// the following step.
				Action function = animendCallback;
				animendCallback = null;
				function();
			}
		}

		void OnDisable()
		{
			ReleaseEffect();
			ChangeUpdate(UPDATE_TYPE.None);
		}

		/// <summary>
		/// スフィアカットイン処理
		/// </summary>
		public bool SphereGet(int sphereId, Action onEnd)
		{
			Action callback = onEnd;
			SphereCsvData parambase = TSingleton<SphereDataContainer>.instance.getData(sphereId);
			string effectname = string.Format(SPHEREGET_FX_NAME_FMT, parambase.rarity, parambase.evo_count);
			
			// Creation is asynchronous; the In step and the stored onEnd wait for this delegate,
			// and true is returned at once.
			TSingleton<EffectMgr>.instance.create2DAsync(effectname
			                                        , Global.ANCHOR.C
			                                        , Global.LAYER.N
			                                        , 0.0f
			                                        , delegate (GameObject res)
			                                        {
				sphereEffect = res;
				if(sphereEffect != null)
				{
					sphereEffect.AddComponent<ParticleStopToDestroy>();
				}
				endCallback = callback;
				ChangeUpdate(UPDATE_TYPE.In);
			}
			);
			return true;
		}

		public void SphereClose()
		{
			ChangeUpdate(UPDATE_TYPE.Out);
		}

		private void EndCallback()
		{
			switch(updateType)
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
				if(endCallback != null)
				{
					// The field is cleared first, so onEnd fires at most once per cut-in.
					Action function = endCallback;
					endCallback = null;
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
			if(sphereUiEffect != null)
			{
				Destroy(sphereUiEffect);
				sphereUiEffect = null;
			}
			if(sphereEffect != null)
			{
				Destroy(sphereEffect);
				sphereEffect = null;
			}
			Destroy(sphereRarity);
			sphereRarity = null;
		}

		private void ChangeUpdate(UPDATE_TYPE type)
		{
			if(updateType != type)
			{
				// This check comes after the same-state test, so End can only move to None.
				if(updateType == UPDATE_TYPE.End && type != UPDATE_TYPE.None)
				{
					return;
				}
				updateType = type;
				switch(updateType)
				{
				case UPDATE_TYPE.In:
				case UPDATE_TYPE.Out:
					if(animationList.ContainsKey(type))
					{
						if(gameObject.GetComponent<Animation>() != null && gameObject.GetComponent<Animation>().GetClip(animationList[type]) != null)
						{
							gameObject.GetComponent<Animation>().Play(animationList[type]);
							animendCallback = EndCallback;
							return;
						}
					}
					// A missing clip makes the step finish synchronously instead of waiting on
					// Update.
					EndCallback();
					break;
				}
			}
		}
	}
}
