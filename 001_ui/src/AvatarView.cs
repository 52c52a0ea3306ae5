/*
 * Test scene that loads one player model per ARTHUR_TYPE and lines the models up side by side.
 * Awake prepares the file loader. PostStart fills the avatar series and parts containers before
 * any model is requested. Each model loads asynchronously, and its callback places it, hides its
 * shadow and starts the wait motion. OnDestroy releases the models and deletes the singletons it
 * used.
 */
using System.Collections;
using UnityEngine;

public class AvatarView : SceneBaseBehaviour
{
	protected override void registAddScenes()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		ServiceLocator<FileLoader>.instance.initialize();
	}

	protected override IEnumerator PostStart()
	{
		TSingleton<AvatarSeriesContainer>.instance.initialize(null);
		TSingleton<AvatarPartsContainer>.instance.initialize(null);
		// The type runs from 1 to ARTHUR_TYPE_MAX, and i also indexes chr_position and
		// chr_rotation. Both arrays hold four entries, so the loop needs ARTHUR_TYPE_MAX to be at
		// most four. For example, i = 0 places type 1 at (10, 0, 0).
		for (int i = 0; i < Const.ARTHUR_TYPE_MAX; i++)
		{
			CreateModel((ARTHUR_TYPE)(1 + i), chr_position[i], chr_rotation[i]);
		}
		yield return null;
		yield break;
	}

	protected override void OnDestroy()
	{
		// Models are released before their loader singleton is deleted, and the containers and
		// file loader set up in Awake and PostStart are torn down after them.
		TSingleton<chr.ChrLoader>.instance.ReleaseAllChrModels();
		TSingleton<chr.ChrLoader>.delete();
		TSingleton<AvatarPartsContainer>.delete();
		TSingleton<AvatarSeriesContainer>.delete();
		ServiceLocator<FileLoader>.delete();
		base.OnDestroy();
	}

	private void CreateModel(ARTHUR_TYPE type, Vector3 position, Quaternion rotation)
	{
		// The arguments are copied into locals that the load callback captures, so it still has
		// them when the model finishes loading.
		ARTHUR_TYPE type2 = type;
		Vector3 position2 = position;
		Quaternion rotation2 = rotation;
		TSingleton<chr.ChrLoader>.instance.LoadPlayerModelAsync(type2, 0, null, waitComplete: true, delegate(battle.CharaModel model)
		{
			GameObject shadow = chr.Extension.Find(model.ModelObject, "chr_shadow", true);
			if (shadow != null)
			{
				shadow.SetActive(value: false);
			}
			model.ModelObject.name = type2.ToString();
			model.ModelObject.transform.position = position2;
			model.ModelObject.transform.rotation = rotation2;
			Animation animation = model.CharaChrModel.gameObject.GetComponent<Animation>();
			foreach (AnimationState state in animation)
			{
				// Once makes every clip stop at its end instead of looping.
				state.wrapMode = WrapMode.Once;
			}
			animation.Play("mot_0100_wait");
		});
	}

	private Vector3[] chr_position = new Vector3[4]
	{
		new Vector3(10f, 0f, 0f),
		new Vector3(12f, 0f, 0f),
		new Vector3(14f, 0f, 0f),
		new Vector3(16f, 0f, 0f)
	};

	/// <summary>
	/// Every model is turned 180 degrees about the up axis.
	/// </summary>
	private Quaternion[] chr_rotation = new Quaternion[4]
	{
		Quaternion.AngleAxis(180f, Vector3.up),
		Quaternion.AngleAxis(180f, Vector3.up),
		Quaternion.AngleAxis(180f, Vector3.up),
		Quaternion.AngleAxis(180f, Vector3.up)
	};
}
