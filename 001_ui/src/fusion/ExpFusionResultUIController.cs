/*
 * Plays the animated result of an experience fusion: the base card enters the gacha sphere, a
 * success grade animation plays, an experience gauge fills with level-ups, and a result window
 * ends the scene. Initialize reads the received fusion data, maps coroutine names to each
 * FusionEffectStep and starts loading resources. Start waits for both Initialize and loading to
 * finish, then runs PlayResultEffects. PlayResultEffects walks the steps in enum order and runs
 * each step's coroutines one after another by name, keeping the running name in nowFuncName.
 * OnClick uses nowStep and nowFuncName to stop the current coroutine and restart the sequence at a
 * later step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;

namespace fusion {
	
	public class ExpFusionResultUIController : FusionResultUIController {

		/// <summary>
		/// Added to success_type to build the child name: type 0 looks up "Anm_Success01", type 2
		/// "Anm_Success03".
		/// </summary>
		private const int SuccessObjectNameOffset = 1;
		/// <summary>
		/// Upper bound on material particle effects spawned in FusionEffect, whatever the material
		/// count.
		/// </summary>
		private const int MAT_EFFECT_MAX_NUM = 8;

		[SerializeField]
		ui.common.NumberTipSpriteLong resultGrowthRateLabel;
		[SerializeField]
		GameObject[] successTypeObject;
		[SerializeField]
		GameObject resultLevelUpObject;
		[SerializeField]
		GameObject cardCommentObject;
		[SerializeField]
		UILabel cardCommentLabel;
		[SerializeField]
		GameObject cardExpBarObject;
		[SerializeField]
		ui.common.BarBase cardExpBar;
		[SerializeField]
		float expGaugeAddSpeedPerSecond = 60f;
		[SerializeField]
		Transform beforeCardLinkTransform;
		[SerializeField]
		Transform afterCardLinkTransform;

		CardFusion2ReceiveData m_receive_data;

		/// <summary>
		/// Maps each step to its coroutine names, run in list order; names are stored because
		/// SkipEffectStep stops the running coroutine by the same string.
		/// </summary>
		Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();
		/// <summary>
		/// Starts at Ended, so a tap after loading but before the sequence begins falls to
		/// OnClick's default case.
		/// </summary>
		FusionEffectStep nowStep = FusionEffectStep.Ended;
		/// <summary>
		/// Step PlayResultEffects starts from: the enum's default value on the first run, and the
		/// value SkipEffectStep sets on later runs.
		/// </summary>
		FusionEffectStep nextStep;
		string nowFuncName = String.Empty;
		GameObject baseCardObject;
		CardFusionResult m_fusion_result_window;
		GameObject getEffect;
		GameObject chargeEffect;
		GameObject baseCardEffectObject;
		GameObject expUpEffect;
		GameObject levelUpEffect;
		GameObject gachaSphereObject;
		GameObject gachaCameraObject;
		bool isLoadedResources = false;
		bool isInitialized = false;
		ui.cmn.CmnBeltWindow fameUpWindow;
		/// <summary>
		/// Gauge fill within the current level in percent; ExpGaugeEffect subtracts 100 at each
		/// level-up.
		/// </summary>
		float nowExpGaugeRate;
		/// <summary>
		/// Growth shown so far in the same percent units as the gauge; the gauge loop stops once it
		/// reaches maxGrowthRate.
		/// </summary>
		float nowExpGrowthRate;
		float maxGrowthRate;
		int[] getHonorIDs;

		/// <summary>
		/// Indexed by success_type, as is successTypeObject, so success_type must be 0, 1 or 2.
		/// </summary>
		readonly int[] SuccessSeIds = new int[]
		{
			1023000,
			1024000,
			1025000,
		};

		// Use this for initialization
		public override bool Initialize() {
			// Every step gets a list, even steps given no coroutines, so PlayResultEffects can
			// index any step; a second call would throw because Dictionary.Add rejects an existing
			// key.
			foreach (FusionEffectStep type in Enum.GetValues(typeof(FusionEffectStep))) {
				effectFuncList.Add(type, new List<string>());
			}

			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
			m_receive_data = pool.CardFusionReceiveData;
			// Any missing part of the result makes Initialize return false before effects or
			// resources are set up; isInitialized stays false, so Start and OnClick stay idle.
			if (m_receive_data == null) {
				return false;
			}
			if (m_receive_data.result_card == null) {
				return false;
			}
			if (m_receive_data.result_card.card == null) {
				return false;
			}
			if (m_receive_data.result_card.old_card == null) {
				return false;
			}

			setupEffectFunc(m_receive_data.result_card);
			setupResultObjects(m_receive_data.result_card.old_card, m_receive_data.result_card.card);

			StartCoroutine(LoadResources());
			isInitialized = true;
			return true;
		}

		IEnumerator LoadResources() {
			// These create calls return at once and hand their objects to the callbacks; the loop
			// below waits on FileLoader, not on these callbacks.
			GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this);
			GameObjectMgr.create3DAsync("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null, (a) => {
				gachaSphereObject = a;
				gachaSphereObject.GetComponent<Animation>().Stop();
			}, this);
			GameObjectMgr.create3DAsync("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null, (a) => {
				gachaCameraObject = a;
				gachaCameraObject.GetComponentInChildren<Animation>().Stop();
			}, this);
			UIMgr.create2DAsync("FusionRe_Window", Global.ANCHOR.C, Global.LAYER.FX2_TOP, (a) => {
				if (a == null) {
					return;
				}
				m_fusion_result_window = a.GetComponent<CardFusionResult>();
				m_fusion_result_window.initialize(null);
			}, this);
			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (a) => {
				if (a == null) {
					return;
				}
				a.SetActive(false);
				fameUpWindow = a.GetComponent<ui.cmn.CmnBeltWindow>();
			}, this);

			SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
			// Voice banks are bound here and unbound in OnDestroy; PreLevelUp plays a card voice.
			sound_mgr.bindCpks(TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE), null);

			FileLoader file_loader = ServiceLocator<FileLoader>.Instance;
			while (file_loader.isLoading()) {
				yield return null;
			}

			// The cache enumerator is stepped by hand, one frame per step; whatever it yields is
			// dropped rather than waited on.
			IEnumerator cacheEnumerator = CacheSkillParameter();
			while (cacheEnumerator.MoveNext()) {
				yield return null;
			}

			isLoadedResources = true;
		}

		/// <summary>
		/// Unity runs Start as a coroutine; it polls each frame until Initialize has succeeded and
		/// loading has finished.
		/// </summary>
		IEnumerator Start() {
			while (!isInitialized || !isLoadedResources) {
				yield return null;
			}

			// Started by name, as SkipEffectStep also does.
			StartCoroutine("PlayResultEffects");
		}

		

		/// <summary>
		/// Fusion and Success get two coroutines each, LevelUp three and Result one; any other step
		/// stays empty and is skipped.
		/// </summary>
		void setupEffectFunc(FusionResultCardInfo resultCardInfo) {
			effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
			effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");

			effectFuncList[FusionEffectStep.Success].Add("PreSuccess");
			effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");

			effectFuncList[FusionEffectStep.LevelUp].Add("PreLevelUp");
			effectFuncList[FusionEffectStep.LevelUp].Add("ExpGaugeEffect");
			effectFuncList[FusionEffectStep.LevelUp].Add("PostLevelUp");

			effectFuncList[FusionEffectStep.Result].Add("resultEffect");

			// Computed up front so OpenHonorWindow can show them once the fame window closes.
			getHonorIDs = TSingleton<HonorMgr>.Instance.GetHonorNewHonorIDs(resultCardInfo.rewards, true);
		}
		void setupResultObjects(CardInfo oldCardInfo, CardInfo newCardInfoath) {
			// Example: now_lv_exp 30 and next_lv_exp 70 give 30 / 100 * 100 = 30 percent. If both
			// are zero the float division gives NaN.
			nowExpGaugeRate = (float)oldCardInfo.now_lv_exp / (float)(oldCardInfo.now_lv_exp + oldCardInfo.next_lv_exp) * 100f;
			maxGrowthRate = FusionCalculator.CalcGrowthRate(oldCardInfo, newCardInfoath);

			SetupCharactor(oldCardInfo, newCardInfoath);
		}

		private void SetupCharactor(CardInfo oldCardInfo, CardInfo newCardInfoath) {
			CardCsvData newCardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(newCardInfoath.cardid);

			// A card at or above its level cap gets the max-level comment, any other card the
			// level-up comment.
			if (newCardInfoath.lv >= newCardInfoath.lv_max) {
				cardCommentLabel.text = newCardCsvData.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_MAX);
			} else {
				cardCommentLabel.text = newCardCsvData.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_UP);
			}
		}

		IEnumerator PlayResultEffects() {
			nowStep = nextStep;

			while (nowStep < FusionEffectStep.Ended) {
				// Steps with no coroutines, such as FameMax, are passed over.
				if (effectFuncList[nowStep].Count == 0) {
					nowStep = nowStep + 1;
					continue;
				}
				int func_count = 0;
				while (func_count < effectFuncList[nowStep].Count) {
					nowFuncName = effectFuncList[nowStep][func_count];
					// Each coroutine finishes before the next starts; nowFuncName lets
					// SkipEffectStep stop the one running.
					yield return StartCoroutine(nowFuncName);
					func_count++;
				}
				nowStep = nowStep + 1;
			}
		}

		IEnumerator PreFusion() {
			bool is_loaded_icon = false;

			// The card shows the old card's data until ExpGaugeEffect switches it to the new one.
			UIMgr.create2DAsync("Card/Card10_00", beforeCardLinkTransform,
					(ba) => {
						if (ba == null) {
							return;
						}
						baseCardObject = ba;
						Collider[] cols = baseCardObject.GetComponents<Collider>();
						foreach (var col in cols) {
							col.enabled = false;
						}

						ui.common.CardImage card_image = null;
						card_image = ba.GetComponent<ui.common.CardImage>();
						if (card_image != null) {
							card_image.CreateRenderer(null);
						}

						ui.common.CardIcon10_00 setup_icon = baseCardObject.GetComponent<ui.common.CardIcon10_00>();
						setup_icon.setDataFromCardInfo(m_receive_data.result_card.old_card);
						setup_icon.setLockIconVisible(false);

						is_loaded_icon = true;
					},
					this);

			// baseCardObject is set in the callback; OnClick allows skipping Fusion only once it
			// is non-null.
			while (!is_loaded_icon) {
				yield return null;
			}

			yield return null;
		}

		IEnumerator FusionEffect() {
			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event00");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event00");
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");
			Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY, 1.0f);

			while (baseCardObject.GetComponent<Animation>().isPlaying) {
				yield return null;
			}

			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0,
					(a) => {
						baseCardEffectObject = a;
					});

			// Example: 0 materials still spawn 1 effect, and 12 materials spawn 8.
			int mat_num = Mathf.Clamp(TSingleton<CardFusionDataPool>.Instance.ResultMaterialCount, 1, MAT_EFFECT_MAX_NUM);
			int play_idx = 0;

			while ( play_idx < mat_num) {
				TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, 
					(a) => {
						if (a != null) {
							a.AddComponent<ParticleStopToDestroy>();
							rhyme.rymFX matEffect = a.GetComponent<rhyme.rymFX>();
							// Each effect starts after a random delay of 0 to 0.4 seconds, so they
							// do not all fire together.
							matEffect.Wait = UnityEngine.Random.Range(0, 0.4f);
						}
					});

				++play_idx;
			}

			// Waits for the event00 sphere and camera animations, then plays event04, then
			// event02.
			while (gachaSphereObject.GetComponent<Animation>().isPlaying || cam_anim.isPlaying) {
				yield return null;
			}

			GameObject.Destroy(baseCardEffectObject);
			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event04");
			cam_anim.Play("cm_gu_01000_event04");

			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0,
					(a) => {
						chargeEffect = a;
						if (chargeEffect != null) {
							KeyEventInspector inspector = chargeEffect.GetComponent<KeyEventInspector>();
							if (inspector != null) {
								inspector.autoRelease(true);
							}
						}
					});

			while (gachaSphereObject.GetComponent<Animation>().isPlaying || cam_anim.isPlaying) {
				yield return null;
			}
			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event02");
			cam_anim.Play("cm_gu_01000_event02");

			yield return null;
		}

		IEnumerator PreSuccess() {
			// Sets sphere and camera to event02, as FusionEffect ends, so a skip from Fusion lands
			// in the same state.
			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event02");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event02");

			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult01", Global.ANCHOR.C, Global.LAYER.N_FX, 0,
					(a) => {
						getEffect = a;
					});

			// Destroying the charge and base effects here also clears them when a tap skipped
			// Fusion midway.
			GameObject.Destroy(chargeEffect);
			GameObject.Destroy(baseCardEffectObject);

			// Setting the clip time to its length snaps the card to the end of the machine-in
			// animation; the one-frame yield comes before the card is moved under
			// afterCardLinkTransform.
			baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].time = baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].length;
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");
			yield return null;

			GameObjectMgr.setTransform(ref baseCardObject, afterCardLinkTransform, true);
			baseCardObject.GetComponent<Animation>().Play("Card10_All_In_00");

			while (baseCardObject.GetComponent<Animation>().isPlaying) {
				yield return null;
			}
		}

		IEnumerator SuccessEffect() {
			int success_type = m_receive_data.result_card.success_type;
			// The d1 format gives at least one digit, so types 0 to 2 give "Anm_Success01" to
			// "Anm_Success03".
			string anim_obj_name = String.Format("Anm_Success0{0:d1}", success_type + SuccessObjectNameOffset);
			Animation success_anim = successTypeObject[success_type].transform.Find(anim_obj_name).gameObject.GetComponent<Animation>();
			success_anim.Play();
			Sound.onShotSE(SuccessSeIds[success_type], 1.0f);

			while (success_anim.isPlaying) {
				yield return null;
			}
		}

		IEnumerator PreLevelUp() {
			CardCsvData newCardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(m_receive_data.result_card.card.cardid);
			Sound.onShotVoice(newCardCsvData.GetVoiceID(CardCsvData.VOICE_TYPE.LEVEL_UP));

			resultGrowthRateLabel.num = 0;
			// setValue takes a fraction, so the percent is divided by 100.
			cardExpBar.setValue(nowExpGaugeRate / 100.0f);

			// Both in-animations play together; PlayWaitAnimations returns after the longer one.
			yield return StartCoroutine(PlayWaitAnimations(new Animation[]{ cardExpBarObject.GetComponent<Animation>(), cardCommentObject.GetComponent<Animation>() },
													new string[]{"FusionRe_ExpGage_In_00", "FusionRe_CardWindow_In_00"}));
		}

		IEnumerator ExpGaugeEffect() {
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeUpLine01", Global.ANCHOR.C, Global.LAYER.FX, 0,
					(a) => {
						expUpEffect = a;
					});

			ui.common.CardIcon10_00 card_icon = baseCardObject.GetComponent<ui.common.CardIcon10_00>();
			var upLv = 0;
			while (true) {
				// At the default 60 per second and 60 frames per second each frame adds about 1
				// point, so a maxGrowthRate of 150 takes about 2.5 seconds.
				float exp_add_value = Time.deltaTime / 1.0f * expGaugeAddSpeedPerSecond;
				nowExpGrowthRate += exp_add_value;
				nowExpGaugeRate += exp_add_value;
				resultGrowthRateLabel.num = (int)nowExpGrowthRate;
				cardExpBar.setValue(nowExpGaugeRate / 100.0f);

				// Example: starting at 30 with a max of 150, the gauge passes 100 when growth
				// reaches 70, drops to about 0 and ends near 80. It wraps only while the new level
				// exceeds the old level plus the level-ups counted so far; after the last one the
				// gauge keeps rising above 100.
				if (nowExpGaugeRate >= 100.0f) {
					if (m_receive_data.result_card.card.lv > m_receive_data.result_card.old_card.lv + upLv) {
						TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeLvUp01", Global.ANCHOR.C, Global.LAYER.FX, 0,
								(a) => {
									levelUpEffect = a;
									levelUpEffect.AddComponent<ParticleStopToDestroy>();
									// upLv rises when the effect finishes loading, not when it is
									// requested.
									++upLv;
								});
						resultLevelUpObject.GetComponent<Animation>().Play();

						nowExpGaugeRate = nowExpGaugeRate - 100.0f;
					}
				}

				yield return null;

				// The check follows the yield, so the label and bar show the value that crossed
				// the target for one frame.
				if (nowExpGrowthRate >= maxGrowthRate) {
					break;
				}
			}

			// After the loop the icon switches to the new card and the label snaps to the exact
			// target, dropping the last frame's overshoot.
			card_icon.setDataFromUniqID(m_receive_data.result_card.card.uniqid);
			resultGrowthRateLabel.num = (int)maxGrowthRate;

			while (resultLevelUpObject.GetComponent<Animation>().isPlaying) {
				yield return null;
			}
		}

		IEnumerator PostLevelUp() {
			yield return StartCoroutine(PlayWaitAnimations(new Animation[]{ cardExpBarObject.GetComponent<Animation>(), cardCommentObject.GetComponent<Animation>() },
													new string[]{"FusionRe_ExpGage_Out_00", "FusionRe_CardWindow_Out_00"}));
		}

		IEnumerator resultEffect() {
			// Clears the effects and hides the gauge, comment and card before the result window
			// plays its own effect.
			Destroy(getEffect);
			Destroy(expUpEffect);

			cardCommentObject.SetActive(false);
			cardExpBarObject.SetActive(false);

			baseCardObject.SetActive(false);

			bool is_end_effect = false;

			//EXチェック。「限界突破の流星体！」
			if (!Utility.ArrayUtility.isNullOrEmpty(m_receive_data.result_card.fame_up) && m_receive_data.result_card.fame_up[0].new_fame >= Const.CARD_FAME_MAX) {
				// When the first fame_up entry reaches the fame cap, the window plays everything
				// and onStateEnd opens the fame window at the FAME state; otherwise the fame
				// window opens at once and only the fusion part plays. The third argument is true
				// when any back_* list is present.
				m_fusion_result_window.startEffect(CardFusionResult.PlayType.ALL, m_receive_data.result_card,
				   ((m_receive_data.back_uniqids != null || m_receive_data.back_container_uniqids != null || m_receive_data.back_stack_cards != null) && true),
				   (state) => onStateEnd(state),
				   () => {
				   	is_end_effect = true;
				   });

			}
			else {
				openFameUpWindow();
				m_fusion_result_window.startEffect(CardFusionResult.PlayType.FUSION, m_receive_data.result_card,
				 (m_receive_data.back_uniqids != null || m_receive_data.back_container_uniqids != null || m_receive_data.back_stack_cards != null) && true,
				 null,
				 () => {
				 	is_end_effect = true;
				 });
			}


			// The scene is popped only after the window calls back.
			while (!is_end_effect) {
				yield return null;
			}
			TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
		}

		/// <summary>
		/// Animations and names are paired by index, so animation_names must be at least as long as
		/// animations; an empty array makes Max throw.
		/// </summary>
		IEnumerator PlayWaitAnimations(Animation[] animations, string[] animation_names) {
			var anims1 = animations
				.Select((anim, id) => new { Val = anim, ID = id });
			var anims2 = anims1
				.Select((a) => a.Val);
			var chck_anims = anims2
				.Select((val, id) => new { Val = val, ID = id });

			foreach (var anim in chck_anims) {
				anim.Val.Play(animation_names[anim.ID]);
			}

			// Waits for the longest clip length, counted down with deltaTime, rather than polling
			// isPlaying.
			float waitTime = chck_anims.Select(
					(animation) => { 
						return animation.Val[animation_names[animation.ID]].length;
					}).Max();
			while (waitTime > 0.0f) {
				waitTime = waitTime - Time.deltaTime;
				yield return null;
			}
		}

		void OnClick() {
			if (!isInitialized || !isLoadedResources) {
				return;
			}

			switch (nowStep) {
				case FusionEffectStep.Fusion:
					// A tap during the fusion step jumps to Success once the card has loaded. A tap
					// during LevelUp jumps past the gauge to the result. Taps during Success and
					// Result are ignored.
					if (baseCardObject != null) {
						SkipEffectStep(FusionEffectStep.Success);
					}
					break;
				case FusionEffectStep.Success:
					break;
				case FusionEffectStep.LevelUp:
					// FameMax has no coroutines, so this leads straight to Result and skips
					// PostLevelUp; resultEffect hides those objects anyway.
					SkipEffectStep(FusionEffectStep.FameMax);
					break;
				case FusionEffectStep.FameMax:
					SkipEffectStep(FusionEffectStep.Result);
					break;
				case FusionEffectStep.Result:
					break;
				// Covers Ended, the value both before the sequence starts and after it finishes.
				default:
					TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
					break;
			}
		}

		void SkipEffectStep(FusionEffectStep targetStep) {
			// Stops the step coroutine by the name it was started with, then restarts the sequence
			// from targetStep.
			StopCoroutine(nowFuncName);
			nextStep = targetStep;
			StartCoroutine("PlayResultEffects");
		}

		void onStateEnd(CardFusionResult.StateType state) {
			if (state == CardFusionResult.StateType.FAME) {
				openFameUpWindow();
			}
		}

		void openFameUpWindow() {
			CardInfo new_info = m_receive_data.result_card.card;
			CardInfo old_info = m_receive_data.result_card.old_card;
			// Opens only when fame changed; closing the window then chains to OpenHonorWindow.
			if (old_info.fame != new_info.fame) {
				fameUpWindow.onCloseFunc += OpenHonorWindow;
				fameUpWindow.SetText(StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 1, 50, new_info.fame));
				fameUpWindow.gameObject.SetActive(true);
			}
		}

		void OpenHonorWindow() {
			// Unsubscribing first keeps the handler from stacking if the window opens again.
			fameUpWindow.onCloseFunc -= OpenHonorWindow;

			if (getHonorIDs != null && getHonorIDs.Length > 0) {
				HonorMgr honorMgr = TSingleton<HonorMgr>.Instance;
				honorMgr.OpenGetHonorWindow(getHonorIDs, () => { });
			}
		}

		protected override void OnDestroy() {
			if (baseCardObject != null) {
				GameObject.Destroy(baseCardObject);
			}
			baseCardObject = null;

			if (fameUpWindow != null) {
				GameObject.Destroy(fameUpWindow.gameObject);
			}
			fameUpWindow = null;

			// Unbinds the voice banks bound in LoadResources, and skips this when either manager
			// instance is null.
			if (TSingleton<CPKMgr>.Instance != null) {
				if (ServiceLocator<SoundMgr>.Instance != null) {
					foreach (var cpk in TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE)) {
						ServiceLocator<SoundMgr>.Instance.unbindCpk(cpk);
					}
				}
			}

			base.OnDestroy();
		}

		IEnumerator CacheSkillParameter() {
			var receive = m_receive_data.result_card;
			// Caches parameters for both the new and the old card.
			var cardInfo = new CardInfo[] {
				receive.card,
				receive.old_card,
			};
			var e = battle.SkillParameterCacheRunner.CreateEnumerator(
				(cache) => battle.SkillParameterCacheRunner.ParameterCreator.CreateFromCardInfo(cache, cardInfo),
				null);
			// With a null enumerator the coroutine ends at once.
			if (e == null) {
				yield break;
			}

			while (e.MoveNext()) {
				yield return null;
			}
		}

	}

}
