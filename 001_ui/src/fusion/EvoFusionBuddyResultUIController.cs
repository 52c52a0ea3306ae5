/*
 * Plays the buddy evolution result sequence and then hands off to the buddy info scene. Initialize
 * reads the evolution data from CardFusionDataPool, queues coroutine names per FusionEffectStep
 * and starts loading 3D assets and effects. Start waits for both, then PlayResultEffects runs each
 * step's coroutines by name in enum order. Some steps end in an endless wait, so the sequence
 * moves on only when OnClick stops the running coroutine and restarts PlayResultEffects from
 * nextStep. The info scene's onClose, or a click once the sequence has ended, pops the scene.
 */
namespace fusion
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using proto;
	using ui.common;

	public class EvoFusionBuddyResultUIController : FusionResultUIController
	{
		[SerializeField]
		private GameObject charaObject;

		[SerializeField]
		private UITexture charaImage;

		[SerializeField]
		private Transform cardLinkTransform;

		/// <summary>
		/// Holds coroutine method names started by string per step; each enum value gets a list,
		/// even an empty one, so indexing by any step is safe.
		/// </summary>
		private Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();
		/// <summary>
		/// Starts at Ended, so a click before the sequence begins falls to the default case in
		/// OnClick and leaves the scene.
		/// </summary>
		private FusionEffectStep nowStep = FusionEffectStep.Ended;
		/// <summary>
		/// Set by OnClick before PlayResultEffects is restarted; before any click it holds the
		/// enum's default value.
		/// </summary>
		private FusionEffectStep nextStep;
		/// <summary>
		/// Kept so OnClick can stop the coroutine that is running now by the same name it was
		/// started with.
		/// </summary>
		private string nowFuncName = string.Empty;

		private BuddyEvolutionReceiveData receiveData;
		private GameObject baseBuddyObject;
		private GameObject getEffect;
		private GameObject baseBuddyEffectObject;
		private GameObject rarityEffect;
		private GameObject gachaBuddyObject;
		private GameObject gachaCameraObject;

		private bool isLoadedResources = false;
		private bool isInitialized = false;

		/// <summary>
		/// If either pool value is missing it returns false before isInitialized is set, so Start
		/// never reaches the effects.
		/// </summary>
		public override bool Initialize()
		{
			foreach(FusionEffectStep step in Enum.GetValues(typeof(FusionEffectStep))){
				effectFuncList.Add(step, new List<string>());
			}

			CardFusionDataPool dataPool = CardFusionDataPool.Instance;
			receiveData = dataPool.BuddyEvoReceiveData;
			BuddyInfo resultData = dataPool.ResultBuddyInfo;

			if(receiveData == null || resultData == null)
			{
				return false;
			}

			SetupEffectFunc();
			SetupParameter(resultData, receiveData.base_buddy);

			StartCoroutine(LoadResources());
			isInitialized = true;

			return true;
		}

		private IEnumerator LoadResources()
		{
			// Only gachaBuddyObject is awaited below; the background and camera loads may finish
			// later.
			GameObjectMgr.create3DAsync ("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this);
			GameObjectMgr.create3DAsync ("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null, a => {
				gachaBuddyObject = a;
				gachaBuddyObject.GetComponent<Animation> ().Stop ();
			}, this);
			GameObjectMgr.create3DAsync ("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null, a => {
				gachaCameraObject = a;
				gachaCameraObject.GetComponentInChildren<Animation>().Stop ();
			}, this);
			while (gachaBuddyObject == null) {
				yield return null;
			}

			var dataPool = CardFusionDataPool.Instance;
			Debug.Log (dataPool.EvoBaseUniqueID);
			string materialName = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/GachaUnit01_13";
			// Replaces the material on every renderer under the buddy object with the loaded
			// asset.
			ServiceLocator<FileLoader>.instance.loadAsync (materialName, (a, b) => {
				foreach(Renderer renderer in gachaBuddyObject.GetComponentsInChildren<Renderer>())
				{
					renderer.material = b as Material;
				}
			});

			//EvoBuddy
			TSingleton<EffectMgr>.Instance.create3DAsync ("ef_Cmn_CompositeBaseCard00", null, 0.0f, (a) => Destroy (a));
			TSingleton<EffectMgr>.Instance.create3DAsync ("ef_Cmn_Composite00", null, 0.0f, (a) => Destroy (a));
			TSingleton<EffectMgr>.Instance.create2DAsync ("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0.0f, (a) => Destroy (a));
			//レアリティ演出
			foreach (RARITY rarity in Enum.GetValues(typeof(RARITY))) {
				if (rarity == RARITY.NULL || rarity == RARITY.sizeof_RARITY) {
					continue;
				}
				TSingleton<EffectMgr>.Instance.create2DAsync (string.Format ("ef_Exp_CardGet{0:d2}_00", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0.0f, (a) => {
					if (a == null) {
						return;
					}
					UnityEngine.Object.Destroy(a);
				});
				TSingleton<EffectMgr>.Instance.create2DAsync (string.Format ("ef_Exp_CardGet{0:d2}_01", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0.0f, (a) => {
					if (a == null) {
						return;
					}
					UnityEngine.Object.Destroy (a);
				});
				TSingleton<EffectMgr>.Instance.create2DAsync (string.Format ("ef_Exp_CardGet{0:d2}_02", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0.0f, (a) => {
					if (a == null) {
						return;
					}
					UnityEngine.Object.Destroy (a);
				});
			}

			// The resources count as loaded once FileLoader reports no pending loads.
			while (ServiceLocator<FileLoader>.instance.isLoading ()) {
				yield return null;
			}
			isLoadedResources = true;
		}

		/// <summary>
		/// Unity runs Start as a coroutine; effects wait for Initialize, the resource load and an
		/// existing BuddyInfoScene, which ShowCardDetailEffect and OnBackButton use.
		/// </summary>
		private IEnumerator Start()
		{
			while(!isInitialized || !isLoadedResources)
			{
				yield return null;
			}

			while(TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance == null) { // 情報シーン不在待ち
				yield return null;
			}
			// Started by name so OnClick and OnDestroy can stop or restart it with the same
			// string.
			StartCoroutine ("PlayResultEffects");
		}

		private void SetupEffectFunc()
		{
			effectFuncList [FusionEffectStep.Fusion].Add ("PreFusion");
			effectFuncList [FusionEffectStep.Fusion].Add ("FusionEffect");
			effectFuncList [FusionEffectStep.Success].Add ("SuccessEffect");
			effectFuncList [FusionEffectStep.Result].Add ("PreResult");
			effectFuncList [FusionEffectStep.Result].Add ("ResultEffect");
			effectFuncList [FusionEffectStep.ShowCardDetail].Add ("PreShowCardDetailEffect");
			effectFuncList [FusionEffectStep.ShowCardDetail].Add ("ShowCardDetailEffect");
		}

		/// <summary>
		/// cardData is not read here; the icon and voice come from the base buddy.
		/// </summary>
		private void SetupParameter(BuddyInfo cardData, BuddyInfo buddyInfo)
		{
			BuddyCsvData buddyData = BuddyDataContainer.Instance.getBuddyCsvData (buddyInfo.buddyid);
			TextureMgr.loadBuddyIconAsync (buddyData, 10, (t) => charaImage.mainTexture = t, this);
			StartCoroutine(PlayAnimationOnlyOneFrame (charaObject.GetComponent<Animation> (), "FusionRe_EvChr_In_00"));
		}

		/// <summary>
		/// Applying the clip for one frame and stopping leaves the object posed at the clip's start
		/// without running it.
		/// </summary>
		private IEnumerator PlayAnimationOnlyOneFrame(Animation anim, string name)
		{
			if(anim != null)
			{
				anim.Play (name);
				yield return null;
				anim.Stop();
			}
		}

		/// <summary>
		/// The loop treats Ended as the upper bound, walking steps in declared order from nextStep
		/// and awaiting each queued coroutine in turn.
		/// </summary>
		private IEnumerator PlayResultEffects()
		{
			nowStep = nextStep;
			while (nowStep < FusionEffectStep.Ended) {
				if (effectFuncList [nowStep].Count > 0) {
					int funcCount = 0;
					while (funcCount < effectFuncList [nowStep].Count) {
						nowFuncName = effectFuncList [nowStep] [funcCount];
						yield return StartCoroutine (nowFuncName);
						funcCount++;
					}
				}
				nowStep++;
			}
		}

		private IEnumerator PreFusion()
		{
			bool isLoadedIcon = false;
			// The loaded icon is parented under cardLinkTransform and has its colliders disabled,
			// then filled from the result buddy.
			UIMgr.create2DAsync ("Buddy/Buddy10_00", cardLinkTransform, (a) => {
				if(a == null)
				{
					return;
				}
				baseBuddyObject = a;
				foreach(var collider in baseBuddyObject.GetComponents<Collider>())
				{
					collider.enabled = false;
				}
				BuddyInfo newBuddyInfo = CardFusionDataPool.Instance.ResultBuddyInfo;
				BuddyIcon10_00 buddyIcon = baseBuddyObject.GetComponent<BuddyIcon10_00>();
				CardImage backImage = null;
				backImage = a.GetComponent<CardImage>();
				if(backImage != null)
				{
					backImage.CreateRenderer(null);
				}
				buddyIcon.setDataFromBuddyInfo(newBuddyInfo);
				buddyIcon.SetVisibleLockIcon(false);
				isLoadedIcon = true;
			}, this);

			while(!isLoadedIcon)
			{
				yield return null;
			}

			// Played for one frame and stopped, which poses the buddy and camera at the opening of
			// the clip.
			gachaBuddyObject.GetComponent<Animation> ().Play ("gu_01000_event00");
			Animation camAnim = gachaCameraObject.GetComponentInChildren<Animation> ();
			camAnim.Play ("cm_gu_01000_event00");

			yield return null;
			// 演出再生直後はplayingがfalseになってるので一旦待つ

			gachaBuddyObject.GetComponent<Animation> ().Stop ();
			camAnim.Stop ();
		}

		private IEnumerator FusionEffect()
		{
			gachaBuddyObject.GetComponent<Animation> ().Play ("gu_01000_event00");
			Animation camAnim = gachaCameraObject.GetComponentInChildren<Animation> ();
			camAnim.Play ("cm_gu_01000_event00");
			baseBuddyObject.GetComponent<Animation> ().Play ("Card10_Machine_In_00");
			Sound.onShotSE (Sound.SE_ID.MIXED_CARD_FLY);
			while (baseBuddyObject.GetComponent<Animation> ().isPlaying) {
				// Yielding false waits one frame, the same as yielding null.
				yield return false;
			}
			TSingleton<EffectMgr>.Instance.create3DAsync ("ef_Cmn_CompositeBaseCard00", null, 0.0f, (a)=>baseBuddyEffectObject=a);
			CardFusionDataPool dataPool = CardFusionDataPool.Instance;
			int playIdx = 0;
			// Spawns one card effect per result material; each gets a random start delay between 0
			// and 0.4 seconds, so the cards do not appear in unison.
			while(playIdx < dataPool.ResultMaterialCount)
			{
				TSingleton<EffectMgr>.Instance.create2DAsync ("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0.0f, (a) => {
					a.AddComponent <ParticleStopToDestroy> ();
					var rymfx = a.GetComponent<rhyme.rymFX>();
					rymfx.Wait = (UnityEngine.Random.Range(0,0.4f));
				});
				playIdx += 1;
			}
			while(gachaBuddyObject.GetComponent<Animation> ().isPlaying || camAnim.isPlaying) { //合体バディエフェクトの演出時間じゃないと止まる
				yield return null;
			}

			Destroy (baseBuddyEffectObject);
			gachaBuddyObject.GetComponent<Animation> ().Play ("gu_01000_event04"); // 下からバディ出所
			camAnim.Play ("cm_gu_01000_event04");
			TSingleton<EffectMgr>.Instance.create3DAsync ("ef_Cmn_Composite01", null, 0.0f, (a) => {
				rarityEffect = a;

				var ki = rarityEffect.GetComponent<KeyEventInspector>();
				if (ki != null)
				{
					ki.autoRelease(true);
				}

			});

			while (gachaBuddyObject.GetComponent<Animation> ().isPlaying || camAnim.isPlaying) {
				yield return null;
			}
		}

		/// <summary>
		/// Fusion's coroutines end on their own, so this runs right after them or after a click
		/// that skips ahead.
		/// </summary>
		private IEnumerator SuccessEffect()
		{
			Destroy (baseBuddyEffectObject);
			Destroy (rarityEffect);

			BuddyIcon10_00 buddyIcon = baseBuddyObject.GetComponent<BuddyIcon10_00>();

			buddyIcon.setDataFromID(receiveData.base_buddy.buddyid);

			gachaBuddyObject.GetComponent<Animation> ().Play ("gu_01000_event02");
			Animation camAnim = gachaCameraObject.GetComponentInChildren<Animation> ();
			camAnim.Play ("cm_gu_01000_event02");

			// The effect name ends in limit_count minus one; a limit_count of 3 gives
			// ef_Cmn_CompositeGrailCard32.
			string effectName = string.Format ("ef_Cmn_CompositeGrailCard3{0:d}", buddyIcon.buddyCsvData.limit_count - 1);
			TSingleton<EffectMgr>.Instance.create2DAsync (effectName, Global.ANCHOR.C, Global.LAYER.N, 0.0f, (a) => getEffect = a);

			// Setting the clip time to its length before playing jumps the icon straight to the
			// clip's end pose.
			baseBuddyObject.GetComponent<Animation> () ["Card10_Machine_In_00"].time = baseBuddyObject.GetComponent<Animation> () ["Card10_Machine_In_00"].length;
			baseBuddyObject.GetComponent<Animation> ().Play ("Card10_Machine_In_00");

			yield return null;
			baseBuddyObject.GetComponent<Animation> ().Play ("Card10_All_In_00");

			while (baseBuddyObject.GetComponent<Animation> ().isPlaying) {
				yield return null;
			}
			//演出後はエフェクトを停止して処理終了
			while (true) {
				yield return null;
			}
		}

		private IEnumerator PreResult()
		{
			// Removes the effect created in SuccessEffect when arriving from that step.
			Destroy (getEffect);

			Animation anim = baseBuddyObject.GetComponent<Animation> ();
			if(anim != null)
			{
				anim.Play ("Card10_All_Out_00");
				while (anim.isPlaying) {
					yield return null;
				}
			}
		}

		private IEnumerator ResultEffect()
		{
			BuddyCsvData buddyData = BuddyDataContainer.Instance.getBuddyCsvData (receiveData.base_buddy.buddyid);
			Sound.onShotVoice (buddyData.GetVoiceID (BuddyCsvData.VOICE_TYPE.EVOLUTION));
			Animation charaAnim = charaObject.GetComponent<Animation> ();

			if(charaAnim != null)
			{
				charaAnim.Play ("FusionRe_EvChr_In_00");
			}
			while(charaAnim != null && charaAnim.isPlaying)
			{
				yield return null;
			}
			//演出後はエフェクトを停止して処理終了
			while (true) {
				yield return null;
			}
		}

		private IEnumerator PreShowCardDetailEffect()
		{
			Animation charaAnim = charaObject.GetComponent<Animation> ();

			if(charaAnim != null)
			{
				charaAnim.Play ("FusionRe_EvChr_Out_00");
			}
			Destroy (getEffect);

			while(charaAnim != null && charaAnim.isPlaying)
			{
				yield return null;
			}
		}

		private IEnumerator ShowCardDetailEffect()
		{
			// Prefers the buddy already held by CardMgr, updating it from the received data;
			// otherwise the received data is used directly.
			BuddyInfo buddyInfo = CardMgr.Instance.GetBuddyInfo (receiveData.base_buddy.uniqid);
			if (buddyInfo != null) {
				CardUtility.CopyBuddyInfo(receiveData.base_buddy, buddyInfo);
			} else {
				buddyInfo = receiveData.base_buddy;
			}

			baseBuddyObject.SetActive (false);
			charaImage.gameObject.SetActive (false);

			// Closing the info scene pops this scene through OnBackButton, which also removes this
			// handler.
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose += OnBackButton;
			BuddyCsvData oldData = BuddyDataContainer.Instance.getBuddyCsvData(CardFusionDataPool.Instance.ResultBuddyInfo.buddyid);
			// The new data is the record named by the result buddy's evo_id.
			BuddyCsvData newData = BuddyDataContainer.Instance.getBuddyCsvData(oldData.evo_id);
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.SetNewIcon (buddyInfo, oldData, newData);
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open (buddyInfo.uniqid);

			//演出後はエフェクトを停止して処理終了
			while (true) {
				yield return null;
			}
		}

		private void OnClick()
		{
			switch (nowStep)
			{
			case FusionEffectStep.Fusion:
				// Skipping to Success needs the icon from PreFusion, so clicks are ignored until
				// it exists.
				if (baseBuddyObject == null) {
					break;
				}
				// Each case stops the current step's coroutine, then restarts the sequence from
				// the following step.
				StopCoroutine (nowFuncName);
				nextStep = FusionEffectStep.Success;
				StartCoroutine ("PlayResultEffects");
				break;
			case FusionEffectStep.Success:
				StopCoroutine (nowFuncName);
				nextStep = FusionEffectStep.Result;
				StartCoroutine ("PlayResultEffects");
				break;
			case FusionEffectStep.Result:
				StopCoroutine (nowFuncName);
				nextStep = FusionEffectStep.ShowCardDetail;
				StartCoroutine ("PlayResultEffects");
				break;
			case FusionEffectStep.ShowCardDetail:
				break;
			case FusionEffectStep.Ended:
			default:
				OnBackButton ();
				break;
			}
		}

		private void OnBackButton()
		{
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose -= OnBackButton;
			TSingleton<scene.SimpleSceneMgr>.Instance.pop (true);
		}

		public override void notifyBack()
		{
			// The back button is forwarded only while the info scene is active; otherwise it does
			// nothing here.
			if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.isActive) { // 情報が開いているか
				// 情報を開いている場合はそのバックボタン
				TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.notifyBack ();
			}
		}

		protected override void OnDestroy()
		{
			// The icon lives under cardLinkTransform and was created by UIMgr, so it is destroyed
			// with this controller.
			if(baseBuddyObject != null)
			{
				Destroy(baseBuddyObject);
				baseBuddyObject = null;
			}

			// Stops every coroutine started under this name, including those restarted by OnClick.
			StopCoroutine ("PlayResultEffects");
			base.OnDestroy();
		}
	}
}
