/*
 * Wraps an effect GameObject for story scripts. The create methods start an asynchronous load of a
 * 3D or 2D effect and return true before it exists. Their callbacks parent the effect, bind it
 * hidden and hand its destruction to EffectMgr. execCommand maps script arguments onto these
 * loads, and LoopEnd sets the loop-end flag on an effect's rymFX component.
 */
using UnityEngine;

public class ScriptorVariableFx : ScriptorVariableGameObject
{
	public ScriptorVariableFx(GameObject obj = null)
		: base()
	{
		setGameObject(obj);
	}

	/// <summary>
	/// Only the reference is dropped; the object was handed to EffectMgr when it was created.
	/// </summary>
	public override void release()
	{
		m_val = null;
	}

	public override TYPE getType()
	{
		return TYPE.FX;
	}

	public bool create(string fx_name, float fx_time, Transform parent)
	{
		create3DFX(fx_name, null, fx_time, delegate(GameObject obj)
		{
			// onCreateFX runs even when loading fails, and then nothing is bound.
			onCreateFX();

			if(obj == null) {
				return;
			}

			// The effect is created with no parent and attached to parent here; the Create command
			// passes null.
			GameObjectMgr.setTransform(ref obj, parent);

			setGameObject(obj);

			obj.SetActive(false);

			// ここで破棄申請をしておく
			TSingleton<EffectMgr>.Instance.registDestory(obj);
		});

		return true;
	}

	public bool create2D(string fx_name, float fx_time, Transform parent)
	{
		create2DFX(fx_name, (Transform)null, fx_time, delegate(GameObject fx)
		{
			onCreateFX();

			if(fx == null) {
				return;
			}

			GameObjectMgr.setTransform(ref fx, parent);

			setGameObject(fx);

			fx.SetActive(false);

			// ここで破棄申請をしておく
			TSingleton<EffectMgr>.Instance.registDestory(fx);
		});

		return true;
	}

	public bool create2D(string fx_name, float fx_time, Global.ANCHOR anchor, Global.LAYER layer)
	{
		// This overload passes anchor and layer to create2DFX instead of reparenting afterwards.
		create2DFX(fx_name, anchor, layer, fx_time, delegate(GameObject fx)
			{
				onCreateFX();

				if(fx == null) {
					return;
				}

				setGameObject(fx);

				fx.SetActive(false);

				// ここで破棄申請をしておく
				TSingleton<EffectMgr>.Instance.registDestory(fx);
			}
		);

		return true;
	}

	public override bool execCommand(ScriptorBase sb, string cmd)
	{
		if(cmd.CompareTo("Create")==0) {
			ScriptorVariableString fx_name = sb.popScriptValue<ScriptorVariableString>();

			// The time is optional and defaults to 0; the name is required but is checked only
			// after both pops.
			ScriptorVariableNumber fx_time = sb.popScriptValue<ScriptorVariableNumber>();

			if(fx_name == null) {
				return false;
			}

			float time = fx_time != null ? fx_time.getFloat() : 0.0f;

			return create(fx_name.getString(), time, null);
		}else if(cmd.CompareTo("Create2D")==0) {
			ScriptorVariableString fx_name = sb.popScriptValue<ScriptorVariableString>();

			ScriptorVariableNumber fx_time = sb.popScriptValue<ScriptorVariableNumber>();

			ScriptorVariableString anchor_str = sb.popScriptValue<ScriptorVariableString>();

			ScriptorVariableString layer_str = sb.popScriptValue<ScriptorVariableString>();

			if(fx_name == null) {
				return false;
			}

			float time = fx_time != null ? fx_time.getFloat() : 0.0f;

			bool ret = false;
			// No anchor gives no parent. An anchor alone parents to that anchor's object, or to
			// nothing if Global.getAnchor returns null. An anchor with a layer uses the
			// anchor/layer overload. parseEnum is given ANCHOR.C and LAYER.FX_TOP as fallbacks.
			if(anchor_str == null) {
				ret = create2D(fx_name.getString(), time, null);
			} else { 
				Global.ANCHOR anchor = Global.parseEnum<Global.ANCHOR>(anchor_str!=null ? anchor_str.getString() : "C", Global.ANCHOR.C);

				if(layer_str == null) {
					GameObject anchorObject = Global.getAnchor(anchor);
					ret = create2D(fx_name.getString(), time, anchorObject != null ? anchorObject.transform : null);
				} else {
					Global.LAYER layer = Global.parseEnum<Global.LAYER>(layer_str!=null ? layer_str.getString() : "FX_TOP", Global.LAYER.FX_TOP);

					ret = create2D(fx_name.getString(), time, anchor, layer);
				}
			}

			return ret;
		}else if(cmd.CompareTo("LoopEnd")==0) {
			if(!isValid()) {
				return false;
			}

			// Returns true even when the effect has no rymFX component.
			rhyme.rymFX script = m_val.GetComponent<rhyme.rymFX>();

			if(script != null) {
				script.LoopEnd = true;
			}

			return true;
		}

		return base.execCommand(sb, cmd);
	}
}
