/*
 * Script variable wrapping a touch-screen UI object. setGameObject caches its TouchScreen
 * component and deactivates the object. "Show" activates the object and calls show, while "Close"
 * calls close. isWait blocks the script while the object is inactive or the component reports
 * Closing.
 */
using UnityEngine;

public class ScriptorVariableTouchScreen : ScriptorVariableGameObject
{	
	private ui.common.TouchScreen m_touchscreen;

	// -------------------------------------------------
	
	public ScriptorVariableTouchScreen(GameObject _value, bool _independence = false)
		: base(null, false)
	{
		setGameObject(_value);
		m_independence = _independence;
	}

	// -------------------------------------------------
	// get / set

	public override TYPE getType()
	{
		return TYPE.TOUCH_SCREEN;
	}

	public override void setGameObject(GameObject _value)
	{
		base.setGameObject(_value);

		if(isValid() == false)
			return;

		// This override also runs from the constructor, so the component is cached and the object
		// hidden as soon as the variable is built.
		m_touchscreen = m_val.GetComponent<ui.common.TouchScreen>();
		m_val.SetActive(false);
	}
	
	// -------------------------------------------------

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		if(_command.CompareTo("Show") == 0)
		{
			if(isValid() == false)
				return false;

			m_val.SetActive(true);
			m_touchscreen.show();

			return true;
		}
		else if(_command.CompareTo("Close") == 0)
		{
			if(isValid() == false)
				return false;

			m_touchscreen.close();

			return true;
		}

		return base.execCommand(_src, _command);
	}


	public override bool isWait()
	{
		if(isValid() == false)
			return false;

		// Because setGameObject deactivates the object, isWait keeps returning true until Show
		// activates it.
		if(m_val.activeSelf == false)
			return true;

		return m_touchscreen.Closing;
	}
}
