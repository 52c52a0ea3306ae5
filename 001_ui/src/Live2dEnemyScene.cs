/*
 * Test scene for a Live2D enemy display. Awake finds the background sprite, starts sound and loads
 * the enemy target and enemy data containers. createEnemy is handed to the enemy data container as
 * its callback.
 */
using UnityEngine;

public class Live2dEnemyScene : SceneBaseBehaviour
{
	[SerializeField]
	public int enemyID;

	[SerializeField]
	public string live2dFolder;

	private GameObject BgSprite;

	private ui.battle.Enemy2D enemy;

	[SerializeField]
	public EnemyCsvData.SIZE size = EnemyCsvData.SIZE.L;

	protected override void Awake()
	{
		base.Awake();
		BgSprite = GameObject.Find("BgSprite");
		ServiceLocator<SoundMgr>.instance.initialize();
		TSingleton<EnemyTargetDataContainer>.instance.initialize(null);
		TSingleton<EnemyDataContainer>.instance.initialize(createEnemy);
	}

	/// <summary>
	/// When isStart is false, nothing happens. Otherwise the fade layer object is destroyed. If an
	/// enemy exists, the background sprite is moved under this object first and the enemy's object
	/// is destroyed after it.
	/// </summary>
	public void createEnemy(bool isStart = true)
	{
		if (!isStart)
		{
			return;
		}
		Object.Destroy(GameObject.Find("fade_LAYER_FADE"));
		if (!(enemy != null))
		{
			return;
		}
		GameObjectMgr.setTransform(ref BgSprite, base.gameObject.transform);
		Object.Destroy(enemy.gameObject);
	}
}
