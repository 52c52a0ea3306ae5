/*
 * Plays the result sequence after a buddy experience fusion. A card flies into the gacha machine,
 * a success banner appears, an experience gauge fills with level-ups, and a bonus result window
 * runs before the scene is popped. Initialize reads the fusion result from the CardFusionDataPool
 * singleton, registers coroutine names for each FusionEffectStep, and works out the starting gauge
 * and the target growth rate. LoadResources loads the machine, the camera and the window
 * asynchronously. Start waits for both the init and the load flags, then PlayResultEffects runs
 * each step's coroutines by name in enum order, and OnClick can restart that sequence at a later
 * step through nextStep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using System.Linq;
using rhyme;

namespace fusion
{
	// 意外と結果表示が多いので別クラスで分離します
	public class ExpFusionBuddyResultUIController : FusionResultUIController
	{
		/// <summary>
		/// Success types count from zero, but the animation child objects are numbered from 1, so
		/// type 0 looks up "Anm_Success01" and type 2 looks up "Anm_Success03".
		/// </summary>
		private const int SuccessObjectNameOffset = 1;		// 0埋めナン箇所連番でアニメーションを作成した際に1から始まってしまったので一旦ここで補正
		/// <summary>
		/// Upper bound for the particles spawned in FusionEffect. The material count is clamped to
		/// 1..8, so 12 materials still spawn 8 particles and 0 materials spawn 1.
		/// </summary>
		private const int MAT_EFFECT_MAX_NUM		= 8;		// 素材の数エフェクト最大値
		/// <summary>
		/// Percentage points per second, added to both the growth label and the gauge in
		/// ExpGaugeEffect. At 60 points per second and 60 frames per second, each frame adds about
		/// 1.
		/// </summary>
		[SerializeField]
		private float expGaugeAddSpeedPerSecond = 60.0f;		// 一秒間あたりにゲージが溜まるEXP増加量

		[SerializeField]
		private ui.common.NumberTipSpriteLong resultGrowthRateLabel;	// 成長率ラベル
		[SerializeField]
		private GameObject[] successTypeObject;							// 成功タイプオブジェクト
		[SerializeField]
		private GameObject resultLevelUpObject;							// 結果レベルアップオブジェクト
		[SerializeField]
		private GameObject cardExpBarObject;							// カード経験値バーオブジェクト
		/// <summary>
		/// Takes a value from 0 to 1, so the percent gauge rate is divided by 100 before every
		/// setValue call.
		/// </summary>
		[SerializeField]
		private ui.common.BarBase cardExpBar;							// カード経験値バー
		[SerializeField]
		private Transform beforeCardLinkTransform;
		[SerializeField]
		private Transform afterCardLinkTransform;

		/// <summary>
		/// Set once in Initialize; the effect coroutines read success_type, base_buddy and the
		/// bonus fields from it.
		/// </summary>
		private proto.BuddyFusionReceiveData m_receive_data = null;		// 受信結果
		/// <summary>
		/// Created in PreFusion, reparented in PreSuccess, refreshed in ExpGaugeEffect, hidden in
		/// resultEffect and destroyed in OnDestroy.
		/// </summary>
		private GameObject	baseCardObject		= null;					// ベースカード格納先
		/// <summary>
		/// Assigned when the window load completes; resultEffect calls startEffect on it.
		/// </summary>
		private BuddyFusionResult m_fusion_result_window = null;		// おまけリザルト

		/// <summary>
		/// Every FusionEffectStep value gets a key in Initialize, and PlayResultEffects passes over
		/// any step whose list is empty.
		/// </summary>
		private Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();		// 各ステップの関数名リスト
		/// <summary>
		/// Stays Ended until PlayResultEffects copies nextStep into it.
		/// </summary>
		private FusionEffectStep nowStep	= FusionEffectStep.Ended;	// 現在のステップ
		/// <summary>
		/// Never given an initializer, so the first PlayResultEffects run starts at the enum's zero
		/// value. SkipEffectStep overwrites it before each restart.
		/// </summary>
		private FusionEffectStep nextStep;								// 次のステップ
		/// <summary>
		/// Kept so that SkipEffectStep can stop the running effect coroutine by the same string it
		/// was started with.
		/// </summary>
		private string nowFuncName			= string.Empty;				// 現在のエフェクトコルーチン名
		/// <summary>
		/// Indexed by success_type, alongside successTypeObject, so both arrays need an entry for
		/// every success_type value.
		/// </summary>
		private readonly int[] SuccessSeIds = new int[] {1023000 /* カードが光って吸い込まれるSE */, 1024000 /* ブアー というスター上がるSE  */, 1025000 /* スパークするような衝撃音.ゲージアップSE被る */ };

		private GameObject	getEffect		= null;						// 獲得エフェクト
		private GameObject	chargeEffect    = null;                     // 圧縮されていくエフェクト
		private GameObject	baseCardEffectObject    = null;                     // ベースカードエフェクトオブジェクト
		private GameObject	expUpEffect		= null;						// 経験値上昇エフェクト
		private GameObject	levelUpEffect	= null;						// レベルアップエフェクト

		private GameObject	gachaBuddyObject	= null;					// ガチャバディオブジェクト
		private GameObject	gachaCameraObject	= null;					// ガチャカメラオブジェクト

		private bool isLoadedResources		= false;					// ロード完了

		/// <summary>
		/// Start launches the sequence, and OnClick reacts, only once both this flag and
		/// isLoadedResources are true.
		/// </summary>
		private bool isInitialized			= false;					// 初期化完了
		/// <summary>
		/// Percent of the current level's experience bar, from 0 to 100. ExpGaugeEffect lets it
		/// pass 100 and then subtracts 100 on each level-up.
		/// </summary>
		private float nowExpGaugeRate		= 0.0f;						// 現在の経験値ゲージ割合
		/// <summary>
		/// Growth shown so far; it climbs from 0 toward maxGrowthRate in ExpGaugeEffect.
		/// </summary>
		private float nowExpGrowthRate		= 0.0f;						// 現在の経験値成長率
		private float maxGrowthRate			= 0.0f;						// 成長率

		//--------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------
		public override bool Initialize()
		{
			// 各効果ステップごとの配列を生成
			foreach(FusionEffectStep step in System.Enum.GetValues(typeof(FusionEffectStep)))
			{
				// Dictionary.Add throws on a duplicate key, so Initialize can run only once per
				// instance.
				effectFuncList.Add(step, new List<string>());
			}

			CardFusionDataPool data_pool = TSingleton<CardFusionDataPool>.Instance;
			// リザルト情報取得
			m_receive_data = data_pool.BuddyFusionReceiveData;
			// On any of these early returns isInitialized stays false, so Start keeps waiting and
			// OnClick ignores input.
			if(m_receive_data == null)
			{
				// リザルト情報がない
				return false;
			}

			// カード情報取得
			if(m_receive_data.base_buddy == null)
			{
				// バディベースカードがない
				return false;
			}

			// 素材データを取得
			if(data_pool.ResultBuddyInfo == null)
			{
				// 素材情報がない
				return false;
			}

			setupEffectFunc(m_receive_data.base_buddy);
			// Passes the data pool's ResultBuddyInfo as the pre-fusion card and base_buddy as the
			// post-fusion card; the gauge start is taken from the former.
			setupResultObjects(data_pool.ResultBuddyInfo, m_receive_data.base_buddy);
			// Loading spreads over later frames. isInitialized is set straight after the coroutine
			// starts, which is why Start also waits for isLoadedResources.
			StartCoroutine(LoadResources());

			isInitialized	= true;
			return true;
		}

		//--------------------------------------------------------------
		// リソース読み込み
		//--------------------------------------------------------------
		private IEnumerator LoadResources()
		{
			// ガチャ関連のオブジェクトを読み込み
			GameObjectMgr.create3DAsync(
					"gb_01000",
					"02_Map_Assets/Gacha/GachaBg_01000/gb_01000",
					null,
					(System.Action<GameObject>)null,
					this,
					AssetBundleDef.RESOURCE_TYPE.GameObject
				);
			GameObjectMgr.create3DAsync(
					"gu_01000",
					"02_Map_Assets/Gacha/GachaUnit_01000/gu_01000",
					null,
					//loaded
					(tmp_object)=>{
						// The unit and camera animations are stopped as soon as they load, so they
						// hold still until FusionEffect plays their event clips.
						gachaBuddyObject = tmp_object;
						// 初期化をグレる!
						gachaBuddyObject.GetComponent<Animation>().Stop();
					},
					this,
					AssetBundleDef.RESOURCE_TYPE.GameObject
				);
			GameObjectMgr.create3DAsync(
					"cm_gu_01000",
					"02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000",
					null,
					//loaded
					(tmp_object)=>{
						gachaCameraObject = tmp_object;
						// 初期化をグレる!
						gachaCameraObject.GetComponentInChildren<Animation>().Stop();
					},
					this,
					AssetBundleDef.RESOURCE_TYPE.GameObject
				);


			// おまけリザルト演出を読み込み
			UIMgr.create2DAsync(
					"FusionRe_BuddyWindow",
					Global.ANCHOR.C,
					Global.LAYER.FX2_TOP,
					(loaded_object)=>{
						if(loaded_object == null)
						{
							return;
						}
						m_fusion_result_window = loaded_object.GetComponent<BuddyFusionResult>();
						m_fusion_result_window.initialize(null);
					},
					this
				);

			// カード関連のボイスをバインド
			// 完了まで待たない
			ServiceLocator<SoundMgr>.GetService().bindCpks(
					TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE),
					null
				);


			// リソースロード待ち
			while(ServiceLocator<FileLoader>.GetService().isLoading())
			{
				// Polls the file loader once per frame until it reports no pending loads.
				yield return null;
			}

			// スキルパラメータのキャッシュを行う
			IEnumerator cache_enumerator = CacheSkillParameter();
			// Advances the skill cache one step per frame, so that work is spread over frames
			// instead of blocking a single one.
			while(cache_enumerator.MoveNext())
			{
				yield return null;
			}

			// ロード完了
			isLoadedResources = true;
		}

		//--------------------------------------------------------------
		// 演出共通
		//--------------------------------------------------------------
		private IEnumerator Start()
		{
			// Unity runs Start as a coroutine. It polls every frame because Initialize and
			// LoadResources complete independently of each other.
			while(!isInitialized || !isLoadedResources)
			{
				yield return null;
			}

			// Started by name, in the same way SkipEffectStep restarts it.
			StartCoroutine("PlayResultEffects");
		}

		//--------------------------------------------------------------
		// エフェクト関数設定
		//--------------------------------------------------------------
		private void setupEffectFunc(proto.BuddyInfo base_card)
		{
			// まずは固定で
			effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
			// Each name must match a private coroutine method of this class, because
			// PlayResultEffects starts them through StartCoroutine(string). Names run in the order
			// added, so PreLevelUp slides the bar in, ExpGaugeEffect fills it and PostLevelUp
			// slides it out. FameMax and the steps after Result get no names here.
			effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");
			effectFuncList[FusionEffectStep.Success].Add("PreSuccess");
			effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");
			effectFuncList[FusionEffectStep.LevelUp].Add("PreLevelUp");
			effectFuncList[FusionEffectStep.LevelUp].Add("ExpGaugeEffect");
			effectFuncList[FusionEffectStep.LevelUp].Add("PostLevelUp");
			effectFuncList[FusionEffectStep.Result].Add("resultEffect");
		}

		//--------------------------------------------------------------
		// リザルトオブジェクト初期化
		//--------------------------------------------------------------
		private void setupResultObjects(proto.BuddyInfo selected_card, proto.BuddyInfo result_card)
		{
			// Worked example: now_lv_exp 30 and next_lv_exp 70 give 30 / 100 * 100 = 30 percent of
			// the bar already filled.
			nowExpGaugeRate = ((float)selected_card.now_lv_exp / (float)(selected_card.now_lv_exp + selected_card.next_lv_exp))*100.0f;
			maxGrowthRate = FusionCalculator.CalcGrowthRate(selected_card, result_card);
		}

		//--------------------------------------------------------------
		// 効果演出
		//--------------------------------------------------------------
		private IEnumerator PlayResultEffects()
		{
			// Copies nextStep, so a restart from SkipEffectStep resumes at the chosen step instead
			// of the beginning.
			nowStep = nextStep;
			// Relies on the enum's numeric order, with Ended as the bound. Each yield on
			// StartCoroutine waits for one effect to finish before the next name runs.
			while(nowStep < FusionEffectStep.Ended)
			{
				if(effectFuncList[nowStep].Count == 0)
				{
					// 次のステップに移動
					++nowStep;
					// 与えられた効果だと再生無しの可能性があるのでこのまま次に
					continue;
				}

				// 指定ステップの関数リストを回して実行
				for(int func_count = 0; func_count < effectFuncList[nowStep].Count; ++func_count)
				{
					// 関数名切り替え
					nowFuncName = effectFuncList[nowStep][func_count];
					// エフェクトを再生する
					yield return StartCoroutine(nowFuncName);
				}
				// 次のステップに移動
				++nowStep;
			}
		}

		//--------------------------------------------------------------
		// 前カード演出
		//--------------------------------------------------------------
		private IEnumerator PreFusion()
		{

			// Set by the load callback. The coroutine spins on this flag because create2DAsync
			// returns before the card exists.
			bool is_loaded_icon = false; 
			// カードを読み込んで飛ばす演出
			UIMgr.create2DAsync(
				"Buddy/Buddy10_00",
				this.beforeCardLinkTransform,
				(loaded_object) =>
				{
					if(loaded_object == null)
					{
						return;
					}

					baseCardObject = loaded_object;

					// コライダーを無効化しておく
					Collider[] colliders = baseCardObject.GetComponents<Collider>();
					foreach(Collider col in colliders)
					{
						col.enabled = false;
					}

					//素材レンダラの設定
					CardImage card_image = null;
					card_image = loaded_object.GetComponent<CardImage>();
					if(card_image != null)
					{
						card_image.CreateRenderer(null);
					}

					// The card is first filled from the data pool's ResultBuddyInfo, the same
					// value resultEffect passes as the pre-fusion state. ExpGaugeEffect later
					// reloads it by base_buddy's uniqid.
					proto.BuddyInfo base_buddyInfo = TSingleton<CardFusionDataPool>.Instance.ResultBuddyInfo;
					ui.common.BuddyIcon10_00 buddy_icon = baseCardObject.GetComponent<ui.common.BuddyIcon10_00>();
					buddy_icon.setDataFromBuddyInfo(base_buddyInfo);
					buddy_icon.SetVisibleLockIcon(false);

					is_loaded_icon = true;
				},
				this
			);


			// ベースカードのロード待ち
			while(!is_loaded_icon)
			{
				yield return null;
			}

			yield return null;
		}

		//--------------------------------------------------------------
		// 素材の輪に入る演出
		//--------------------------------------------------------------
		private IEnumerator FusionEffect()
		{
			//ボタンオン押下後
			// カードを飛ばす（カード自体のアニメーション内にイベントでSE）  
			// カメラフラッシュ（カメラアニメ内にイベントでカメラ振動SE）  
			// ベースカードを縮小させて素材を吸収 ベースカードが消える（カメラアニメ内にイベント）  
			// 吸収するときの光の輪をエフェクトエディターで作る
			// 吸収するためのパーティクル生成

			gachaBuddyObject.GetComponent<Animation>().Play("gu_01000_event00");
			// The camera's Animation sits on a child object, which is why GetComponentInChildren
			// is used, as in LoadResources.
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event00");
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");

			Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY,1.0f);
			// Waits only for the card's fly-in clip; the unit and camera clips are waited on
			// further down.
			while(baseCardObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
			// 吸収するオブジェクト

			TSingleton<EffectMgr>.Instance.create3DAsync(
			                                             "ef_Cmn_CompositeBaseCard00",
			                                             null,
			                                             0.0f,
			                                             (created_object) => {
			                                             	baseCardEffectObject = created_object;
			}
			);


			// 演出で使用する素材数
			int mat_num = Mathf.Clamp(TSingleton<CardFusionDataPool>.Instance.ResultMaterialCount, 1, MAT_EFFECT_MAX_NUM);
			// 素材分ぶっこんでくるパーティクル作成

			int play_idx = 0;
			// Spawns one particle per clamped material. Each loads asynchronously and is given a
			// random start delay of up to 0.4 seconds.
			while(play_idx < mat_num)
			{

				TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01",
			                                             Global.ANCHOR.C,
				                                             Global.LAYER.N_FX,
			                                             0.0f,
			                                             (created_object) => {
				if(created_object != null)
				{
					// ここではFXを再生せずに"一時停止して"放置-->ミキサーで消す
					created_object.AddComponent<ParticleStopToDestroy>();
					rymFX fx_component = created_object.GetComponent<rymFX>();
					// タイミングをずらして再生
					fx_component.Wait = Random.Range(0.0f, 0.4f);
				}

			}
			);

			play_idx++;
			}

			// Waits for both event00 clips, unit and camera, before moving on to the compression
			// stage.
			while(gachaBuddyObject.GetComponent<Animation>().isPlaying ||
			      cam_anim.isPlaying
			     )
			{
				yield return null;
			}

			// 圧縮完了、素材分の輪終了
			Destroy(baseCardEffectObject);
			// Plays event04 together with the charge effect, then waits again for the unit and
			// camera before switching to event02.
			gachaBuddyObject.GetComponent<Animation>().Play("gu_01000_event04");
			cam_anim.Play("cm_gu_01000_event04");
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00",
			                                             null,
			                                             0.0f,
			                                             (created_object) => {
				chargeEffect = created_object;

				KeyEventInspector new_keyevent_inspector = chargeEffect.GetComponent<KeyEventInspector>();
				if(new_keyevent_inspector != null)
				{
					new_keyevent_inspector.autoRelease(true);
				}
			}
			);
			while(gachaBuddyObject.GetComponent<Animation>().isPlaying ||
			      cam_anim.isPlaying
			     )
			{
				yield return null;
			}

			// 次へ...
			gachaBuddyObject.GetComponent<Animation>().Play("gu_01000_event02");
			cam_anim.Play("cm_gu_01000_event02");
			yield return null;
		}

		//--------------------------------------------------------------
		// 成功演出
		//--------------------------------------------------------------
		private IEnumerator PreSuccess()
		{
			// Plays event02 again, so the Success step starts from the same machine pose even when
			// OnClick skipped the end of FusionEffect.
			gachaBuddyObject.GetComponent<Animation>().Play("gu_01000_event02");
			Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
			cam_anim.Play("cm_gu_01000_event02");

			// 次に進む前に後片付け
			// 獲得エフェクト発生
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult01",
			                                             Global.ANCHOR.C,
				                                             Global.LAYER.N_FX,
				                                             0.0f,
				                                             (created_object) => {
				getEffect = created_object;
			}
			);
			// Removes the effects left over from the fusion step before the result is shown.
			Destroy(chargeEffect);
			Destroy(baseCardEffectObject);


			// カードアニメーションを元に
			baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].time = baseCardObject.GetComponent<Animation>()["Card10_Machine_In_00"].length;
			baseCardObject.GetComponent<Animation>().Play("Card10_Machine_In_00");
			yield return null;
			// アニメーションで位置が移っているはずなので親子を差し替える
			GameObjectMgr.setTransform(ref baseCardObject, afterCardLinkTransform, true, true);

			// カード再生「クバッ」

			baseCardObject.GetComponent<Animation>().Play("Card10_All_In_00");
			while(baseCardObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
		}

		//--------------------------------------------------------------
		// 成功演出
		//--------------------------------------------------------------
		private IEnumerator SuccessEffect()
		{
			// 成功タイプ取得
			int success_type = m_receive_data.success_type;
			// The literal 0 plus the offset number gives "Anm_Success01" for type 0. d1 adds no
			// padding, so the suffix stays two digits only while success_type + 1 is below 10.
			string anim_obj_name = string.Format ("Anm_Success0{0:d1}", (success_type+SuccessObjectNameOffset));
			// The child lookup searches only under the object at index success_type, and the sound
			// effect on the next lines uses that same index.
			Animation success_anim = successTypeObject[success_type].transform.Find(anim_obj_name).gameObject.GetComponent<Animation>();
			// 成功表示アニメ
			success_anim.Play();
			Sound.onShotSE(SuccessSeIds[success_type],1.0f,0.0f);
			while(success_anim.isPlaying)
			{
				yield return null;
			}
		}

		//--------------------------------------------------------------
		// 経験値強化成功演出
		//--------------------------------------------------------------
		private IEnumerator PreLevelUp()
		{
			// セリフ（レベルアップ）
			BuddyCsvData card_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(m_receive_data.base_buddy.buddyid);
			// Plays the buddy's level-up voice from its CSV entry. The voice banks were bound in
			// LoadResources without waiting for them.
			Sound.onShotVoice(card_data.GetVoiceID(BuddyCsvData.VOICE_TYPE.LEVEL_UP), 1.0f);

			// Resets the label to 0 and the bar to the starting percent, so that both read
			// correctly while the bar slides in.
			resultGrowthRateLabel.Value = 0;
			cardExpBar.setValue(nowExpGaugeRate / 100.0f);

			yield return StartCoroutine(
					PlayWaitAnimations
					(
						new Animation[]{ cardExpBarObject.GetComponent<Animation>()},
						new string[]{"FusionRe_ExpGage_In_00"}
					)
				);
		}

		/// <summary>
		/// Fills the gauge in steps scaled by frame time. Worked example: starting at 30 percent
		/// with maxGrowthRate 150, the gauge reaches 100 after 70 points, a level-up plays and the
		/// gauge drops to 0, then it rises to about 80 as growth reaches 150. At 60 points per
		/// second this takes about 2.5 seconds.
		/// </summary>
		private IEnumerator ExpGaugeEffect()
		{
			// 獲得経験値エフェクト呼び出し
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeUpLine01",
			                                             Global.ANCHOR.C,
				                                             Global.LAYER.FX,
				                                             0.0f,
				                                             (created_object) => {
				expUpEffect = created_object;
			}
			);

			// 経験値付与
			ui.common.BuddyIcon10_00 buddy_icon = baseCardObject.GetComponent<ui.common.BuddyIcon10_00>();
			// バーあげる
			while(nowExpGrowthRate < maxGrowthRate)
			{
				// 一秒間の設定値*経過デルタタイムを増加経験値とする
				float exp_add_value = Time.deltaTime/1.0f * expGaugeAddSpeedPerSecond;
				// 成長率に加算
				nowExpGrowthRate += exp_add_value;

				// ゲージに加算
				nowExpGaugeRate += exp_add_value;
				// 見た目を適用
				resultGrowthRateLabel.Value = (int)nowExpGrowthRate;
				cardExpBar.setValue(nowExpGaugeRate/100.0f);

				// レベルアップがある
				if(nowExpGaugeRate >= 100.0f)
				{
					// レベルアップ表示
					TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeLvUp01",
					                                             Global.ANCHOR.C,
				                                             Global.LAYER.FX,
					                                             0.0f,
					                                             (created_object) => {
						levelUpEffect = created_object;

						// ここではFXを再生せずに放置-->ミキサーで消す
						levelUpEffect.AddComponent<ParticleStopToDestroy>();
					}
					);

					resultLevelUpObject.GetComponent<Animation>().Play();

					nowExpGaugeRate -= 100.0f;
				}
				yield return null;
			}
			// After the loop the icon is refreshed from base_buddy's uniqid. The label is then set
			// to the exact target, because the last frame can overshoot by one increment.
			buddy_icon.setDataFromUniqID(m_receive_data.base_buddy.uniqid);
			resultGrowthRateLabel.Value = (int)maxGrowthRate;

			// 上昇演出後レベルアップが…
			while(resultLevelUpObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
		}
		private IEnumerator PostLevelUp()
		{
			// Slides the bar out through the same helper used in PreLevelUp and waits for that
			// clip to finish.
			yield return StartCoroutine(
					PlayWaitAnimations
					(
						new Animation[]{ cardExpBarObject.GetComponent<Animation>()},
						new string[]{"FusionRe_ExpGage_Out_00"}
					)
				);
		}

		//--------------------------------------------------------------
		// リザルト演出
		//--------------------------------------------------------------
		private IEnumerator resultEffect()
		{
			// 獲得表示消し
			Destroy(getEffect);
			// Clears the get and exp-up effects and hides the bar and the card, so only the bonus
			// window remains on screen.
			Destroy(expUpEffect);
			cardExpBarObject.SetActive(false);
			baseCardObject.SetActive(false);

			bool is_end_effect = false;
			// 演出を生成
			CardFusionDataPool data_pool = TSingleton<CardFusionDataPool>.Instance;
			// The bonus flag is true when either back_buddy_uniqids or back_stack_cards is
			// non-null. The window reports that it has finished through the last callback, which
			// the loop below polls.
			m_fusion_result_window.startEffect(
					// 素体(結果表示には合成前状態が必要)
					data_pool.ResultBuddyInfo,
					// 合成完了状態バディ
					m_receive_data.base_buddy,
					// おまけ結果があるかどうか
					((m_receive_data.back_buddy_uniqids != null || m_receive_data.back_stack_cards != null) && true),
					null,
					// 終了時に呼ばれるやつ
					() =>
					{
						is_end_effect = true;
					}
				);


			// The scene is popped only after the window's end callback has fired.
			while(!is_end_effect)
			{
				yield return null;
			}

			// 終わったらシーンを戻る
			TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
		}

		// 実行待ち
		private IEnumerator PlayWaitAnimations(Animation[] animations, string[] animation_names)
		{
			// Plays animations[i] with animation_names[i], so the name array needs at least as
			// many entries as the animation array.
			var play_pairs = animations.Select((animation, index) => new { animation = animation, index = index }).GetEnumerator();
			while(play_pairs.MoveNext())
			{
				var play_pair = play_pairs.Current;
				play_pair.animation.Play(animation_names[play_pair.index]);
			}
			var wait_pairs = animations.Select((animation, index) => new { animation = animation, index = index });
			// All animations are started in the same frame, so the group has finished once the one
			// with the longest named clip stops. An empty array makes FirstOrDefault return null,
			// and the coroutine ends at once.
			var longest_pair = wait_pairs.OrderByDescending(
					(pair) => (pair.animation[animation_names[pair.index]].length)
				).FirstOrDefault();
			if(longest_pair != null)
			{
				while(longest_pair.animation.isPlaying)
				{
					yield return null;
				}
			}
		}

		//--------------------------------------------------------------
		//--------------------------------------------------------------
		private void OnClick()
		{
			// カードを表示しても良いか
			if(!isInitialized || !isLoadedResources)
			{
				return;
			}

			// Taps during Fusion skip to Success, LevelUp skips to FameMax and FameMax skips to
			// Result. Success and Result ignore taps, and every other step pops the scene.
			switch(nowStep)
			{
					case FusionEffectStep.Fusion:
				       SkipEffectStep(FusionEffectStep.Success);
				break;
					case FusionEffectStep.Success:
					break;
					case FusionEffectStep.LevelUp:
				       // FameMax has no registered names, so PlayResultEffects passes straight
				       // through it to Result.
				       SkipEffectStep(FusionEffectStep.FameMax);
				break;
					case FusionEffectStep.FameMax:
					SkipEffectStep(FusionEffectStep.Result);
					break;
					case FusionEffectStep.Result:
					// 演出ステップ中に押下されても先にすすまない
					break;
				case FusionEffectStep.ResultStatus:
				case FusionEffectStep.ShowCardDetail:
				case FusionEffectStep.Ended:
				default:
				TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
				break;
				
			}
		}

		//--------------------------------------------------------------
		// スキップ
		private void SkipEffectStep(FusionEffectStep step)
		{
			// StopCoroutine with a string stops coroutines that were started with that same
			// string, which is how PlayResultEffects starts every effect.
			StopCoroutine(nowFuncName);
			nextStep = step;
			// A fresh PlayResultEffects copies nextStep into nowStep and continues the sequence
			// from there.
			StartCoroutine("PlayResultEffects");
		}
		// ---------------------------------------------------------------
		private void onStateEnd(CardFusionResult.StateType state)
		{
		}

		//--------------------------------------------------------------
		// めんどいので
		//--------------------------------------------------------------
		protected override void OnDestroy()
		{
			if(baseCardObject != null)
			{
				Destroy(baseCardObject);
				baseCardObject = null;
			}

			// カード関連のボイスをアンバインド
			foreach(string cpk_name in TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE))
			{
				// Unbinds each bank in the same CARD_VOICE list that LoadResources bound.
				ServiceLocator<SoundMgr>.GetService().unbindCpk(cpk_name);
			}

			base.OnDestroy();
		}

		//--------------------------------------------------------------
		// スキルパラメータをあらかじめキャッシュしておく
		//--------------------------------------------------------------
		private IEnumerator CacheSkillParameter()
		{
			CardFusionDataPool data_pool = TSingleton<CardFusionDataPool>.Instance;
			// Skill parameters are built for both the post-fusion base_buddy and the data pool's
			// ResultBuddyInfo.
			proto.BuddyInfo[] buddyInfo = new proto.BuddyInfo[]{
				m_receive_data.base_buddy,
				data_pool.ResultBuddyInfo
			};

			// スキルパラメータを作成
			var enumerator = battle.SkillParameterCacheRunner.CreateEnumerator(
				(battle.SkillParameterCacheBase cache) =>
				{
					return battle.SkillParameterCacheRunner.ParameterCreator.CreateFromBuddyInfo(
						cache,
						buddyInfo
					);
				},
				null
			);
			// A null enumerator ends this step at once, so LoadResources goes straight on to set
			// isLoadedResources.
			if(enumerator == null)
			{
				yield break;
			}

			// Advances one cache step per frame, in the same way LoadResources drains this
			// coroutine.
			while(enumerator.MoveNext())
			{
				yield return null;
			}
		}
	}
}
