/*
 * Singleton that owns the one MainCamera and a list of named camera controls, with at most one of
 * them active. initialize builds the camera root, addCameraControl registers controls and
 * setCameraControl picks one, and update forwards each tick only to the active control. release
 * ends the active control, releases every registered one, destroys the camera root and then
 * deletes the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraMgr : TSingleton<CameraMgr>
{
	private MainCamera m_main_camera;

	private List<CameraControlBase> m_camera_control_list = new List<CameraControlBase>();

	public MainCamera main_camera
	{
		get
		{
			return this.m_main_camera;
		}
	}

	public CameraControlBase camera_control
	{
		get;
		private set;
	}

	public bool initialize()
	{
		this.camera_control = null;
		return this.createMainCamera();
	}

	public void release()
	{
		if (this.camera_control != null)
		{
			this.camera_control.onEnd();
			this.camera_control = null;
		}
		while (0 < this.m_camera_control_list.Count)
		{
			this.m_camera_control_list[0].release();
			this.m_camera_control_list.RemoveAt(0);
		}
		if (this.m_main_camera != null)
		{
			UnityEngine.Object.Destroy(this.m_main_camera.gameObject);
			this.m_main_camera = null;
		}
		TSingleton<CameraMgr>.delete();
	}

	public void update(float frame, float delta)
	{
		if (this.camera_control != null)
		{
			this.camera_control.update(frame, delta);
		}
	}

	/// <summary>
	/// Rejects a null control or a name already registered and logs an error. Otherwise the control
	/// gets its name through initialize before it is listed.
	/// </summary>
	public bool addCameraControl(string name, CameraControlBase camera_control)
	{
		if (camera_control == null)
		{
			Dbg.LogError(string.Format("カメラ制御追加失敗!!!\n登録しようとした[{0}]のカメラ制御の中身がNULLです", name));
			return false;
		}
		if (this.getCameraControl(name) != null)
		{
			Dbg.LogError(string.Format("カメラ制御追加失敗!!!\n既に同じ名前[{0}]のカメラ制御が登録されています", name));
			return false;
		}
		camera_control.initialize(name);
		this.m_camera_control_list.Add(camera_control);
		return true;
	}

	/// <summary>
	/// If the removed control is active, its onEnd runs and the active slot is cleared, so update
	/// no longer reaches it.
	/// </summary>
	public void removeCameraControl(string name)
	{
		for (int i = 0; i < this.m_camera_control_list.Count; i++)
		{
			if (this.m_camera_control_list[i].camera_control_name == name)
			{
				if (this.camera_control != null && this.camera_control.camera_control_name == name)
				{
					this.camera_control.onEnd();
					this.camera_control = null;
				}
				this.m_camera_control_list[i].release();
				this.m_camera_control_list.RemoveAt(i);
				break;
			}
		}
	}

	public CameraControlBase getCameraControl(string name)
	{
		for (int i = 0; i < this.m_camera_control_list.Count; i++)
		{
			if (this.m_camera_control_list[i].camera_control_name == name)
			{
				return this.m_camera_control_list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The previous control gets onEnd before the new one gets onStart; picking the name already
	/// active runs both on the same object. An unknown name changes nothing and returns false.
	/// </summary>
	public bool setCameraControl(string name)
	{
		for (int i = 0; i < this.m_camera_control_list.Count; i++)
		{
			if (this.m_camera_control_list[i].camera_control_name == name)
			{
				if (this.camera_control != null)
				{
					this.camera_control.onEnd();
				}
				this.camera_control = this.m_camera_control_list[i];
				this.camera_control.onStart();
				return true;
			}
		}
		return false;
	}

	private bool createMainCamera()
	{
		GameObject cameraRoot = new GameObject("MainCameraRoot");
		this.m_main_camera = cameraRoot.AddComponent<MainCamera>();
		if (!this.m_main_camera.initialize())
		{
			UnityEngine.Object.Destroy(cameraRoot);
			this.m_main_camera = null;
			return false;
		}
		return true;
	}
}
