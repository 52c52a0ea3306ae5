/*
 * Result scene for card, sphere and buddy fusion. It shows one of six result UI controllers,
 * chosen by the result type stored in CardFusionDataPool. Awake keeps and initializes the matching
 * controller and destroys the rest. registAddScenes reads the same type to add an info scene, and
 * back presses are forwarded to the kept controller. The scene starts the battle plugin manager
 * when no instance exists, and on destroy it releases the manager only if it started it.
 */
using UnityEngine;

namespace fusion
{
	public class FusionResult : SceneBaseBehaviour
	{
		[SerializeField]
		private ExpFusionResultUIController expUIController;
		[SerializeField]
		private EvoFusionResultUIController evoUIController;
		[SerializeField]
		private ExpFusionSphereResultUIController expSphereUIController;
		[SerializeField]
		private EvoFusionSphereResultUIController evoSphereUIController;
		[SerializeField]
		private ExpFusionBuddyResultUIController expBuddyUIController;
		[SerializeField]
		private EvoFusionBuddyResultUIController evoBuddyUIController;

		/// <summary>
		/// Assigned only in Awake; it is the one controller left alive for the whole scene.
		/// </summary>
		private FusionResultUIController currentController;
		/// <summary>
		/// Records whether this scene created the battle plugin manager, so an instance owned by
		/// someone else is never released here.
		/// </summary>
		private bool is_battleplugin_init;

		protected override void Awake()
		{
			// NGUI sends events that hit no other object to this scene's GameObject.
			UICamera.fallThrough = gameObject;
			base.Awake();

			// instanceNoCreate checks for an existing manager without creating one, so an already
			// running manager is reused untouched.
			if (TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null)
			{
				TSingleton<battle.BattlePluginMgr>.instance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
				is_battleplugin_init = true;
			}

			// Destroy on a component removes only the component, at the end of the frame. The
			// fields are nulled so that no code keeps using the destroyed controllers.
			switch (TSingleton<CardFusionDataPool>.instance.ResultFusionResultType)
			{
			case FusionResultType.Exp:
				currentController = expUIController;
				currentController.Initialize();
				Destroy(evoSphereUIController);
				Destroy(evoUIController);
				Destroy(expSphereUIController);
				Destroy(evoBuddyUIController);
				Destroy(expBuddyUIController);
				evoSphereUIController = null;
				evoUIController = null;
				expSphereUIController = null;
				expBuddyUIController = null;
				evoBuddyUIController = null;
				break;
			case FusionResultType.Evolution:
				currentController = evoUIController;
				currentController.Initialize();
				Destroy(evoSphereUIController);
				Destroy(expUIController);
				Destroy(expSphereUIController);
				Destroy(evoBuddyUIController);
				Destroy(expBuddyUIController);
				evoSphereUIController = null;
				expUIController = null;
				expSphereUIController = null;
				expBuddyUIController = null;
				evoBuddyUIController = null;
				break;
			case FusionResultType.SphereExp:
				currentController = expSphereUIController;
				currentController.Initialize();
				Destroy(expUIController);
				Destroy(evoUIController);
				Destroy(evoSphereUIController);
				Destroy(evoBuddyUIController);
				Destroy(expBuddyUIController);
				expUIController = null;
				evoUIController = null;
				evoSphereUIController = null;
				expBuddyUIController = null;
				evoBuddyUIController = null;
				break;
			case FusionResultType.SphereEvolution:
				currentController = evoSphereUIController;
				currentController.Initialize();
				Destroy(expUIController);
				Destroy(evoUIController);
				Destroy(expSphereUIController);
				Destroy(evoBuddyUIController);
				Destroy(expBuddyUIController);
				expUIController = null;
				evoUIController = null;
				expSphereUIController = null;
				expBuddyUIController = null;
				evoBuddyUIController = null;
				break;
			case FusionResultType.BuddyExp:
				currentController = expBuddyUIController;
				currentController.Initialize();
				Destroy(expUIController);
				Destroy(evoUIController);
				Destroy(evoSphereUIController);
				Destroy(expSphereUIController);
				Destroy(evoBuddyUIController);
				expUIController = null;
				evoUIController = null;
				evoBuddyUIController = null;
				break;
			case FusionResultType.BuddyEvolution:
				currentController = evoBuddyUIController;
				currentController.Initialize();
				Destroy(expUIController);
				Destroy(evoUIController);
				Destroy(evoSphereUIController);
				Destroy(expSphereUIController);
				Destroy(expBuddyUIController);
				expUIController = null;
				evoUIController = null;
				expBuddyUIController = null;
				break;
			}
		}

		protected override void registAddScenes()
		{
			base.registAddScenes();

			// SphereExp and BuddyExp add no info scene; the other four result types each add one.
			switch (TSingleton<CardFusionDataPool>.instance.ResultFusionResultType)
			{
			case FusionResultType.Exp:
			case FusionResultType.Evolution:
				m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInfo", true));
				break;
			case FusionResultType.SphereEvolution:
				m_addscene_list.Add(new SceneBaseBehaviour.AddScene("SphereInfo", true));
				break;
			case FusionResultType.BuddyEvolution:
				m_addscene_list.Add(new SceneBaseBehaviour.AddScene("BuddyInfo", true));
				break;
			}
		}

		protected override void OnDestroy()
		{
			if (is_battleplugin_init)
			{
				if (TSingleton<battle.BattlePluginMgr>.instance != null)
				{
					TSingleton<battle.BattlePluginMgr>.instance.release();
				}
				is_battleplugin_init = false;
			}
			base.OnDestroy();
		}

		public override void notifyBack()
		{
			// Back handling depends entirely on the controller that Awake picked.
			currentController.notifyBack();
		}
	}
}
