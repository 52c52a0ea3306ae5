/*
 * Wraps a battle cut-in prefab as a script variable, so script commands can create it, load a
 * character image into it, and play its fade, slide, end-effect and voice animations. "Create"
 * builds the prefab asynchronously under the center anchor, and the callback stores its BurstCutin
 * component. Every later command checks isValid, so each one returns false until that callback has
 * found the component. Any command not handled here falls through to the GameObject base class.
 */
using UnityEngine;

public class ScriptorVariableBurstCutin : ScriptorVariableGameObject
{
	private BurstCutin burstCutin;

	// -------------------------------------------------
	
	public ScriptorVariableBurstCutin(GameObject _value = null, bool _independence = false)
		: base(null, false)
	{
		setGameObject(_value);

		m_independence = _independence;
	}

	/// <summary>
	/// Runs the base release first, then destroys the cut-in's GameObject and clears the reference
	/// so that isValid turns false.
	/// </summary>
	public override void release()
	{
		base.release();

		if(burstCutin != null)
		{
			UnityEngine.Object.Destroy(burstCutin.gameObject);
			burstCutin = null;
		}
	}

	public override bool isValid()
	{
		return base.isValid() && burstCutin != null;
	}

	public override TYPE getType()
	{
		return TYPE.UI;
	}

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		// 作成
		if(_command.CompareTo("Create") == 0)
		{
			create2DObject
			("Battle_BurstCutin", Global.getAnchor(Global.ANCHOR.C).transform, (_newobj)=>{
				// onCreateObject runs before the null check, so it is called even when the prefab
				// could not be created.
				onCreateObject();
				if(_newobj == null)
					return;	// エラー

				setGameObject(_newobj);
				m_independence = true;

				burstCutin = _newobj.GetComponent<BurstCutin>();

				// When the prefab lacks a BurstCutin component, the object is destroyed and
				// burstCutin stays null. Every later command then fails its isValid check.
				if(burstCutin == null)
				{
					UnityEngine.Object.Destroy(_newobj);

					return;	// 処理なし
				}
			});
			// Returns true right away, even though the object may not exist until the callback
			// runs.
			return true;
		}
		// 表示
		else if(_command.CompareTo("Show") == 0)
		{
			if(isValid() == false)
				return false;

			burstCutin.PlayFadeIn();
			return true;
		}
		// 終了
		else if(_command.CompareTo("Close") == 0)
		{
			if(isValid() == false)
				return false;

			burstCutin.PlayFadeOut();
			return true;
		}
		// 画像の差し替え
		else if(_command.CompareTo("LoadImage") == 0)
		{
			if(isValid() == false)
				return false;

			// The arguments are popped in this order: character id, image type, speed, start X,
			// end X.
			ScriptorVariableInt _charaId = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt _burstImageType = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt _speed = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt _startPosX = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt _endPosX = _src.popScriptValue<ScriptorVariableInt>();

			//	ロード完了までウェイトをはさむ
			addWaitAsync();

			// The completion callback makes the same onCreateObject call that the Create callback
			// makes, which pairs it with the addWaitAsync above.
			burstCutin.LoadImage( _charaId.getInt(), _burstImageType.getInt(), _speed.getInt(), _startPosX.getInt(), _endPosX.getInt(), () => {
				onCreateObject();
			});

			return true;
		}
		else if(_command.CompareTo("PlayIn") == 0)
		{
			if(isValid() == false)
				return false;

			burstCutin.PlaySlideIn();
			return true;
		}
		// 終了
		else if(_command.CompareTo("PlayOut") == 0)
		{
			if(isValid() == false)
				return false;

			burstCutin.PlaySlideOut();
			return true;
		}
		else if(_command.CompareTo("PlaySlideEndEffect") == 0)
		{
			if(isValid() == false)
				return false;

			burstCutin.PlaySlideEndEffect();
			return true;
		}
		else if(_command.CompareTo("PlayVoice") == 0)
		{
			if(isValid() == false)
				return false;

			ScriptorVariableNumber _volume = _src.popScriptValue<ScriptorVariableNumber>();

			// When no volume argument is given, the voice plays at 1.0.
			burstCutin.PlayVoice(_volume != null ? _volume.getFloat() : 1.0f);
			return true;
		}
		
		return base.execCommand(_src, _command);
	}
}
