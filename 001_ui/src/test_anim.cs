/*
 * Test scene that checks the Q and W keys each update, with empty handlers.
 */
using UnityEngine;

public class test_anim : SceneBaseBehaviour
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
		}
	}
}
