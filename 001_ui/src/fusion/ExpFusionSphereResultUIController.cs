/*
 * Plays the animated result sequence after a sphere fusion, then hands off to a result window and
 * closes the scene. Initialize reads the fusion data from CardFusionDataPool, registers coroutine
 * names for each FusionEffectStep, and starts loading assets. Start waits until both setup and
 * loading are done, then runs PlayResultEffects. That loop walks the steps in enum order and
 * starts each registered coroutine by name, one after another. OnClick can restart the loop at a
 * later step through SkipEffectStep. OnDestroy removes the card object and unbinds the voice CPKs
 * that LoadResources bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace fusion
{
	/// <summary>
	/// 経験値法精霊合成演出管理クラス
	/// </summary>
	public class ExpFusionSphereResultUIController : FusionResultUIController
	{
        /// <summary>
        /// Added to the zero-based success_type to build the child object name, so type 0 looks for
        /// "Anm_Success01".
        /// </summary>
        private const int SuccessObjectNameOffset = 1;

		/// <summary>
		/// 同時合成素材最大数
		/// </summary>
		private const int MAT_EFFECT_MAX_NUM = 8;

		/// <summary>
		/// 倍率を表示する数字
		/// </summary>
		[SerializeField] ui.common.NumberTipSpriteLong resultGrowthRateLabel;

		/// <summary>
		/// 成功時に出る文字
		/// </summary>
		[SerializeField] GameObject[] successTypeObject;

		/// <summary>
		/// レベルアップ時演出
		/// </summary>
		[SerializeField] GameObject resultLevelUpObject;

		/// <summary>
		/// 精霊の経験値ゲージオブジェクト
		/// </summary>
		[SerializeField] GameObject cardExpBarObject;

		/// <summary>
		/// カードの経験値ゲージ
		/// </summary>
		[SerializeField] ui.common.BarBase cardExpBar;

		/// <summary>
		/// 演出で使うカードの元位置トランスフォーム
		/// </summary>
		[SerializeField]
		Transform beforeCardLinkTransform;

		/// <summary>
		/// 演出で使うカードの演出後位置トランスフォーム
		/// </summary>
		[SerializeField]
		Transform afterCardLinkTransform;
        /// <summary>
        /// 成功種別ごとのSE ID
        /// </summary>
        private readonly int[] SuccessSeIds = new int[] { 1023000, 1024000, 1025000 };

        /// <summary>
        /// 経験値ゲージのバー増減速度
        /// </summary>
        [SerializeField]
		float expGaugeAddSpeedPerSecond = 60.0f;

        /// <summary>
        /// 経験値法精霊合成リザルトデータ
        /// </summary>
        private proto.SphrFusion2ReceiveData m_receive_data = null;

		/// <summary>
		/// 演出で使うカードオブジェクト
		/// </summary>
		private GameObject baseCardObject = null;

        /// <summary>
        /// 経験値法精霊合成リザルトウィンドウ
        /// </summary>
        private SphereFusionResult m_fusion_result_window = null;

        /// <summary>
        /// 各演出ステップ
        /// </summary>
        Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();

		/// <summary>
		/// Starts as Ended and changes only when PlayResultEffects runs; OnClick reads it to decide
		/// what a tap does.
		/// </summary>
		private FusionEffectStep nowStep = FusionEffectStep.Ended;
		/// <summary>
		/// Read once at the top of PlayResultEffects, so SkipEffectStep sets it before it restarts
		/// the loop.
		/// </summary>
		private FusionEffectStep nextStep;

		/// <summary>
		/// Holds the name of the step coroutine now running, because SkipEffectStep can only stop
		/// it by that name.
		/// </summary>
		private string nowFuncName = System.String.Empty;

		private GameObject getEffect;

		private GameObject chargeEffect;
		private GameObject baseCardEffectObject;
		private GameObject expUpEffect;
		private GameObject levelUpEffect;

		private GameObject gachaSphereObject;
		private GameObject gachaCameraObject;

		private bool isLoadedResources = false;
		private bool isInitialized = false;

		//経験値ゲージの現在値
		private float nowExpGaugeRate;

		//現在の経験値倍率
		private float nowExpGrowthRate;

		/// <summary>
		/// Target for nowExpGrowthRate; ExpGaugeEffect counts up until it reaches this value.
		/// </summary>
		private float maxGrowthRate;

		public override bool Initialize()
		{
			// Every enum value gets a list, even steps with no coroutines, so PlayResultEffects
			// can index any step without a missing key. Calling Initialize a second time would
			// throw here, because Add rejects keys already present.
			foreach(FusionEffectStep step in Enum.GetValues(typeof(FusionEffectStep)))
			{
				effectFuncList.Add(step,new List<string>());
			}

			var fusionDataPool = TSingleton<CardFusionDataPool>.Instance;
			m_receive_data = fusionDataPool.SphereFusionReceiveData;

            // Returning false before isInitialized is set means Start keeps waiting and no effects
            // ever play.
            if (m_receive_data == null)
			{
				return false;
			}
			if (m_receive_data.base_sphr == null)
			{
				return false;
			}
			if(fusionDataPool.ResultSphereInfo == null)
			{
				return false;
			}

            this.setupEffectFunc(m_receive_data.base_sphr);
            this.setupResultObjects(fusionDataPool.ResultSphereInfo, m_receive_data.base_sphr);

			// Loading runs as a coroutine, so Initialize returns before any asset exists; Start's
			// wait covers this.
			StartCoroutine(LoadResources());

			isInitialized = true;
			return true;
		}

		/// <summary>
		/// 演出に必要なリソースを読み込む
		/// </summary>
		IEnumerator LoadResources()
		{
			GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this);
			GameObjectMgr.create3DAsync("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null,
				newGachaUnitObject =>
				{
					gachaSphereObject = newGachaUnitObject;
					// The animation is stopped right after creation so it stays idle until
					// FusionEffect plays a named clip.
					gachaSphereObject.GetComponent<Animation>().Stop();
				}, this);
			GameObjectMgr.create3DAsync("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null,
				newGachaCameraObject =>
				{
					gachaCameraObject = newGachaCameraObject;
					gachaCameraObject.GetComponentInChildren<Animation>().Stop();
				}, this);

			UIMgr.create2DAsync("FusionRe_SphereWindow", Global.ANCHOR.C, Global.LAYER.FX2_TOP, goWindow =>
			{
				if (goWindow == null) return;
				// If the window fails to load this field stays null, and resultEffect depends on
				// it later.
				m_fusion_result_window = goWindow.GetComponent<SphereFusionResult>();
				m_fusion_result_window.initialize(null);
			}
			, this);

            // 成功失敗時のボイス再生のためにCPKを開いておく
			ServiceLocator<SoundMgr>.Instance.bindCpks(TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE));

			// カード読込完了まで待機
			while (ServiceLocator<FileLoader>.Instance.isLoading())
			{
				yield return null;
			}

			// Runs only after the file loader is idle, so the skill cache is built after the card
			// loads have finished.
			var cacheEnumerator = this.CacheSkillParameter();
			while (cacheEnumerator.MoveNext())
			{
				yield return null;
			}

			// Set only after both waits end; OnClick ignores taps until this and isInitialized are
			// true.
			isLoadedResources = true;
		}

		IEnumerator Start()
		{
			while (!isInitialized || !isLoadedResources)
			{
				yield return null;
			}

			// Started by its string name so that SkipEffectStep can stop it with StopCoroutine by
			// the same name.
			StartCoroutine("PlayResultEffects");
		}

		/// <summary>
		/// 各演出を関数と紐づける
		/// </summary>
		private void setupEffectFunc(proto.SphrInfo afterSphrInfo)
		{
			// Names are run in list order within a step, so PreFusion must come first because it
			// creates baseCardObject, which FusionEffect animates.
			effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
			effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");

			effectFuncList[FusionEffectStep.Success].Add("PreSuccess");
			effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");

			effectFuncList[FusionEffectStep.LevelUp].Add("PreLevelUp");
			effectFuncList[FusionEffectStep.LevelUp].Add("ExpGaugeEffect");
			effectFuncList[FusionEffectStep.LevelUp].Add("PostLevelUp");

			// Steps that get no names here keep empty lists and are passed over by
			// PlayResultEffects.
			effectFuncList[FusionEffectStep.Result].Add("resultEffect");
		}

        /// <summary>
        /// リザルトで使用するオブジェクトをセットアップする
        /// </summary>
		private void setupResultObjects(proto.SphrInfo beforeSphrInfo, proto.SphrInfo afterSphrInfo)
		{
			// Gauge fill in percent of the current level. For example, now_lv_exp 30 and
			// next_lv_exp 70 give 30 / 100 * 100 = 30.
			nowExpGaugeRate = (float)beforeSphrInfo.now_lv_exp / ((float)(beforeSphrInfo.now_lv_exp + beforeSphrInfo.next_lv_exp)) * 100f;

            this.maxGrowthRate = FusionCalculator.CalcGrowthRate(beforeSphrInfo, afterSphrInfo);
		}

		IEnumerator PlayResultEffects()
		{
			nowStep = nextStep;

			// Each pass runs all coroutines of one step and then moves to the next enum value,
			// stopping once the step's integer value reaches 7.
			while ((int)nowStep < 7)
			{
                if (this.effectFuncList[this.nowStep].Count != 0)
				{
					int func_count = 0;
	                while (func_count < this.effectFuncList[this.nowStep].Count)
					{
	                    this.nowFuncName = this.effectFuncList[this.nowStep][func_count];

						// Waits for each named coroutine to finish before the next one starts;
						// nowFuncName is set just before, so a skip stops the right one.
						yield return StartCoroutine(nowFuncName);

						func_count++;
					}
				}

				nowStep++;
			}
		}

		IEnumerator PreFusion()
		{
			bool is_loaded_icon = false;
			// The icon loads asynchronously, so the flag set in the callback is what lets this
			// coroutine finish.
			UIMgr.create2DAsync("Sphere/Sphere10_00", beforeCardLinkTransform, (newUnitObject) =>
			{
				if (newUnitObject == null) return;

				this.baseCardObject = newUnitObject;
				// All colliders on the card are turned off so the card does not take input while
				// it is animated.
				Collider[] colliders = baseCardObject.GetComponents<Collider>();

                foreach( Collider col in colliders )
				{
					col.enabled = false;
				}

				ui.common.CardImage card_image = null;
				card_image = newUnitObject.GetComponent<ui.common.CardImage>();

				if (card_image != null)
				{
					card_image.CreateRenderer(null);
				}

				proto.SphrInfo baseSphr = TSingleton<CardFusionDataPool>.Instance.ResultSphereInfo;

				ui.common.Sphere10_00 sphereIcon = baseCardObject.GetComponent<ui.common.Sphere10_00>();

				sphereIcon.setDataFromSphrInfo(baseSphr);
                sphereIcon.setVisibleLock(false);
                
				is_loaded_icon = true;
			}, this);

			// If the callback returns early on a null object the flag is never set and this wait
			// does not end.
			while (is_loaded_icon == false)
			{
				yield return null;
			}

			yield return null;
		}

		IEnumerator FusionEffect()
		{

            this.gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event00");
			Animation camAnimation = gachaCameraObject.GetComponentInChildren<Animation>();
			camAnimation.Play("cm_gu_01000_event00");
            this.baseCardObject.GetComponent<UnityEngine.Animation>().Play("Card10_Machine_In_00");
			Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY);
			// The base card's fly-in animation must finish before the combine effects start.
			while (this.baseCardObject.GetComponent<UnityEngine.Animation>().isPlaying)
			{
				yield return null;
			}

			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard00", null, 0, ret => { this.baseCardEffectObject = ret; });

			//マットの枚数に応じてエフェクトを複数同時発生させる
			var mat_num = Mathf.Clamp(TSingleton<CardFusionDataPool>.Instance.ResultMaterialCount, 1, MAT_EFFECT_MAX_NUM);

			for (int play_idx = 0; play_idx < mat_num; ++play_idx)
			{
				TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX,0,
				ret => 
				{
					if(ret == null)
					{
						return;
					}
                    //演出終了時に自動で消去されるようにアタッチ
                    ret.AddComponent<ParticleStopToDestroy>();
                    
					//ランダムにディレイ
                    var fx = ret.GetComponent<rhyme.rymFX>();
                    // Each effect waits a random 0 to 0.4 seconds so the copies do not all start
                    // in the same frame.
                    fx.Wait = UnityEngine.Random.Range(0f, 0.4f);
				});
			}

			while (gachaSphereObject.GetComponent<Animation>().isPlaying || camAnimation.isPlaying)
			{
				yield return null;
			}

			// The base card effect is removed only after the first sphere and camera clips have
			// finished.
			Component.Destroy(baseCardEffectObject);

			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event04");
			camAnimation.Play("cm_gu_01000_event04");

			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0, ret =>
			{
                this.chargeEffect = ret;
                // The component is optional; when present the charge effect is set to release
                // itself.
                var autoRelease = chargeEffect.GetComponent<KeyEventInspector>();
                if (autoRelease != null)
                {
                    autoRelease.autoRelease(true);
                }
			});

			while (gachaSphereObject.GetComponent<Animation>().isPlaying || camAnimation.isPlaying)
			{
				yield return null;
			}

			gachaSphereObject.GetComponent<Animation>().Play("gu_01000_event02");
			camAnimation.Play("cm_gu_01000_event02");
			yield return null;
		}

		IEnumerator PreSuccess()
		{
			gachaSphereObject.GetComponent<UnityEngine.Animation>().Play("gu_01000_event02");
			Animation camAnimation = gachaCameraObject.GetComponentInChildren<Animation>();
			camAnimation.Play("cm_gu_01000_event02");

			// Stored so resultEffect can destroy it once the result window takes over.
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, ret => { getEffect = ret; });

			// Removes effects left from the Fusion step; this also covers a skip that stopped
			// FusionEffect midway.
			Component.Destroy(chargeEffect);
			Component.Destroy(baseCardEffectObject);

			// Setting the clip time to its length and playing it snaps the card to the fly-in's
			// end pose, which matters when a tap cut the fly-in short.
			baseCardObject.GetComponent<UnityEngine.Animation>()["Card10_Machine_In_00"].time = baseCardObject.GetComponent<UnityEngine.Animation>()["Card10_Machine_In_00"].length;
			baseCardObject.GetComponent<UnityEngine.Animation>().Play("Card10_Machine_In_00");
			// One frame passes so the snapped pose applies before the card is moved under
			// afterCardLinkTransform.
			yield return null;

			//canvasの外のオブジェクトに紐づいているなら再度指定方法で紐づける
			GameObjectMgr.setTransform(ref baseCardObject, afterCardLinkTransform, true, true);

			baseCardObject.GetComponent<UnityEngine.Animation>().Play("Card10_All_In_00");
			while (baseCardObject.GetComponent<UnityEngine.Animation>().isPlaying)
			{
				yield return null;
			}
		}

		IEnumerator SuccessEffect()
		{
			int success_type = m_receive_data.success_type;

			// success_type both picks the object and indexes SuccessSeIds, so it has to stay
			// within the three entries there and within successTypeObject. Type 2 gives
			// "Anm_Success03".
			string anim_obj_name = string.Format("Anm_Success0{0:d1}", success_type + SuccessObjectNameOffset);
            
			Animation success_anim =
				successTypeObject[success_type].transform.Find(anim_obj_name).gameObject.GetComponent<Animation>();
			success_anim.Play();

			Sound.onShotSE(SuccessSeIds[success_type]);

			while (success_anim.isPlaying)
			{
				yield return null;
			}
		}

		IEnumerator PreLevelUp()
		{
			// Resets the rate label and draws the bar at its starting fill before the bar slides
			// in.
			resultGrowthRateLabel.num = 0;
			cardExpBar.setValue(nowExpGaugeRate/100f);

			yield return StartCoroutine(PlayWaitAnimations(new Animation[] { cardExpBarObject.GetComponent<Animation>() }, new[] { "FusionRe_ExpGage_In_00" }));
		}

		IEnumerator ExpGaugeEffect()
		{
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeUpLine01", Global.ANCHOR.C, Global.LAYER.FX, 0, 
                ret => { this.expUpEffect = ret; });

			ui.common.Sphere10_00 sphere_icon = baseCardObject.GetComponent<ui.common.Sphere10_00>();

			while (nowExpGrowthRate < maxGrowthRate)
			{
				// Dividing by the reciprocal equals deltaTime times the speed: at 60 per second
				// and a 0.016 second frame, both rates grow by 0.96.
				float expAddValue = Time.deltaTime / ( 1f / expGaugeAddSpeedPerSecond );

				nowExpGrowthRate += expAddValue;
				// Growth rate and gauge advance by the same amount, so the multiplier shown and
				// the bar stay in step.
				nowExpGaugeRate += expAddValue;

                resultGrowthRateLabel.num = (int)nowExpGrowthRate;
				cardExpBar.setValue(nowExpGaugeRate / 100f);

				// The gauge wraps past 100 and counts as one level-up. For example, 99.5 + 0.96 =
				// 100.46 plays the level-up effect and leaves 0.46.
				if(nowExpGaugeRate >= 100f)
				{
					TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeLvUp01", Global.ANCHOR.C, Global.LAYER.FX, 0,
						ret => { this.levelUpEffect = ret;
                            this.levelUpEffect.AddComponent<ParticleStopToDestroy>();
						});

					resultLevelUpObject.GetComponent<UnityEngine.Animation>().Play();

                    nowExpGaugeRate -= 100f;
				}

				yield return null;
			}
			// Once counting ends the icon is refreshed from base_sphr, and the label is set to the
			// exact target, which per-frame steps can overshoot.
			sphere_icon.setDataFromUniqID(m_receive_data.base_sphr.uniqid);
            resultGrowthRateLabel.num = (int)this.maxGrowthRate;

			// Waits for any level-up animation started in the loop to finish before PostLevelUp
			// slides the bar out.
			while (resultLevelUpObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
		}

		IEnumerator PostLevelUp()
		{
			yield return StartCoroutine(PlayWaitAnimations(new Animation[] { cardExpBarObject.GetComponent<Animation>() }, new[] { "FusionRe_ExpGage_Out_00" }));
		}

        IEnumerator resultEffect()
		{
			Component.Destroy(getEffect);
			Component.Destroy(expUpEffect);

			// The bar and card are hidden so only the result window shows its own effect.
			cardExpBarObject.SetActive(false);
			baseCardObject.SetActive(false);

            bool isEndEffect = false;

            var fusionDataPool = TSingleton<CardFusionDataPool>.Instance;
            // The third argument is true whenever back_uniqids is present; the callback only sets
            // the flag that ends the wait below.
            m_fusion_result_window.startEffect(fusionDataPool.ResultSphereInfo, m_receive_data.base_sphr, m_receive_data.back_uniqids != null, null, () =>
            {
                isEndEffect = true;
            });

            while(isEndEffect == false)
            {
                yield return null;
            }

            // The scene is popped only after the result window reports that its effect has ended.
            TSingleton<scene.SimpleSceneMgr>.Instance.pop();
        }

		IEnumerator PlayWaitAnimations(Animation[] animations, string[] animation_names)
		{
			// Plays each listed animation with the clip name at the same index and waits while any
			// of them is still playing.
			for (int i = 0; i < animations.Length; i++) animations[i].Play(animation_names[i]);
			while(animations.Any(a => a.isPlaying))
			{
				yield return null;
			}
		}

		private void OnClick()
		{
			if(!isInitialized || !isLoadedResources)
			{
				return;
			}

			// A tap during Fusion skips to Success only once the card exists, because PreSuccess
			// uses baseCardObject. A tap during LevelUp skips to FameMax, and one during FameMax
			// skips to Result. Taps in Success and Result do nothing, and any other step pops the
			// scene.
			switch (nowStep)
			{
				case FusionEffectStep.Fusion:
					if (baseCardObject == null) break;
					SkipEffectStep(FusionEffectStep.Success);

					break;

				case FusionEffectStep.Success:
					break;

				case FusionEffectStep.LevelUp:
					SkipEffectStep(FusionEffectStep.FameMax);

					break;

				case FusionEffectStep.FameMax:
					SkipEffectStep(FusionEffectStep.Result);

					break;

				case FusionEffectStep.Result:

					break;
				case FusionEffectStep.ResultStatus:
				case FusionEffectStep.ShowCardDetail:
				case FusionEffectStep.Ended:
				default:
                    TSingleton<scene.SimpleSceneMgr>.Instance.pop();
					break;
			}
		}

		private void SkipEffectStep(FusionEffectStep step)
		{
			// The coroutine named in nowFuncName and the previous PlayResultEffects loop are
			// stopped before a new loop is started below.
			StopCoroutine("PlayResultEffects");
			StopCoroutine(nowFuncName);

			// The restarted loop begins at this step; any effects the stopped coroutine already
			// created stay in the scene.
			nextStep = step;
			StartCoroutine("PlayResultEffects");
		}

        /// <summary>
        /// ゲージ表示やパラメータアップの演出停止イベント
        /// </summary>
        /// <param name="stateType"></param>
        private void onStateEnd(CardFusionResult.StateType stateType)
        {
        }

		/// <summary>
		/// 削除時処理
		/// </summary>
		protected override void OnDestroy()
		{
			// The card was created by PreFusion and is destroyed here, so it does not outlive this
			// controller.
			if (baseCardObject != null)
			{
				Destroy(baseCardObject);
				baseCardObject = null;
			}

            // SEの除去
			foreach (string cpkName in TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE))
			{
				ServiceLocator<SoundMgr>.Instance.unbindCpk(cpkName);
			}

            base.OnDestroy();
		}

		/// <summary>
		/// SkillParameterCacheをキャッシュする
		/// </summary>
		/// <returns></returns>
		private IEnumerator CacheSkillParameter()
		{
			var fusionDataPool = TSingleton<CardFusionDataPool>.Instance;
			// The cache is built from both the base_sphr of the reply and the pool's
			// ResultSphereInfo.
			var sphrInfo = new[]
			{
				this.m_receive_data.base_sphr,
				fusionDataPool.ResultSphereInfo,
			};
			var enumerator = battle.SkillParameterCacheRunner.CreateEnumerator( parameter =>
			{
				return battle.SkillParameterCacheRunner.ParameterCreator.CreateFromSphrInfo( parameter , sphrInfo );
			});
			// A null enumerator means there is nothing to cache, and the coroutine ends at once.
			if( enumerator == null )
			{
				yield break;
			}

			// Advances the cache runner one step per frame, so LoadResources keeps waiting until
			// the cache is done.
			while( enumerator.MoveNext() )
			{
				yield return null;
			}
		}
    }
}
