/*
 * Scales this object's x and y by the orthographic size of the scene's UICamera camera and keeps z
 * unchanged. Awake records the starting scale, so each updateScale call multiplies that base and
 * does not compound. For example, a base x of 2 with size 1.5 gives 3. The camera is found with
 * FindObjectOfType the first time it is needed and then cached.
 */
using UnityEngine;
using ui.common;

public class FitScreenScale : INSMonoBehaviour
{
	private UICamera m_ui_camera = null;

	private UICamera ui_camera
	{
		get
		{
			if (m_ui_camera == null)
				m_ui_camera = FindObjectOfType(typeof(UICamera)) as UICamera;
			return m_ui_camera;
		}
	}

	private Camera m_ui_camera_camera = null;

	private Camera ui_camera_camera
	{
		get
		{
			// Stays null until a UICamera exists, so updateScale does nothing until then.
			if (m_ui_camera_camera == null && ui_camera != null)
				m_ui_camera_camera = m_ui_camera.GetComponent<Camera>();
			return m_ui_camera_camera;
		}
	}

	private Vector2 base_size = Vector2.zero;

	void Awake()
	{
		base_size = new Vector2(transform.localScale.x, transform.localScale.y);
	}

	// Use this for initialization
	void Start()
	{
		updateScale();
	}

	public void updateScale ()
	{
		if (ui_camera_camera != null)
		{
			transform.localScale = new Vector3 (
				base_size.x * m_ui_camera_camera.orthographicSize,
				base_size.y * m_ui_camera_camera.orthographicSize,
				transform.localScale.z);
		}
	}

}
