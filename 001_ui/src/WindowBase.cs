/*
 * Animates windows open and closed. Awake hooks the window to the input manager's popup-back
 * notice and to the scene manager's scene-change start, then runs Initialize. Open and Close set
 * isOpen at once, then run a coroutine found by name that plays the in or out clip and waits for
 * the Animation to stop. After that it fires the post callback and the OnOpened or OnClosed hook.
 * Subclasses customise through the Do* and On* hooks, and OnDestroy removes both subscriptions
 * before DoDestroy and destoroyCallback run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowBase : INSMonoBehaviour
{
	public event Action preOpenCallback = null;
	public event Action postOpenCallback = null;
	public event Action preCloseCallback = null;
	public event Action postCloseCallback = null;
	public event Action backKeyCallback = null;
	public event Action destoroyCallback = null;
	protected bool isInitialized = false;
	protected bool isBackButtonAutoClose = true;
	private bool m_open = false;
	public virtual bool isOpen  
	{ 
		get { return m_open; }
		private set { m_open = value; }
	}

	public virtual string InAnimationName()
	{
		return "Cmn_Pop_In_00";
	}
	
	public virtual string OutAnimationName()
	{
		return "Cmn_Pop_Out_00";
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
	
	protected virtual void Awake ()
	{
		InputMgr inputMgr = TSingleton<InputMgr>.Instance;
		inputMgr.m_notify_popup_back += OnNotifyBack;

		var simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
		simple_scene_mgr.rendition_s_start_callback += OnSceneChange;

		Initialize ();
	}

	protected override void OnDestroy() {
		InputMgr inputMgr = TSingleton<InputMgr>.Instance;
		inputMgr.m_notify_popup_back -= OnNotifyBack;

		var simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
		simple_scene_mgr.rendition_s_start_callback -= OnSceneChange;

		DoDestroy ();
		
		if(this.destoroyCallback != null)
		{
			this.destoroyCallback();
		}
		
		base.OnDestroy ();
	}

	/// <summary>
	/// Once DoInitialize has returned true, later calls return true at once; a false result leaves
	/// isInitialized clear, so the next call runs DoInitialize again.
	/// </summary>
	public bool Initialize()
	{
		if(isInitialized)
		{
			return true;
		}

		this.isOpen = false;

		if(!DoInitialize ())
		{
			return false;
		}

		this.isInitialized = true;
		return true;
	}

	virtual protected bool DoInitialize()
	{
		return true;
	}
	
	virtual protected void DoDestroy()
	{
		
	}

	public void Open()
	{
		if (isOpen)
		{
			return;
		}

		OnPreOpen();

		this.isOpen = true;
		// The object is activated before StartCoroutine, which Unity refuses on an inactive
		// object; stopping the close coroutine by name keeps an interrupted close from hiding the
		// window later.
		this.gameObject.SetActive(true);

		StopCoroutine("PlayCloseAnimation");
		StartCoroutine("PlayOpenAnimation");

	}
	
	public void Close()
	{
		if (!this.isOpen)
		{
			return;
		}

		OnPreClose();

		// isOpen drops before the out clip plays, so a second Close is ignored and Open can
		// interrupt the close.
		this.isOpen = false;

		StopCoroutine("PlayOpenAnimation");
		StartCoroutine("PlayCloseAnimation");
	}
	
	protected virtual void OnPreOpen()
	{
	}

	protected virtual void OnOpened()
	{
	}
	
	protected virtual  void OnPreClose()
	{
	}

	protected virtual  void OnClosed()
	{
	}
	
	private IEnumerator PlayOpenAnimation()
	{
		if(preOpenCallback != null)
		{
			preOpenCallback();
		}

		if(!string.IsNullOrEmpty(InAnimationName()))
		{
			gameObject.GetComponent<Animation>().Play(InAnimationName());
		}
		
		while(gameObject.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		
		if(postOpenCallback != null)
		{
			postOpenCallback();
		}
		
		OnOpened();
	}
	
	private IEnumerator PlayCloseAnimation()
	{
		if(preCloseCallback != null)
		{
			preCloseCallback();
		}

		if(!string.IsNullOrEmpty(OutAnimationName()))
		{
			gameObject.GetComponent<Animation>().Play(OutAnimationName());
		}
		
		while(gameObject.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		
		this.gameObject.SetActive(false);

		if(postCloseCallback != null)
		{
			postCloseCallback();
		}

		OnClosed();
	}

	virtual protected bool OnNotifyBack()
	{
		if(!isOpen)
		{
			return false;
		}

		DoNotifyBack ();

		if(this.backKeyCallback!=null)
		{
			this.backKeyCallback();
		}

		if(isBackButtonAutoClose)
		{
			Close ();
		}
		return true;
	}
	
	virtual protected void DoNotifyBack()
	{

	}

	/// <summary>
	/// This is registered in Awake, so the window is destroyed, whether shown or hidden, when the
	/// scene manager starts a scene change.
	/// </summary>
	protected void OnSceneChange()
	{
		Destroy(this.gameObject);
	}
}
