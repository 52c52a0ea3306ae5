/*
 * Test scene that loads the enemy data containers with null on Start. onUpdate then sets up enemy
 * targeting for enemy_party_id in explore mode, passing is_2d.
 */
using UnityEngine;
using proto;
using ui.battle;

public class test_enemytarget : SceneBaseBehaviour {

	public int enemy_party_id;

	public bool is_2d = true;
	
	protected override void Start()
	{
		base.Start();
	
		TSingleton<EnemyDataContainer>.Ins.initialize(null);
		TSingleton<EnemyPartyDataContainer>.Ins.initialize(null);
		TSingleton<EnemyUIPosDataContainer>.Ins.initialize(null);
		
		TSingleton<EnemyTargetDataContainer>.Ins.initialize(null);
	}

	private void onUpdate()
	{
		TMonoBehaviourSingleton<EnemyTargetSet>.instance.initialize(enemy_party_id, is_2d, BATTLE5_MODE.EXPLORE);
	}
	
}
