/*
 * Plays the animated result sequence after a card evolution and then opens the card detail window
 * for the evolved card. Initialize reads the request and result from CardFusionDataPool, fills a
 * table of step names and starts LoadResources. Start waits until both are done and then runs
 * PlayResultEffects. That coroutine goes through the FusionEffectStep values and starts each
 * step's coroutines by name. Each tap in OnClick stops the running step and resumes the sequence
 * at the next step. The effect objects the steps create are kept in fields so that later steps or
 * OnDestroy can remove them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fusion
{
public class EvoFusionResultUIController : FusionResultUIController
{
	[SerializeField]
	private GameObject charaObject;

	[SerializeField]
	private UITexture charaImage;

	[SerializeField]
	private GameObject charaCommentObject;

	[SerializeField]
	private UILabel charaCommentLabel;

	[SerializeField]
	private GameObject rarityObject;

	[SerializeField]
	private UISprite raritySprite;

	[SerializeField]
	private Transform cardLinkTransform;

	/// <summary>
	/// Format strings for the rarity banner effect, indexed by card rarity minus 3. The {0:d2} slot
	/// takes the limit count, so "ef_Cmn_RarerityRare{0:d2}" with limit count 1 becomes
	/// "ef_Cmn_RarerityRare01".
	/// </summary>
	private string[] rarityCharEffectNames = new string[]
	{
		"ef_Cmn_RarerityRare{0:d2}",
		"ef_Cmn_RareritySuper{0:d2}",
		"ef_Cmn_RarerityUltra{0:d2}",
		"ef_Cmn_RarerityMillion{0:d2}",
		"ef_Cmn_RarerityMMillion{0:d2}"
	};

	/// <summary>
	/// Material paths for the sphere, indexed by the int value of EvolutionResultJudgeType.
	/// </summary>
	private string[] evoTypeMaterialNames = new string[]
	{
		"GachaUnit01_01",
		"GachaUnit01_13",
		"GachaUnit01_13",
		"GachaUnit01_13"
	};

	/// <summary>
	/// Composite effects played at the end of the fusion step, indexed by the int value of
	/// EvolutionResultJudgeType.
	/// </summary>
	private string[] evoCompositeEffectNames = new string[]
	{
		"ef_Cmn_Composite00",
		"ef_Cmn_Composite01",
		"ef_Cmn_Composite02",
		"ef_Cmn_Composite01"
	};

	/// <summary>
	/// Maps each step to the coroutine names that run in order for it. Names are used because the
	/// coroutines are started and stopped by string.
	/// </summary>
	private Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();

	/// <summary>
	/// Starts as Ended, so a tap before the sequence begins reaches the default case in OnClick and
	/// leaves the scene.
	/// </summary>
	private FusionEffectStep nowStep = FusionEffectStep.Ended;

	/// <summary>
	/// The step where the next run of PlayResultEffects begins. It is left at the enum's default
	/// until OnClick sets it.
	/// </summary>
	private FusionEffectStep nextStep;

	private proto.CardEvolutionReceiveData receiveData;

	private GameObject baseCardObject;

	/// <summary>
	/// Name of the coroutine that is running now, kept so that OnClick can stop it by name.
	/// </summary>
	private string nowFuncName = string.Empty;

	private GameObject getEffect;

	private GameObject baseCardEffectObject;

	private GameObject rarityEffect;

	private GameObject rarityCharEffect;

	private GameObject gachaSphereObject;

	private GameObject gachaCameraObject;

	private ui.cmn.CmnBeltWindow fameUpWindow;

	private bool isLoadedResources;

	private bool isInitialized;

	public EvoFusionResultUIController()
	{
	}

	public override bool Initialize()
	{
		// Every enum value gets a list, so the effectFuncList[nowStep] lookups in
		// PlayResultEffects never miss. Add throws on a repeated key, so Initialize must run only
		// once per instance.
		foreach (FusionEffectStep key in Enum.GetValues(typeof(FusionEffectStep)))
		{
			this.effectFuncList.Add(key, new List<string>());
		}
		CardFusionDataPool tsingleton = TSingleton<CardFusionDataPool>.Instance;
		this.receiveData = tsingleton.CardEvoReceiveData;
		proto.CardInfo evoTargetCard = tsingleton.ResultCardInfo;
		// Without both the request data and the result card there is nothing to show. Returning
		// false leaves isInitialized unset, so Start waits and the sequence never begins.
		if (this.receiveData == null || evoTargetCard == null)
		{
			return false;
		}
		this.SetupEffectFunc();
		this.SetupParameter(evoTargetCard, this.receiveData.base_card);
		base.StartCoroutine(this.LoadResources());
		// Set last so that Start only proceeds once the setup and the resource loading have both
		// begun.
		this.isInitialized = true;
		return true;
	}

	/// <summary>
	/// Starts the background, sphere and camera loads. The sphere and camera animations are stopped
	/// on arrival so that they hold until PreFusion plays them.
	/// </summary>
	private IEnumerator LoadResources()
	{
		GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
		GameObjectMgr.create3DAsync("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null, delegate(GameObject loadObj)
		{
			this.gachaSphereObject = loadObj;
			this.gachaSphereObject.GetComponent<Animation>().Stop();
		}, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
		GameObjectMgr.create3DAsync("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null, delegate(GameObject loadObj)
		{
			this.gachaCameraObject = loadObj;
			this.gachaCameraObject.GetComponentInChildren<Animation>().Stop();
		}, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
		// Only the sphere is awaited, because the material callback below needs its renderers. The
		// camera and the other loads are covered by the isLoading wait at the end.
		while (this.gachaSphereObject == null)
		{
			yield return null;
		}
		CardFusionDataPool data_pool = TSingleton<CardFusionDataPool>.Instance;
		// Chooses a material from the judge type. For example, a judge type with int value 0 loads
		// ".../Materials/GachaUnit01_01", and values 1 to 3 all load "GachaUnit01_13".
		string material_name = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/" + this.evoTypeMaterialNames[(int)data_pool.EvolutionResultJudgeType];
		ServiceLocator<FileLoader>.Instance.loadAsync(material_name, delegate(string a_path, UnityEngine.Object a_obj)
		{
			Renderer[] renderers = this.gachaSphereObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				renderer.material = (a_obj as Material);
			}
		}, null, 0, false);
		// The effects below are created and destroyed as soon as they arrive. This loads them
		// before the sequence needs them without leaving anything on screen.
		TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0f, delegate(GameObject a)
		{
			UnityEngine.Object.Destroy(a);
		});
		TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0f, delegate(GameObject a)
		{
			UnityEngine.Object.Destroy(a);
		});
		TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0f, delegate(GameObject a)
		{
			UnityEngine.Object.Destroy(a);
		});
		// Preloads the rarity banner effects for limit counts 0, 1 and 2, matching the
		// string.Format call in ResultEffect.
		string[] array = this.rarityCharEffectNames;
		for (int i = 0; i < array.Length; i++)
		{
			string effect_name = array[i];
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(effect_name, 0), Global.ANCHOR.C, Global.LAYER.N_FX, 0f, delegate(GameObject a)
			{
				if (a == null)
				{
					return;
				}
				UnityEngine.Object.Destroy(a);
			});
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(effect_name, 1), Global.ANCHOR.C, Global.LAYER.N_FX, 0f, delegate(GameObject a)
			{
				if (a == null)
				{
					return;
				}
				UnityEngine.Object.Destroy(a);
			});
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(effect_name, 2), Global.ANCHOR.C, Global.LAYER.N_FX, 0f, delegate(GameObject a)
			{
				if (a == null)
				{
					return;
				}
				UnityEngine.Object.Destroy(a);
			});
		}
		foreach (object obj in Enum.GetValues(typeof(RARITY)))
		{
			RARITY rarity = (RARITY)obj;
			// NULL and sizeof_RARITY are range markers in the enum, not rarities, so they get no card-get
			// effect.
			if (rarity != RARITY.NULL && rarity != RARITY.sizeof_RARITY)
			{
				// Preloads the card-get effects for limit counts 0 to 2. For rarity 4 these are
				// "ef_Exp_CardGet04_00" to "_02", the same names SuccessEffect builds.
				TSingleton<EffectMgr>.Instance.create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_00", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0f, delegate(GameObject a)
				{
					if (a == null)
					{
						return;
					}
					UnityEngine.Object.Destroy(a);
				});
				TSingleton<EffectMgr>.Instance.create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_01", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0f, delegate(GameObject a)
				{
					if (a == null)
					{
						return;
					}
					UnityEngine.Object.Destroy(a);
				});
				TSingleton<EffectMgr>.Instance.create2DAsync(string.Format("ef_Exp_CardGet{0:d2}_02", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0f, delegate(GameObject a)
				{
					if (a == null)
					{
						return;
					}
					UnityEngine.Object.Destroy(a);
				});
			}
		}
		// The fame banner starts hidden and is only shown by ShowCardDetailEffect when the card's
		// fame changed.
		UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
		{
			if (a == null)
			{
				return;
			}
			a.SetActive(false);
			this.fameUpWindow = a.GetComponent<ui.cmn.CmnBeltWindow>();
		}, this);
		// Binds the card voice banks so that the greeting voice in ResultEffect can play.
		// OnDestroy unbinds them.
		ServiceLocator<SoundMgr>.Instance.bindCpks(TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE), null);
		while (ServiceLocator<FileLoader>.Instance.isLoading())
		{
			yield return null;
		}
		this.isLoadedResources = true;
		yield break;
	}

	/// <summary>
	/// Unity runs this as a coroutine. It waits for setup, resources and the card info window
	/// singleton before starting anything.
	/// </summary>
	private IEnumerator Start()
	{
		while (!this.isInitialized || !this.isLoadedResources)
		{
			yield return null;
		}
		while (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance == null)
		{
			yield return null;
		}
		// Closing the card detail window opened by ShowCardDetailEffect leaves the scene, because
		// the ShowCardDetail case in OnClick does nothing.
		TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.close_end_cb = new Action(this.OnBackButton);
		// Started by string so that OnClick and OnDestroy can stop it with
		// StopCoroutine("PlayResultEffects").
		base.StartCoroutine("PlayResultEffects");
		yield break;
	}

	/// <summary>
	/// Steps not listed here get empty lists and are passed over. Each "Pre" name runs before the
	/// main effect of its step, so a tap that jumps to a step still runs its setup.
	/// </summary>
	private void SetupEffectFunc()
	{
		this.effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
		this.effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");
		this.effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");
		this.effectFuncList[FusionEffectStep.Result].Add("PreResult");
		this.effectFuncList[FusionEffectStep.Result].Add("ResultEffect");
		this.effectFuncList[FusionEffectStep.ShowCardDetail].Add("PreShowCardDetailEffect");
		this.effectFuncList[FusionEffectStep.ShowCardDetail].Add("ShowCardDetailEffect");
	}

	/// <summary>
	/// Fills the static parts of the result panel from the card data of receiveData.base_card.
	/// </summary>
	private void SetupParameter(proto.CardInfo target, proto.CardInfo base_card)
	{
		CardCsvData cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(base_card.cardid);
		TextureMgr.loadCardIconAsync(cardCsvData, 10, false, delegate(Texture2D loadTex)
		{
			this.charaImage.mainTexture = loadTex;
		}, this);
		// For example, rarity 5 with limit count 2 gives "Rarity_05_02", and with limit count 0 it
		// gives "Rarity_05".
		this.raritySprite.spriteName = string.Format("Rarity_{0:d2}", cardCsvData.rarity);
		if (cardCsvData.limit_count > 0)
		{
			this.raritySprite.spriteName += string.Format("_{0:d2}", cardCsvData.limit_count);
		}
		this.charaCommentLabel.text = cardCsvData.GetComment(CardCsvData.COMMENT_TYPE.EVOLUTION);
		// Plays each In clip for one frame and stops it, so the character and comment sit at the
		// clip's opening pose until ResultEffect plays them fully.
		base.StartCoroutine(this.PlayAnimationOnlyOneFrame(this.charaObject.GetComponent<Animation>(), "FusionRe_EvChr_In_00"));
		base.StartCoroutine(this.PlayAnimationOnlyOneFrame(this.charaCommentObject.GetComponent<Animation>(), "FusionRe_EvComment_In_00"));
	}

	/// <summary>
	/// Does nothing when the object has no Animation component.
	/// </summary>
	private IEnumerator PlayAnimationOnlyOneFrame(Animation anim, string name)
	{
		if (anim != null)
		{
			anim.Play(name);
			yield return null;
			anim.Stop();
		}
		yield break;
	}

	/// <summary>
	/// Each entry is started by name and awaited in order. A step's coroutine that never ends holds
	/// the sequence at that step until OnClick stops it and starts this again from nextStep.
	/// </summary>
	private IEnumerator PlayResultEffects()
	{
		this.nowStep = this.nextStep;
		// The loop continues while the step's integer value is at most 6, and nowStep is advanced
		// after every step, including empty ones.
		while ((int)this.nowStep <= 6)
		{
			if (this.effectFuncList[this.nowStep].Count != 0)
			{
				int func_count = 0;
				while (func_count < this.effectFuncList[this.nowStep].Count)
				{
					this.nowFuncName = this.effectFuncList[this.nowStep][func_count];
					yield return base.StartCoroutine(this.nowFuncName);
					func_count++;
				}
			}
			this.nowStep++;
		}
		yield break;
	}

	/// <summary>
	/// Creates the card under cardLinkTransform and fills it with ResultCardInfo. SuccessEffect
	/// later fills the same object with the evolved base_card.
	/// </summary>
	private IEnumerator PreFusion()
	{
		bool is_loaded_icon = false;
		UIMgr.create2DAsync("Card/Card10_00", this.cardLinkTransform, delegate(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			this.baseCardObject = obj;
			// Disabling the colliders keeps the card from taking taps meant for the screen.
			Collider[] components = this.baseCardObject.GetComponents<Collider>();
			foreach (Collider collider in components)
			{
				collider.enabled = false;
			}
			proto.CardInfo evoTargetCard = TSingleton<CardFusionDataPool>.Instance.ResultCardInfo;
			ui.common.CardIcon10_00 component = this.baseCardObject.GetComponent<ui.common.CardIcon10_00>();
			if (component == null)
			{
				return;
			}
			ui.common.CardImage component2 = obj.GetComponent<ui.common.CardImage>();
			if (component2 != null)
			{
				component2.CreateRenderer(null);
			}
			component.setNewIconVisible(true);
			component.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true, false);
			component.setNewIconVisible(false);
			component.setDataFromCardInfo(evoTargetCard);
			component.setLockIconVisible(false);
			is_loaded_icon = true;
		}, this);
		// The card is awaited because FusionEffect and later steps use baseCardObject without a
		// null check.
		while (!is_loaded_icon)
		{
			yield return null;
		}
		Animation sphr_anim = this.gachaSphereObject.GetComponent<Animation>();
		Animation cam_anim = this.gachaCameraObject.GetComponentInChildren<Animation>();
		// Playing event00 for a single frame and stopping it poses the sphere and camera at the
		// start of the fusion clip.
		if (sphr_anim != null)
		{
			sphr_anim.Play("gu_01000_event00");
		}
		if (cam_anim != null)
		{
			cam_anim.Play("cm_gu_01000_event00");
		}
		yield return null;
		if (sphr_anim != null)
		{
			sphr_anim.Stop();
		}
		if (cam_anim != null)
		{
			cam_anim.Stop();
		}
		yield break;
	}

	private IEnumerator FusionEffect()
	{
		Animation cam_anim = this.gachaCameraObject.GetComponentInChildren<Animation>();
		Animation sphr_anim = this.gachaSphereObject.GetComponent<Animation>();
		if (cam_anim != null)
		{
			cam_anim.Play("cm_gu_01000_event00");
		}
		if (sphr_anim != null)
		{
			sphr_anim.Play("gu_01000_event00");
		}
		Animation card_anim = this.baseCardObject.GetComponent<Animation>();
		if (card_anim != null)
		{
			card_anim.Play("Card10_Machine_In_00");
		}
		Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY, 1f);
		// Waits for the card to finish flying in before the composite effects start.
		while (card_anim != null && card_anim.isPlaying)
		{
			yield return false;
		}
		TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0f, delegate(GameObject a)
		{
			this.baseCardEffectObject = a;
		});
		CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
		int play_idx = 0;
		// Spawns one card effect per fusion material, each with a random start delay from 0 to 0.4
		// seconds so they do not all burst together. ParticleStopToDestroy is added to each one.
		while (play_idx < pool.ResultMaterialCount)
		{
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0f, delegate(GameObject a)
			{
				a.AddComponent<ParticleStopToDestroy>();
				rhyme.rymFX fx = a.GetComponent<rhyme.rymFX>();
				if (fx != null)
				{
					fx.Wait = UnityEngine.Random.Range(0f, 0.4f);
				}
			});
			play_idx++;
		}
		while ((sphr_anim != null && sphr_anim.isPlaying) || (cam_anim != null && cam_anim.isPlaying))
		{
			yield return null;
		}
		// The base card effect ends when the event00 clips do, and then event04 runs together with
		// the composite effect chosen by judge type.
		UnityEngine.Object.Destroy(this.baseCardEffectObject);
		if (sphr_anim != null)
		{
			sphr_anim.Play("gu_01000_event04");
		}
		if (cam_anim != null)
		{
			cam_anim.Play("cm_gu_01000_event04");
		}
		TSingleton<EffectMgr>.Instance.create3DAsync(this.evoCompositeEffectNames[(int)pool.EvolutionResultJudgeType], null, 0f, delegate(GameObject a)
		{
			this.rarityEffect = a;
			KeyEventInspector inspector = this.rarityEffect.GetComponent<KeyEventInspector>();
			if (inspector != null)
			{
				// autoRelease is turned on for the composite effect. SuccessEffect still destroys
				// it in case it is left over.
				inspector.autoRelease(true);
			}
		});
		while ((sphr_anim != null && sphr_anim.isPlaying) || (cam_anim != null && cam_anim.isPlaying))
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Clears the effects of the fusion step, which a tap may have cut short, and switches the card
	/// to the evolved base_card. It also shows the new icon when the reward is flagged new.
	/// </summary>
	private IEnumerator SuccessEffect()
	{
		UnityEngine.Object.Destroy(this.baseCardEffectObject);
		UnityEngine.Object.Destroy(this.rarityEffect);
		ui.common.CardIcon10_00 card_icon = this.baseCardObject.GetComponent<ui.common.CardIcon10_00>();
		card_icon.setDataFromCardInfo(this.receiveData.base_card);
		card_icon.setNewIconVisible(this.receiveData.reward.is_new != 0);
		card_icon.setLockIconVisible(false);
		Animation sphr_anim = this.gachaSphereObject.GetComponent<Animation>();
		Animation cam_anim = this.gachaCameraObject.GetComponentInChildren<Animation>();
		if (cam_anim != null)
		{
			cam_anim.Play("cm_gu_01000_event02");
		}
		if (sphr_anim != null)
		{
			sphr_anim.Play("gu_01000_event02");
		}
		// For example, a card with rarity 6 and limit count 1 gives "ef_Exp_CardGet06_01".
		string effect_name = string.Format("ef_Exp_CardGet{0:d2}_{1:d2}", card_icon.Data.rarity, card_icon.Data.limit_count);
		TSingleton<EffectMgr>.Instance.create2DAsync(effect_name, Global.ANCHOR.C, Global.LAYER.N, 0f, delegate(GameObject a)
		{
			this.getEffect = a;
		});
		Animation card_anim = this.baseCardObject.GetComponent<Animation>();
		if (card_anim != null)
		{
			// Moving the fly-in clip to its end and playing it for one frame puts the card in its
			// landed pose even when the fly-in was skipped by a tap.
			card_anim["Card10_Machine_In_00"].time = card_anim["Card10_Machine_In_00"].length;
			card_anim.Play("Card10_Machine_In_00");
			yield return null;
			card_anim.Play("Card10_All_In_00");
			while (card_anim.isPlaying)
			{
				yield return null;
			}
			// Holds the step with no end. Only OnClick moves on, by stopping this coroutine.
			while (true)
			{
				yield return null;
			}
		}
		yield break;
	}

	/// <summary>
	/// Removes the card-get effect and plays the card's exit clip before ResultEffect shows the
	/// character panel.
	/// </summary>
	private IEnumerator PreResult()
	{
		UnityEngine.Object.Destroy(this.getEffect);
		Animation anim = this.baseCardObject.GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play("Card10_All_Out_00");
			while (anim.isPlaying)
			{
				yield return null;
			}
		}
		yield break;
	}

	private IEnumerator ResultEffect()
	{
		CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(this.receiveData.base_card.cardid);
		Sound.onShotVoice(card_data.GetVoiceID(CardCsvData.VOICE_TYPE.GREETING), 1f);
		Animation rarity_anim = this.rarityObject.GetComponent<Animation>();
		Animation chara_anim = this.charaObject.GetComponent<Animation>();
		Animation comment_anim = this.charaCommentObject.GetComponent<Animation>();
		if (rarity_anim != null)
		{
			rarity_anim.Play("FusionRe_EvRarity_In_00");
		}
		if (chara_anim != null)
		{
			chara_anim.Play("FusionRe_EvChr_In_00");
		}
		if (comment_anim != null)
		{
			comment_anim.Play("FusionRe_EvComment_In_00");
		}
		while ((rarity_anim != null && rarity_anim.isPlaying) || (chara_anim != null && chara_anim.isPlaying) || (comment_anim != null && comment_anim.isPlaying))
		{
			yield return null;
		}
		// Banners exist only from rarity 3 upward. For example, rarity 4 with limit count 2 picks
		// index 1 and creates "ef_Cmn_RaritySuper02" at the top anchor.
		if (card_data.rarity >= 3)
		{
			string effect_name = this.rarityCharEffectNames[card_data.rarity - 3];
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(effect_name, card_data.limit_count), Global.ANCHOR.T, Global.LAYER.N_FX, 0f, delegate(GameObject a)
			{
				this.rarityCharEffect = a;
			});
		}
		// Waits here until a tap moves the sequence on to the card detail step.
		while (true)
		{
			yield return null;
		}
	}

	private IEnumerator PreShowCardDetailEffect()
	{
		Animation rarity_anim = this.rarityObject.GetComponent<Animation>();
		Animation chara_anim = this.charaObject.GetComponent<Animation>();
		Animation comment_anim = this.charaCommentObject.GetComponent<Animation>();
		if (rarity_anim != null)
		{
			rarity_anim.Play("FusionRe_EvRarity_Out_00");
		}
		if (chara_anim != null)
		{
			chara_anim.Play("FusionRe_EvChr_Out_00");
		}
		if (comment_anim != null)
		{
			comment_anim.Play("FusionRe_EvComment_Out_00");
		}
		// The rarity banner is removed while the panel slides out. The panel clips are then
		// awaited before the card detail opens.
		UnityEngine.Object.Destroy(this.rarityCharEffect);
		while ((rarity_anim != null && rarity_anim.isPlaying) || (chara_anim != null && chara_anim.isPlaying) || (comment_anim != null && comment_anim.isPlaying))
		{
			yield return null;
		}
		yield break;
	}

	private IEnumerator ShowCardDetailEffect()
	{
		proto.CardInfo old_card_info = TSingleton<CardFusionDataPool>.Instance.ResultCardInfo;
		// ResultCardInfo and base_card are compared. The fame banner shows the new fame value only
		// when the two differ.
		if (old_card_info.fame != this.receiveData.base_card.fame)
		{
			this.fameUpWindow.SetText(StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 1, 50, new object[]
			{
				this.receiveData.base_card.fame
			}));
			this.fameUpWindow.gameObject.SetActive(true);
		}
		bool is_new = this.receiveData.reward.is_new != 0;
		// When CardMgr already holds a card with this uniqid, the evolved data is copied into that
		// entry and the window shows it. Otherwise the received base_card is shown directly.
		proto.CardInfo info = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(this.receiveData.base_card.uniqid);
		if (info != null)
		{
			CardUtility.CopyCardInfo(this.receiveData.base_card, info);
		}
		else
		{
			info = this.receiveData.base_card;
		}
		this.baseCardObject.SetActive(false);
		TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.set(info, is_new, ARTHUR_TYPE.NULL, JOB_TYPE.NULL);
		TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, is_new ? 1 : 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.NONE, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
		// Holds until the window's close callback, set in Start, leaves the scene.
		while (true)
		{
			yield return null;
		}
	}

	private void OnClick()
	{
		// Each tap stops the current step's coroutine and restarts the sequence at the next step,
		// so any Pre step for that next step runs before its main effect.
		// The sequence running is stopped first, so only the new one steps nowStep.
		base.StopCoroutine("PlayResultEffects");
		switch (this.nowStep)
		{
		case FusionEffectStep.Fusion:
			base.StopCoroutine(this.nowFuncName);
			this.nextStep = FusionEffectStep.Success;
			base.StartCoroutine("PlayResultEffects");
			break;
		case FusionEffectStep.Success:
			base.StopCoroutine(this.nowFuncName);
			this.nextStep = FusionEffectStep.Result;
			base.StartCoroutine("PlayResultEffects");
			break;
		case FusionEffectStep.Result:
			base.StopCoroutine(this.nowFuncName);
			this.nextStep = FusionEffectStep.ShowCardDetail;
			base.StartCoroutine("PlayResultEffects");
			break;
		case FusionEffectStep.ShowCardDetail:
			break;
		default:
			this.OnBackButton();
			break;
		}
	}

	/// <summary>
	/// Pops the current scene, so every exit path from the result screen goes through this.
	/// </summary>
	private void OnBackButton()
	{
		TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
	}

	/// <summary>
	/// A back press first closes the card detail window if it is open, then goes to SphrInfoScene
	/// when that scene is present and allows back. Otherwise it does nothing.
	/// </summary>
	public override void notifyBack()
	{
		if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isOpen())
		{
			TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.notifyBack();
			return;
		}
		if (TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.backEnable)
		{
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.notifyBack();
			return;
		}
	}

	/// <summary>
	/// Destroys the card and the fame banner this class created, stops the sequence and unbinds the
	/// voice banks bound in LoadResources before the base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.baseCardObject != null)
		{
			UnityEngine.Object.Destroy(this.baseCardObject);
			this.baseCardObject = null;
		}
		if (this.fameUpWindow != null)
		{
			UnityEngine.Object.Destroy(this.fameUpWindow.gameObject);
			this.fameUpWindow = null;
		}
		base.StopCoroutine("PlayResultEffects");
		if (TSingleton<CPKMgr>.Instance != null && ServiceLocator<SoundMgr>.Instance != null)
		{
			List<string> cpkFileNameList = TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE);
			foreach (string cpkName in cpkFileNameList)
			{
				ServiceLocator<SoundMgr>.Instance.unbindCpk(cpkName);
			}
		}
		base.OnDestroy();
	}
}
}
