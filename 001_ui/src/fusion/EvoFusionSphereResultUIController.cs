/*
 * Plays the result presentation after a sphere evolution: it loads a 3D gacha sphere, a camera rig
 * and effects, steps through named effect coroutines grouped by FusionEffectStep, and finally
 * opens the sphere info screen. Initialize reads the evolution reply and the resulting sphere from
 * CardFusionDataPool, fills the step table and starts LoadResources. Start waits for both ready
 * flags and SphrInfoScene, then runs PlayResultEffects. PlayResultEffects runs each step's
 * coroutines by name. OnClick skips ahead by stopping the coroutine named in nowFuncName, moving
 * nextStep and restarting the loop. Closing the info screen pops the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using rhyme;

namespace fusion
{
	public class EvoFusionSphereResultUIController : FusionResultUIController
	{
		[SerializeField] GameObject charaObject = null;
		[SerializeField] Transform cardLinkTransform = null;

		/// <summary>
		/// Step to coroutine names, started by string in PlayResultEffects. Initialize adds an
		/// empty list for every enum value so indexing by any step works; only Fusion, Success and
		/// ShowCardDetail get names.
		/// </summary>
		Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();

		/// <summary>
		/// Step where the next PlayResultEffects run begins; OnClick moves it forward.
		/// </summary>
		FusionEffectStep nextStep = FusionEffectStep.Fusion;
		/// <summary>
		/// Starts at Ended, so a tap before PlayResultEffects first runs falls to OnClick's Ended
		/// case and calls OnBackButton.
		/// </summary>
		FusionEffectStep nowStep = FusionEffectStep.Ended;
		/// <summary>
		/// OnClick stops the running effect by this name, which works because each effect is
		/// started through StartCoroutine(string).
		/// </summary>
		string nowFuncName = string.Empty;

		proto.SphrEvolutionReceiveData receiveData = null;

		GameObject baseCardObject = null;
		GameObject getEffect = null;
		GameObject baseCardEffectObject = null;
		GameObject rarityEffect = null;

		GameObject gachaSphereObject = null;
		GameObject gachaCameraObject = null;

		bool isLoadedResources = false;

		bool isInitialized = false;

		public EvoFusionSphereResultUIController()
		{
		}

		/// <summary>
		/// Returns false without setting isInitialized when the pool lacks either value, so Start
		/// keeps waiting. A second call throws from Dictionary.Add because the step keys already
		/// exist.
		/// </summary>
		public override bool Initialize()
		{
			foreach (FusionEffectStep o in System.Enum.GetValues(typeof(FusionEffectStep)))
			{
				effectFuncList.Add(o, new List<string>());
			}

			CardFusionDataPool pool = CardFusionDataPool.Instance;

			receiveData = pool.SphereEvoReceiveData;

			proto.SphrInfo sphrInfo = pool.ResultSphereInfo;

			if (receiveData == null || sphrInfo == null)
			{
				return false;
			}

			SetupEffectFunc();

			StartCoroutine(LoadResources());

			isInitialized = true;
			return true;
		}

		/// <summary>
		/// Starts the background, sphere and camera loads. It waits only for the sphere object,
		/// because the material callback writes to that object's renderers. It then preloads
		/// effects and sets isLoadedResources once FileLoader reports no pending loads.
		/// </summary>
		IEnumerator LoadResources()
		{
			GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this);
			GameObjectMgr.create3DAsync("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null,
				(obj) =>
				{
					gachaSphereObject = obj;
					gachaSphereObject.GetComponent<Animation>().Stop();
				},
				this);

			GameObjectMgr.create3DAsync("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null,
				(obj) =>
				{
					gachaCameraObject = obj;
					gachaCameraObject.GetComponentInChildren<Animation>().Stop();
				},
				this);

			while (gachaSphereObject == null)
			{
				yield return null;
			}

			CardFusionDataPool pool = CardFusionDataPool.Instance;
			Debug.Log(pool.ResultFusionResultType);
			string texture_name = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/GachaUnit01_13";
			ServiceLocator<FileLoader>.instance.loadAsync(texture_name,
				(key, obj) =>
				{
					Renderer[] renderers = gachaSphereObject.GetComponentsInChildren<Renderer>();
					for (int i = 0; i < renderers.Length; i++)
					{
						// Every renderer under the sphere gets the same loaded material.
						renderers[i].material = obj as Material;
					}
				});

			// These effects are created and destroyed at once. The base-card and card-suction
			// effects are created again for real in FusionEffect.
			EffectMgr.getInstance().create3DAsync("ef_Cmn_CompositeBaseCard00", null, 0f,
				(obj) =>
				{
					Destroy(obj);
				});

			EffectMgr.getInstance().create3DAsync("ef_Cmn_Composite00", null, 0f,
				(obj) =>
				{
					Destroy(obj);
				});

			EffectMgr.getInstance().create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0f,
				(obj) =>
				{
					Destroy(obj);
				});

			// One effect set is preloaded for each real rarity value; NULL and sizeof_RARITY are bounds, not
			// rarities. A rarity of 5 gives the names ef_Exp_CardGet05_00 to _02.
			foreach (RARITY rarity in System.Enum.GetValues(typeof(RARITY)))
			{
				if (rarity == RARITY.NULL || rarity == RARITY.sizeof_RARITY) continue;

				EffectMgr.getInstance().create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_00", (int)rarity),
					Global.ANCHOR.C, Global.LAYER.N, 0f, (obj) =>
					{
						if (obj == null) return;
						Destroy(obj);
					});

				EffectMgr.getInstance().create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_01", (int)rarity),
					Global.ANCHOR.C, Global.LAYER.N, 0f, (obj) =>
					{
						if (obj == null) return;
						Destroy(obj);
					});

				EffectMgr.getInstance().create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_02", (int)rarity),
					Global.ANCHOR.C, Global.LAYER.N, 0f, (obj) =>
					{
						if (obj == null) return;
						Destroy(obj);
					});
			}

			// Readiness is judged by FileLoader alone, not by the EffectMgr callbacks above.
			while (ServiceLocator<FileLoader>.instance.isLoading())
			{
				yield return null;
			}

			isLoadedResources = true;
		}

		IEnumerator Start()
		{
			while (!isInitialized || !isLoadedResources)
			{
				yield return null;
			}

			while (SphrInfoScene.instance == null)
			{
				yield return null;
			}

			// Started by name so OnDestroy can stop it with StopCoroutine("PlayResultEffects").
			StartCoroutine("PlayResultEffects");
		}

		void SetupEffectFunc()
		{
			effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
			effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");

			effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");

			effectFuncList[FusionEffectStep.ShowCardDetail].Add("PreShowCardDetailEffect");
			effectFuncList[FusionEffectStep.ShowCardDetail].Add("ShowCardDetailEffect");
		}

		/// <summary>
		/// Plays a clip for one frame and stops it, leaving the object at that clip's opening pose;
		/// does nothing when anim is null.
		/// </summary>
		IEnumerator PlayAnimationOnlyOneFrame(Animation anim, string name)
		{
			if (anim != null)
			{
				anim.Play(name);
				yield return null;
				anim.Stop();
			}
		}

		/// <summary>
		/// Begins at nextStep and skips any step whose list is empty. Each name is awaited before
		/// the next one starts. SuccessEffect and ShowCardDetailEffect never finish, so the loop
		/// only gets past them when OnClick restarts it at a later step.
		/// </summary>
		IEnumerator PlayResultEffects()
		{
			nowStep = nextStep;

			while (nowStep <= FusionEffectStep.ShowCardDetail)
			{
				if (effectFuncList[nowStep].Count == 0)
				{
					nowStep++;
					continue;
				}

				int func_count = 0;
				while (func_count < effectFuncList[nowStep].Count)
				{
					nowFuncName = effectFuncList[nowStep][func_count];
					yield return StartCoroutine(nowFuncName);
					func_count++;
				}

				nowStep++;
			}
		}

		/// <summary>
		/// Creates the sphere icon under cardLinkTransform, disables its colliders so it takes no
		/// taps, and fills it from the resulting sphere info. It then poses the sphere and camera
		/// at the start of event00, which FusionEffect plays in full.
		/// </summary>
		IEnumerator PreFusion()
		{
			bool is_loaded_icon = false;

			UIMgr.create2DAsync("Sphere/Sphere10_00", cardLinkTransform, (obj) =>
			{
				// A failed load leaves is_loaded_icon false, so this coroutine waits forever.
				if (obj == null) return;

				baseCardObject = obj;

				Collider[] baseColliders = baseCardObject.GetComponents<Collider>();
				foreach (Collider baseCollider in baseColliders)
				{
					baseCollider.enabled = false;
				}

				ui.common.CardImage card_image = null;

				proto.SphrInfo sphere = CardFusionDataPool.Instance.ResultSphereInfo;
				ui.common.Sphere10_00 card_sphere = baseCardObject.GetComponent<ui.common.Sphere10_00>();

				card_image = obj.GetComponent<ui.common.CardImage>();
				if (card_image != null)
				{
					card_image.CreateRenderer(null);
				}

				card_sphere.setDataFromSphrInfo(sphere);
				card_sphere.setVisibleLock(false);

				is_loaded_icon = true;
			}, this);

			while (!is_loaded_icon)
			{
				yield return null;
			}

			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event00");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event00");
			yield return null;
			gachaSphereObject.GetComponent<Animation>().Stop();
			cam_anim.Stop();

			yield break;
		}

		IEnumerator FusionEffect()
		{
			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event00");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event00");

			// The card flies in first; the wait below blocks the suction effects until the clip
			// ends.
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");
			Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY);

			while (baseCardObject.GetComponent<Animation>().isPlaying)
			{
				// Any value that is not a yield instruction, false included, resumes next frame
				// just like null.
				yield return false;
			}

			EffectMgr.getInstance().create3DAsync("ef_Cmn_CompositeBaseCard00", null, 0f,
				(obj) =>
				{
					baseCardEffectObject = obj;
				});

			CardFusionDataPool data_pool = CardFusionDataPool.Instance;
			// One suction effect per material card, each with a random Wait between 0 and 0.4;
			// with zero materials none are spawned.
			int play_idx = 0;

			// カード吸い込みエフェクト
			while (play_idx < data_pool.ResultMaterialCount)
			{
				EffectMgr.getInstance().create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0f,
					(obj) =>
					{
						if (obj == null) return;
						obj.AddComponent<ParticleStopToDestroy>();
						rymFX fx = obj.GetComponent<rymFX>();
						fx.Wait = UnityEngine.Random.Range(0.0f, 0.4f);
					});

				play_idx++;
			}

			// Both event00 clips must finish before event04 replaces them.
			while (gachaSphereObject.GetComponent<Animation>().isPlaying || cam_anim.isPlaying)
			{
				yield return null;
			}

			Destroy(baseCardEffectObject);

			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event04");
			cam_anim.Play("cm_gu_01000_event04");

			EffectMgr.getInstance().create3DAsync("ef_Cmn_Composite01", null, 0f,
				(obj) =>
				{
					if (obj == null) return;

					rarityEffect = obj;
					KeyEventInspector key_event_insp = rarityEffect.GetComponent<KeyEventInspector>();
					if (key_event_insp != null)
					{
						key_event_insp.autoRelease(true);
					}
				});

			while (gachaSphereObject.GetComponent<Animation>().isPlaying || cam_anim.isPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Clears the fusion effects and switches the icon to the evolved sphere's id. It then
		/// plays event02 with a success effect chosen by rarity and evolution count.
		/// </summary>
		IEnumerator SuccessEffect()
		{
			Destroy(baseCardEffectObject);
			Destroy(rarityEffect);

			ui.common.Sphere10_00 sphere_icon = baseCardObject.GetComponent<ui.common.Sphere10_00>();
			sphere_icon.setDataFromID(receiveData.base_sphr.sphrid);
			sphere_icon.setVisibleLock(false);

			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event02");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event02");

			// NORMAL, RARE and MILLIONRARE map to 0, 1 and 2; any other rarity keeps 0.
			int sphere_rarity = 0;
			switch ((RARITY)sphere_icon.data.rarity)
			{
				case RARITY.NORMAL:
					sphere_rarity = 0;
					break;
				case RARITY.RARE:
					sphere_rarity = 1;
					break;
				case RARITY.MILLIONRARE:
					sphere_rarity = 2;
					break;
			}

			// For example, RARE with evo_count 2 gives "ef_Cmn_CompositeGrailSphr11".
			string effect_name = string.Format("ef_Cmn_CompositeGrailSphr{0:d1}{1:d1}", sphere_rarity, sphere_icon.data.evo_count - 1);
			EffectMgr.getInstance().create2DAsync(effect_name, Global.ANCHOR.C, Global.LAYER.N_TOP, 0f,
				(obj) =>
				{
					getEffect = obj;
				});

			// Setting the In clip's time to its length and playing it for one frame snaps the card
			// to that clip's final pose before All_In starts.
			baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].time = baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].length;
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");
			yield return null;

			baseCardObject.GetComponent<Animation>().Play("Card10_All_In_00");
			// After this clip, the endless loop below keeps the step running until a tap stops it
			// by name.
			while (baseCardObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}

			while (true) yield return null;
		}

		/// <summary>
		/// Removes the success effect and plays the card's out clip. It waits for that clip to end,
		/// plus one more frame.
		/// </summary>
		IEnumerator PreShowCardDetailEffect()
		{
			Destroy(getEffect);

			baseCardObject.GetComponent<Animation>().Play("Card10_All_Out_00");

			while (baseCardObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}

			yield return null;
		}

		IEnumerator ShowCardDetailEffect()
		{
			// If CardMgr holds this sphere, that entry is updated through CardUtility.CopySphrInfo
			// with the received base_sphr; otherwise the received data is shown directly.
			proto.SphrInfo sphere_info = CardMgr.Instance.GetSphereInfo(receiveData.base_sphr.uniqid);
			if (sphere_info != null)
			{
				CardUtility.CopySphrInfo(receiveData.base_sphr, sphere_info);
			}
			else
			{
				sphere_info = receiveData.base_sphr;
			}

			baseCardObject.SetActive(false);

			// Handlers are attached before Open so the open callback cannot be missed. Each
			// handler detaches itself.
			SphrInfoScene.instance.onOpen += OnSphereInfoOpenEnd;
			SphrInfoScene.instance.onClose += OnBackButton;

			SphrInfoScene.instance.Open(sphere_info.uniqid);

			// Never ends; the info screen's close runs OnBackButton, which leaves the scene.
			while (true)
			{
				yield return null;
			}
		}

		void OnClick()
		{
			switch (nowStep)
			{
				case FusionEffectStep.Fusion:
					// Taps are ignored until the sphere icon has been created.
					if (baseCardObject == null) break;

					// StopCoroutine(string) stops only coroutines started with the string form,
					// which is how every effect name is started.
					StopCoroutine(nowFuncName);
					nextStep = FusionEffectStep.Success;
					StartCoroutine("PlayResultEffects");
					break;

				case FusionEffectStep.Success:

					StopCoroutine(nowFuncName);
					nextStep = FusionEffectStep.Result;
					StartCoroutine("PlayResultEffects");
					break;

				case FusionEffectStep.Result:

					StopCoroutine(nowFuncName);
					nextStep = FusionEffectStep.ShowCardDetail;
					StartCoroutine("PlayResultEffects");
					break;

				case FusionEffectStep.ShowCardDetail:
					// 進化後の情報を見ている最中なので、何もしない
					break;

				case FusionEffectStep.Ended:
				default:
					OnBackButton();
					break;
			}
		}

		/// <summary>
		/// Detaches itself so it runs once, then plays the character's out clip.
		/// </summary>
		void OnSphereInfoOpenEnd()
		{
			SphrInfoScene.instance.onOpen -= OnSphereInfoOpenEnd;
			charaObject.GetComponent<Animation>().Play("FusionRe_EvChr_Out_00");
		}

		/// <summary>
		/// Detaches from onClose before popping, so a later close cannot pop the scene again.
		/// </summary>
		void OnBackButton()
		{
			SphrInfoScene.instance.onClose -= OnBackButton;
			scene.SimpleSceneMgr.Instance.pop(true);
		}

		// ダイアログから戻ってきたときのコールバック
		public override void notifyBack()
		{
			// The back notice goes to the info screen only while its compose dialog is showing.
			if (SphrInfoScene.instance.bShowDlgCompose)
			{
				SphrInfoScene.instance.notifyBack();
			}
		}

		// 破棄するとき
		protected override void OnDestroy()
		{
			// The icon was created under cardLinkTransform by PreFusion; it is destroyed here
			// along with this controller.
			if (baseCardObject != null)
			{
				Destroy(baseCardObject);
				baseCardObject = null;
			}

			// Stops only the step loop; it is stopped by name because Start started it by name.
			StopCoroutine("PlayResultEffects");

			base.OnDestroy();
		}
	}
} // namespace fusion
