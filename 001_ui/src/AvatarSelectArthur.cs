/*
 * Radio group of arthur buttons: notifyClickBtn moves the selected look from the old button to the
 * new one and reports the new arthur to the Avatar scene, and setArthur selects by type through
 * the same path. CurrentArthur is NULL while nothing is selected.
 */
using UnityEngine;

public class AvatarSelectArthur : UI_InOutObject
{
	[SerializeField]
	private AvatarSelectArthurBtn[] m_btns;


	//--------

	private AvatarSelectArthurBtn 	m_select_btn;
	private Avatar                  m_scene_base;

	//------

	public ARTHUR_TYPE CurrentArthur
	{
		get 
        { 
            return m_select_btn != null ? m_select_btn.ArthurType : ARTHUR_TYPE.NULL; 
        }
	}

	protected override void Awake()
	{
		base.Awake();

		for(int i = 0; i < m_btns.Length; ++i)
		{
			m_btns[i].initialize(this);
		}
	}

    public void initialize(Avatar scene)
    {
        m_scene_base = scene;
    }

	public void setArthur(ARTHUR_TYPE arthur)
	{
		for(int i = 0; i < m_btns.Length; ++i)
		{
			if(m_btns[i].ArthurType == arthur)
			{
                notifyClickBtn(m_btns[i]);
				break;
			}
		}

	}

	public void notifyClickBtn(AvatarSelectArthurBtn btn)
	{
		// Clicking the current button again does nothing, so the scene is not notified twice.
		if(m_select_btn == btn) return;

		if(m_select_btn != null)
		{
            m_select_btn.select(false);
		}
        if (btn != null)
        {
            btn.select(true);
        }

        m_select_btn = btn;

        if(m_scene_base != null)
        {
            m_scene_base.notifySelectArhur(CurrentArthur);
        }
	}

}
