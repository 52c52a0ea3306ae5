/*
 * Wraps a Unity GameObject as a script variable and mirrors its local position, rotation and scale
 * in three animatable vector variables. Each frame, update keeps the vectors and the transform in
 * step. A change made to the transform from outside is pulled in when the script has not touched
 * the vector, then running animations advance, and the vector values are pushed to the transform.
 * execCommand pops arguments from the parent script to assign, load, find, parent, rotate and
 * drive legacy Animation components. Asynchronous loads raise m_wait_async_count and their
 * completion callbacks lower it, so isWaitAsync can hold the script until they finish.
 */
using System;
using UnityEngine;

public class ScriptorVariableGameObject : ScriptorVariableBase
{
	/// <summary>
	/// Script-side copies of the local transform. The pos, rot and scale lookups return these same
	/// objects, so script edits and animations on them reach the transform in update.
	/// </summary>
	protected ScriptorVariableVector3 m_pos = new ScriptorVariableVector3();
	protected ScriptorVariableVector3 m_rot = new ScriptorVariableVector3();
	protected ScriptorVariableVector3 m_scale = new ScriptorVariableVector3();
	protected GameObject m_val;
	/// <summary>
	/// When true, the wrapped object belongs to this variable and release destroys it.
	/// </summary>
	protected bool m_independence;
	/// <summary>
	/// Values last written to or read from the transform. A vector that differs from its m_last
	/// value has been changed by the script and must not be overwritten from the transform.
	/// </summary>
	protected Vector3 m_last_pos;
	protected Vector3 m_last_rot;
	protected Vector3 m_last_scale;
	/// <summary>
	/// Number of asynchronous requests still pending; subWaitAsync keeps it from going below zero.
	/// </summary>
	protected int m_wait_async_count;

	public ScriptorVariableGameObject(GameObject val = null, bool independence = false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override void release()
	{
		// Pending load callbacks registered for this variable are removed and the wait counter is
		// reset before the object is dropped.
		removeLoadRequest();
		if (m_independence)
		{
			// Only an owned object is destroyed; an object that was found or assigned is left in
			// the scene.
			UnityEngine.Object.Destroy(m_val);
			m_independence = false;
		}
		m_val = null;
	}

	public void removeLoadRequest()
	{
		FileLoader fileLoader = ServiceLocator<FileLoader>.instance;
		if (fileLoader != null)
		{
			fileLoader.removeCallback(this);
		}
		m_wait_async_count = 0;
	}

	public override bool isValid()
	{
		return m_val != null;
	}

	public override void update(float dt)
	{
		if (!isValid())
		{
			return;
		}
		// Pull step: the script vector is idle and still equals the last synced value, so any
		// difference from the transform came from outside, and the transform value is adopted.
		// Example: another component moves the object from (0,0,0) to (1,0,0) while m_pos and
		// m_last_pos are both (0,0,0). m_pos becomes (1,0,0) instead of dragging the object back.
		if (!m_pos.isAnim() && m_pos.getVector() == m_last_pos && m_pos.getVector() != m_val.transform.localPosition)
		{
			m_pos.setVector(m_val.transform.localPosition);
			m_last_pos = m_pos.getVector();
		}
		if (!m_rot.isAnim() && m_rot.getVector() == m_last_rot)
		{
			// Rotation is read back as Euler angles from the local rotation quaternion.
			Vector3 currentAngles = m_val.transform.localRotation.eulerAngles;
			if (m_rot.getVector() != currentAngles)
			{
				m_rot.setVector(m_val.transform.localRotation.eulerAngles);
				m_last_rot = m_rot.getVector();
			}
		}
		if (!m_scale.isAnim() && m_scale.getVector() == m_last_scale && m_scale.getVector() != m_val.transform.localScale)
		{
			m_scale.setVector(m_val.transform.localScale);
			m_last_scale = m_scale.getVector();
		}
		// Animations advance only after the pull step, so a running tween is never replaced by the
		// transform's value.
		if (m_pos.isAnim())
		{
			m_pos.update(dt);
		}
		if (m_rot.isAnim())
		{
			m_rot.update(dt);
		}
		if (m_scale.isAnim())
		{
			m_scale.update(dt);
		}
		// Push step: any difference left in the script vectors is written to the transform and
		// recorded as the new last synced value.
		if (m_pos.getVector() != m_val.transform.localPosition)
		{
			m_val.transform.localPosition = m_pos.getVector();
			m_last_pos = m_pos.getVector();
		}
		if (m_rot.getVector() != m_val.transform.localEulerAngles)
		{
			m_val.transform.localEulerAngles = m_rot.getVector();
			m_last_rot = m_rot.getVector();
		}
		if (m_scale.getVector() != m_val.transform.localScale)
		{
			m_val.transform.localScale = m_scale.getVector();
			m_last_scale = m_scale.getVector();
		}
	}

	public override TYPE getType()
	{
		return TYPE.GAMEOBJECT;
	}

	public override bool getBool()
	{
		// A variable of this type is true exactly when it holds an object.
		if (!isValid())
		{
			return false;
		}
		return true;
	}

	public override string getString()
	{
		if (!isValid())
		{
			return "NullGameObject";
		}
		return m_val.name;
	}

	public GameObject getGameObject()
	{
		return m_val;
	}

	public virtual void setGameObject(GameObject go)
	{
		// Rebinding to a different object releases the old one first. Passing the same object
		// skips release and only resyncs the vectors, which attach and Detach rely on.
		if (m_val != go)
		{
			release();
		}
		m_val = go;
		if (!isValid())
		{
			// With no object, all three vectors are reset to zero, scale included.
			m_pos.setVector(Vector3.zero);
			m_last_pos = m_pos.getVector();
			m_rot.setVector(Vector3.zero);
			m_last_rot = m_rot.getVector();
			m_scale.setVector(Vector3.zero);
			m_last_scale = m_scale.getVector();
		}
		else
		{
			m_pos.setVector(m_val.transform.localPosition);
			m_last_pos = m_pos.getVector();
			m_rot.setVector(m_val.transform.localRotation.eulerAngles);
			m_last_rot = m_rot.getVector();
			m_scale.setVector(m_val.transform.localScale);
			m_last_scale = m_scale.getVector();
		}
	}

	public override ScriptorVariableBase getValue(string value_name)
	{
		if (value_name.CompareTo("pos") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			return m_pos;
		}
		// World-space values are fresh snapshots, so changing them does not move the object,
		// unlike pos, rot and scale.
		if (value_name.CompareTo("wpos") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			return new ScriptorVariableVector3(m_val.transform.position);
		}
		if (value_name.CompareTo("rot") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			return m_rot;
		}
		if (value_name.CompareTo("wrot") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			return new ScriptorVariableVector3(m_val.transform.rotation.eulerAngles);
		}
		if (value_name.CompareTo("scale") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			return m_scale;
		}
		if (value_name.CompareTo("active") == 0)
		{
			if (!isValid())
			{
				return null;
			}
			// Active state is reported as 1 or 0 from activeSelf, which does not reflect whether
			// the parents are active.
			return new ScriptorVariableInt(m_val.activeSelf ? 1 : 0);
		}
		return base.getValue(value_name);
	}

	public override bool execCommand(ScriptorBase parent, string command)
	{
		if (command.CompareTo("=") == 0)
		{
			GameObject val = null;
			// Assignment succeeds only when the operand is a GameObject variable and it is the
			// last parameter.
			if (!calcValue(out val, parent))
			{
				return false;
			}
			setGameObject(val);
			return true;
		}
		if (command.CompareTo("Load") == 0)
		{
			ScriptorVariableString resourceName = parent.popScriptValue<ScriptorVariableString>();
			if (resourceName == null)
			{
				return false;
			}
			// The callback lowers the wait counter before checking the result, so a failed load
			// still releases a waiting script. A loaded object replaces the current one and
			// becomes owned.
			create2DObject(resourceName.getString(), delegate(GameObject add)
			{
				onCreateObject();
				if (!(add == null))
				{
					setGameObject(add);
					m_independence = true;
				}
			});
			return true;
		}
		if (command.CompareTo("Find") == 0)
		{
			ScriptorVariableBase target = parent.popScriptValue();
			if (target == null)
			{
				return false;
			}
			// A string argument searches the scene by name. Any other argument must be a
			// GameObject variable followed by a child path under its transform.
			if (target.getType() == TYPE.STRING)
			{
				ScriptorVariableString objectName = target as ScriptorVariableString;
				setGameObject(GameObject.Find(objectName.getString()));
				return true;
			}
			ScriptorVariableGameObject parentVariable = target as ScriptorVariableGameObject;
			ScriptorVariableString childPath = parent.popScriptValue<ScriptorVariableString>();
			if (parentVariable == null || parentVariable.getGameObject() == null || childPath == null)
			{
				return false;
			}
			Transform child = parentVariable.getGameObject().transform.Find(childPath.getString());
			// A missing child unbinds this variable but still counts as success.
			this.setGameObject((!(child != null)) ? null : child.gameObject);
			return true;
		}
		if (command.CompareTo("Active") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableNumber activeFlag = parent.popScriptValue<ScriptorVariableNumber>();
			if (activeFlag == null)
			{
				return false;
			}
			m_val.SetActive(activeFlag.getBool());
			return true;
		}
		if (command.CompareTo("Destroy") == 0)
		{
			UnityEngine.Object.Destroy(m_val);
			m_val = null;
			return true;
		}
		if (command.CompareTo("Attach_UIRoot") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableNumber worldPositionStaysFlag = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber imitateRotationAxisFlag = parent.popScriptValue<ScriptorVariableNumber>();
			Transform uiRoot = Global.getUIRoot().transform;
			// When a flag is omitted, world position is not kept and rotation axis imitation is
			// on.
			bool worldPositionStays = worldPositionStaysFlag != null && worldPositionStaysFlag.getBool();
			bool imitateRotationAxis = imitateRotationAxisFlag == null || imitateRotationAxisFlag.getBool();
			return attach(uiRoot, worldPositionStays, imitateRotationAxis);
		}
		if (command.CompareTo("Attach_Anchor") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableString anchorName = parent.popScriptValue<ScriptorVariableString>();
			if (anchorName == null)
			{
				return false;
			}
			ScriptorVariableNumber worldPositionStaysFlag = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber imitateRotationAxisFlag = parent.popScriptValue<ScriptorVariableNumber>();
			string cmd = (anchorName == null) ? "C" : anchorName.getString();
			// An unrecognised anchor name falls back to ANCHOR.C.
			Global.ANCHOR enum_id = Global.parseEnum<Global.ANCHOR>(cmd, Global.ANCHOR.C);
			Transform anchor = Global.getAnchor(enum_id).transform;
			bool worldPositionStays = worldPositionStaysFlag != null && worldPositionStaysFlag.getBool();
			bool imitateRotationAxis = imitateRotationAxisFlag == null || imitateRotationAxisFlag.getBool();
			return attach(anchor, worldPositionStays, imitateRotationAxis);
		}
		if (command.CompareTo("Attach") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableBase target = parent.popScriptValue();
			if (target == null)
			{
				return false;
			}
			// Only a GameObject variable or a scene object name can supply a parent. Any other
			// type leaves it null; the flags are still popped, and attach then returns false.
			Transform parentTransform = null;
			if (target is ScriptorVariableGameObject)
			{
				GameObject gameObject = (target as ScriptorVariableGameObject).getGameObject();
				parentTransform = ((!(gameObject != null)) ? null : gameObject.transform);
			}
			else if (target.getType() == TYPE.STRING)
			{
				GameObject foundObject = GameObject.Find(target.getString());
				parentTransform = ((!(foundObject != null)) ? null : foundObject.transform);
			}
			ScriptorVariableNumber worldPositionStaysFlag = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber imitateRotationAxisFlag = parent.popScriptValue<ScriptorVariableNumber>();
			bool worldPositionStays = worldPositionStaysFlag != null && worldPositionStaysFlag.getBool();
			bool imitateRotationAxis = imitateRotationAxisFlag == null || imitateRotationAxisFlag.getBool();
			return attach(parentTransform, worldPositionStays, imitateRotationAxis);
		}
		if (command.CompareTo("Detach") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			// Pending script values are flushed to the transform before unparenting, and the
			// vectors are then resynced to the new local values.
			update(0f);
			m_val.transform.parent = null;
			setGameObject(getGameObject());
			return true;
		}
		if (command.CompareTo("RotToWorldPos") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableVector3 targetPosition = parent.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber duration = parent.popScriptValue<ScriptorVariableNumber>();
			if (targetPosition == null)
			{
				return false;
			}
			update(0f);
			// The look direction runs from the object's world position to the target. The
			// resulting angles are tweened on m_rot over the duration, which is 0 when omitted.
			Quaternion rotation = Quaternion.LookRotation(targetPosition.getVector() - m_val.transform.position);
			float time = (duration != null) ? duration.getFloat() : 0f;
			m_rot.to(rotation.eulerAngles, time, Lerp.MODE.ONCE);
			// The second update pushes the new rotation state to the transform immediately instead
			// of waiting for the next frame.
			update(0f);
			return true;
		}
		if (command.CompareTo("RotToPos") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			ScriptorVariableVector3 targetPosition = parent.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber duration = parent.popScriptValue<ScriptorVariableNumber>();
			if (targetPosition == null)
			{
				return false;
			}
			update(0f);
			// Works like RotToWorldPos, but the direction is measured from the local position
			// instead of the world position.
			Quaternion rotation = Quaternion.LookRotation(targetPosition.getVector() - m_val.transform.localPosition);
			float time = (duration != null) ? duration.getFloat() : 0f;
			m_rot.to(rotation.eulerAngles, time, Lerp.MODE.ONCE);
			update(0f);
			return true;
		}
		if (command.CompareTo("PlayAnim") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (!m_val.activeSelf)
			{
				return false;
			}
			Animation animation = null;
			// The Animation component is looked up on the object first, then among its children.
			// An inactive object fails before the lookup.
			animation = m_val.GetComponent<Animation>();
			if (animation == null)
			{
				animation = m_val.GetComponentInChildren<Animation>();
				if (animation == null)
				{
					return false;
				}
			}
			ScriptorVariableString clipName = parent.popScriptValue<ScriptorVariableString>();
			if (clipName == null)
			{
				return false;
			}
			// All clips are stopped before the named clip plays. The command fails if Play reports
			// that the clip could not be played.
			animation.Stop();
			if (!animation.Play(clipName.getString()))
			{
				return false;
			}
			return true;
		}
		if (command.CompareTo("StopAnim") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (!m_val.activeSelf)
			{
				return false;
			}
			Animation animation = null;
			animation = m_val.GetComponent<Animation>();
			if (animation == null)
			{
				animation = m_val.GetComponentInChildren<Animation>();
				if (animation == null)
				{
					return false;
				}
			}
			animation.Stop();
			return true;
		}
		if (command.CompareTo("SetCurrentTimeAnim") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (!m_val.activeSelf)
			{
				return false;
			}
			Animation animation = null;
			animation = m_val.GetComponent<Animation>();
			if (animation == null)
			{
				animation = m_val.GetComponentInChildren<Animation>();
				if (animation == null)
				{
					return false;
				}
			}
			if (!animation.isPlaying)
			{
				return false;
			}
			ScriptorVariableNumber currentTime = parent.popScriptValue<ScriptorVariableNumber>();
			if (currentTime == null)
			{
				return false;
			}
			// Only the first clip that is playing and has a positive length is changed, and its
			// time is wrapped into that length. Example: length 2 and time 5 give 5, then 3, then
			// 1.
			foreach (AnimationState animationState in animation)
			{
				if (animation.IsPlaying(animationState.name) && animationState.length > 0f)
				{
					animationState.time = currentTime.getFloat();
					while (animationState.time >= animationState.length)
					{
						animationState.time -= animationState.length;
					}
					break;
				}
			}
			return true;
		}
		if (command.CompareTo("SetEnabledAnim") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (!m_val.activeSelf)
			{
				return false;
			}
			Animation animation = null;
			animation = m_val.GetComponent<Animation>();
			if (animation == null)
			{
				animation = m_val.GetComponentInChildren<Animation>();
				if (animation == null)
				{
					return false;
				}
			}
			ScriptorVariableInt enabledFlag = parent.popScriptValue<ScriptorVariableInt>();
			if (enabledFlag == null)
			{
				return false;
			}
			animation.enabled = enabledFlag.getBool();
			return true;
		}
		return base.execCommand(parent, command);
	}

	public override bool isAnim()
	{
		return isValid() && (m_pos.isAnim() || m_rot.isAnim() || m_scale.isAnim());
	}

	public override bool isWait()
	{
		// The script waits while any of the three vectors reports waiting. An unbound variable
		// never waits.
		return isValid() && (m_pos.isWait() || m_rot.isWait() || m_scale.isWait());
	}

	public override bool isWaitAsync()
	{
		// True while at least one asynchronous request has not yet called back.
		return m_wait_async_count > 0;
	}

	public override ScriptorVariableBase calcBool(out bool output, ScriptorBase parent)
	{
		output = false;
		ScriptorVariableBase.OPERATOR op;
		if (!getBoolOperator(out op, parent))
		{
			return null;
		}
		ScriptorVariableBase operand = parent.popScriptValue();
		if (operand == null)
		{
			return null;
		}
		if (operand.getType() == TYPE.GAMEOBJECT)
		{
			// With another GameObject operand, == and != compare the wrapped objects, and && and
			// || use each side's truth value.
			switch (op)
			{
			case ScriptorVariableBase.OPERATOR.EQUAL:
				output = getGameObject() == (operand as ScriptorVariableGameObject).getGameObject();
				break;
			case ScriptorVariableBase.OPERATOR.NOT_EQUAL:
				output = getGameObject() != (operand as ScriptorVariableGameObject).getGameObject();
				break;
			case ScriptorVariableBase.OPERATOR.LOGIC_AND:
				output = getBool() && operand.getBool();
				break;
			case ScriptorVariableBase.OPERATOR.LOGIC_OR:
				output = getBool() || operand.getBool();
				break;
			}
		}
		else
		{
			// Against any other type only && and || are evaluated; == and != leave the result
			// false.
			switch (op)
			{
			case ScriptorVariableBase.OPERATOR.LOGIC_AND:
				output = getBool() && operand.getBool();
				break;
			case ScriptorVariableBase.OPERATOR.LOGIC_OR:
				output = getBool() || operand.getBool();
				break;
			}
		}
		// The result is an integer variable holding 1 or 0. A null return means the operator or
		// the operand could not be read.
		return new ScriptorVariableInt((!output) ? 0 : 1);
	}

	protected ScriptorVariableBase.OPERATOR getOperator(string command)
	{
		return ScriptorVariableBase.OPERATOR.UNKNOWN;
	}

	protected bool getBoolOperator(out ScriptorVariableBase.OPERATOR out_op, ScriptorBase parent)
	{
		out_op = ScriptorVariableBase.OPERATOR.UNKNOWN;
		// The operator is read as the next string token of the parent's script.
		string op_str = parent.m_cs_script.popString(string.Empty);
		switch (op_str)
		{
		case "==":
			out_op = ScriptorVariableBase.OPERATOR.EQUAL;
			break;
		case "!=":
			out_op = ScriptorVariableBase.OPERATOR.NOT_EQUAL;
			break;
		case "&&":
			out_op = ScriptorVariableBase.OPERATOR.LOGIC_AND;
			break;
		case "||":
			out_op = ScriptorVariableBase.OPERATOR.LOGIC_OR;
			break;
		default:
			return false;
		}
		return true;
	}

	protected bool getParam(out GameObject out_go, ScriptorBase parent)
	{
		out_go = null;
		ScriptorVariableGameObject operand = parent.popScriptValue<ScriptorVariableGameObject>();
		if (operand == null)
		{
			return false;
		}
		out_go = operand.getGameObject();
		return true;
	}

	protected bool calcValue(out GameObject output, ScriptorBase parent)
	{
		output = null;
		if (!getParam(out output, parent))
		{
			return false;
		}
		if (parent.m_cs_script.isParamEnd())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Used by the Attach commands. A null parent fails; otherwise pending values are flushed, the
	/// object is reparented through GameObjectMgr, and the vectors are resynced to its new local
	/// transform.
	/// </summary>
	protected bool attach(Transform t, bool worldPositionStays, bool imitate_rotation_axis)
	{
		if (t == null)
		{
			return false;
		}
		update(0f);
		GameObjectMgr.setTransform(ref m_val, t, worldPositionStays, imitate_rotation_axis);
		setGameObject(getGameObject());
		return true;
	}

	public void addWaitAsync()
	{
		m_wait_async_count += 1;
	}

	/// <summary>
	/// Clamped so that an extra completion callback cannot push the count below zero.
	/// </summary>
	public void subWaitAsync()
	{
		m_wait_async_count -= 1;
		if (m_wait_async_count < 0)
		{
			m_wait_async_count = 0;
		}
	}

	/// <summary>
	/// Each loader wrapper raises the wait counter before it starts a request, and the matching
	/// completion hook must lower it once the result arrives.
	/// </summary>
	protected virtual void create2DObject(string resourceName, Transform parent, Action<GameObject> cb)
	{
		addWaitAsync();
		UIMgr.create2DAsync(resourceName, parent, cb, this);
	}

	protected virtual void create2DObject(string loadName, Action<GameObject> cb, AssetBundleDef.RESOURCE_TYPE res_type = AssetBundleDef.RESOURCE_TYPE.GameObject)
	{
		addWaitAsync();
		// The load name is also passed as the resource name.
		GameObjectMgr.create2DAsync(loadName, loadName, null, cb, this, res_type);
	}

	protected virtual void create2DObject(string loadName, string resourceName, Action<GameObject> cb, AssetBundleDef.RESOURCE_TYPE res_type = AssetBundleDef.RESOURCE_TYPE.GameObject)
	{
		addWaitAsync();
		GameObjectMgr.create2DAsync(loadName, resourceName, null, cb, this, res_type);
	}

	/// <summary>
	/// Completion hook for object requests. onLoadTex and onCreateFX do the same for textures and
	/// effects.
	/// </summary>
	protected virtual void onCreateObject()
	{
		subWaitAsync();
	}

	protected virtual void loadTex(string load_path, Action<Texture2D> cb)
	{
		addWaitAsync();
		TextureMgr.loadAsync(load_path, cb, this);
	}

	protected virtual void loadTexCardIcon(int card_id, int arousalLevel, bool is_bg, Action<Texture2D> cb)
	{
		addWaitAsync();
		TextureMgr.loadCardIconAsync(card_id, arousalLevel, is_bg, cb, this);
	}

	protected virtual void loadTexCardIcon(proto.CardInfo cardInfo, int arousalLevel, Action<Texture2D> cb)
	{
		addWaitAsync();
		TextureMgr.loadCardIconAsync(cardInfo, arousalLevel, cb, this);
	}

	protected virtual void onLoadTex()
	{
		subWaitAsync();
	}

	protected virtual void create3DFX(string effect_key, Transform parent, float life_time, Action<GameObject> cb)
	{
		addWaitAsync();
		TSingleton<EffectMgr>.get().create3DAsync(effect_key, parent, life_time, cb);
	}

	protected virtual void create2DFX(string effect_key, Transform parent, float life_time, Action<GameObject> cb)
	{
		addWaitAsync();
		TSingleton<EffectMgr>.get().create2DAsync(effect_key, parent, life_time, cb);
	}

	protected virtual void create2DFX(string effect_key, Global.ANCHOR anchor, Global.LAYER layer, float life_time, Action<GameObject> cb)
	{
		addWaitAsync();
		TSingleton<EffectMgr>.get().create2DAsync(effect_key, anchor, layer, life_time, cb);
	}

	protected virtual void onCreateFX()
	{
		subWaitAsync();
	}
}
