/*
 * Test scene that spawns the effect named effect_name through EffectMgr using the inspector
 * values. The 3D calls use a parent transform and the 2D calls use an anchor and a layer. Every
 * call passes time.
 */
using UnityEngine;

public class test_effect : SceneBaseBehaviour
{
	public string effect_name;

	public Global.ANCHOR base_anchor = Global.ANCHOR.C;

	public Global.LAYER layer = Global.LAYER.FX_TOP;

	public Vector3 pos;

	public Vector3 rot;

	public Transform parent;

	public float time;

	private void onPlay3D()
	{
		// rot holds Euler angles in degrees, converted to a quaternion for the placed variant.
		TSingleton<EffectMgr>.instance.create3DAsync(effect_name, pos, Quaternion.Euler(rot), parent, time);
	}

	private void onPlay3DOrigin()
	{
		// The origin variants pass no position or rotation.
		TSingleton<EffectMgr>.instance.create3DAsync(effect_name, parent, time);
	}

	private void onPlay2D()
	{
		TSingleton<EffectMgr>.instance.create2DAsync(effect_name, pos, Quaternion.Euler(rot), base_anchor, layer, time);
	}

	private void onPlay2DOrigin()
	{
		TSingleton<EffectMgr>.instance.create2DAsync(effect_name, base_anchor, layer, time);
	}
}
