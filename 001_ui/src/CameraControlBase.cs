/*
 * Stores named camera poses (position, look-at target, aspect, field of view, near clip) and
 * applies them to the main camera owned by CameraMgr, either at once or by linear interpolation.
 * Poses come from addCameraPoint or from text assets parsed by loadCameraPoint. moveCameraPoint
 * builds a MovePoint that starts at the last applied pose. Each update call then advances it by
 * delta until the end pose is set and the end callback runs. CameraMgr calls onStart and onEnd
 * when this control becomes active or stops being active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CameraControlBase
{
	public class Point
	{
		public string name;

		public Vector3 camera_position;

		public Vector3 target_position;

		public Vector2 aspect;

		public float field_of_view;

		public float near_clip;

		/// <summary>
		/// New points start with both positions at the origin, a 4:3 aspect, an 80 degree field of
		/// view and a 0.3 near clip; loadCameraPoint overrides only the keys its file lists.
		/// </summary>
		public Point(string name)
		{
			this.name = name;
			this.camera_position = Vector3.zero;
			this.target_position = Vector3.zero;
			this.aspect = new Vector2(4f, 3f);
			this.field_of_view = 80f;
			this.near_clip = 0.3f;
		}
	}

	/// <summary>
	/// move_value holds the change per unit of time for every field, so a field of view going from
	/// 60 to 80 over a frame of 10 gives 2 per unit. moveCameraPoint only builds one when frame is
	/// above zero.
	/// </summary>
	public class MovePoint
	{
		public CameraControlBase.Point move_value;

		public CameraControlBase.Point start_point;

		public CameraControlBase.Point end_point;

		public float move_frame;

		public float update_frame;

		public Action end_callback;

		public MovePoint(CameraControlBase.Point start, CameraControlBase.Point end, float frame, Action cb)
		{
			this.start_point = start;
			this.end_point = end;
			this.move_frame = frame;
			this.update_frame = 0f;
			this.end_callback = cb;
			this.move_value = new CameraControlBase.Point(string.Empty);
			this.move_value.camera_position = (this.end_point.camera_position - this.start_point.camera_position) / this.move_frame;
			this.move_value.target_position = (this.end_point.target_position - this.start_point.target_position) / this.move_frame;
			this.move_value.aspect = (this.end_point.aspect - this.start_point.aspect) / this.move_frame;
			this.move_value.field_of_view = (this.end_point.field_of_view - this.start_point.field_of_view) / this.move_frame;
			this.move_value.near_clip = (this.end_point.near_clip - this.start_point.near_clip) / this.move_frame;
		}

		/// <summary>
		/// Adds delta to the elapsed total and writes start plus rate times elapsed into point; in
		/// the example above, elapsed 4 gives a field of view of 68. Once elapsed reaches
		/// move_frame, point is replaced by the end point object itself and true is returned, so
		/// the final pose is exact rather than accumulated.
		/// </summary>
		public bool getNextPoint(float delta, ref CameraControlBase.Point point)
		{
			this.update_frame += delta;
			if (this.move_frame <= this.update_frame)
			{
				point = this.end_point;
				return true;
			}
			point.camera_position = this.start_point.camera_position + this.move_value.camera_position * this.update_frame;
			point.target_position = this.start_point.target_position + this.move_value.target_position * this.update_frame;
			point.aspect = this.start_point.aspect + this.move_value.aspect * this.update_frame;
			point.field_of_view = this.start_point.field_of_view + this.move_value.field_of_view * this.update_frame;
			point.near_clip = this.start_point.near_clip + this.move_value.near_clip * this.update_frame;
			return false;
		}
	}

	protected CameraControlBase.Point m_point;

	protected CameraControlBase.MovePoint m_move_point;

	protected List<CameraControlBase.Point> m_camera_point_list = new List<CameraControlBase.Point>();

	public string camera_control_name
	{
		get;
		protected set;
	}

	public List<CameraControlBase.Point> camera_point_list
	{
		get
		{
			return this.m_camera_point_list;
		}
	}

	public virtual void initialize(string name)
	{
		this.camera_control_name = name;
	}

	/// <summary>
	/// Asks the loader to drop callbacks registered with this control as owner, which is how
	/// loadCameraPoint registers them.
	/// </summary>
	public virtual void release()
	{
		FileLoader instance = ServiceLocator<FileLoader>.Instance;
		if (instance != null)
		{
			instance.removeCallback(this);
		}
	}

	public virtual void update(float frame, float delta)
	{
		if (this.m_move_point != null)
		{
			this.updateCameraMovePoint(delta);
		}
	}

	/// <summary>
	/// MainCamera ignores position and look-at while its camera animation plays, yet m_point is
	/// still set, so the next move starts from this pose. A null point or a missing camera changes
	/// nothing.
	/// </summary>
	public virtual void setCameraPoint(CameraControlBase.Point point)
	{
		if (point == null)
		{
			return;
		}
		if (TSingleton<CameraMgr>.Instance == null)
		{
			return;
		}
		if (TSingleton<CameraMgr>.Instance.main_camera == null)
		{
			return;
		}
		MainCamera main_camera = TSingleton<CameraMgr>.Instance.main_camera;
		main_camera.setPosition(point.camera_position);
		main_camera.lookAtTargetPos(point.target_position);
		main_camera.setAspect(point.aspect);
		main_camera.setNearClip(point.near_clip);
		main_camera.setFOV(point.field_of_view);
		this.m_point = point;
	}

	/// <summary>
	/// On each early failure end_cb is still invoked before false is returned, so callers see
	/// completion even when nothing moves.
	/// </summary>
	public virtual bool moveCameraPoint(CameraControlBase.Point point, float frame, Action end_cb)
	{
		if (point == null)
		{
			if (end_cb != null)
			{
				end_cb();
			}
			return false;
		}
		if (TSingleton<CameraMgr>.Instance == null)
		{
			if (end_cb != null)
			{
				end_cb();
			}
			return false;
		}
		if (TSingleton<CameraMgr>.Instance.main_camera == null)
		{
			if (end_cb != null)
			{
				end_cb();
			}
			return false;
		}
		// A move still running is dropped after its end callback runs, even though the camera
		// never reached that move's end pose.
		if (this.m_move_point != null)
		{
			if (this.m_move_point.end_callback != null)
			{
				this.m_move_point.end_callback();
			}
			this.m_move_point = null;
		}
		// A positive frame interpolates from m_point, or from the camera's current pose if nothing
		// was applied yet. Zero or a negative frame applies the point at once and calls end_cb
		// before returning.
		if (0f < frame)
		{
			if (this.m_point == null)
			{
				this.m_point = this.createCameraPointNow();
			}
			this.m_move_point = new CameraControlBase.MovePoint(this.m_point, point, frame, end_cb);
		}
		else
		{
			this.setCameraPoint(point);
			if (end_cb != null)
			{
				end_cb();
			}
		}
		return true;
	}

	public bool moveCameraPoint(string name, float frame, Action end_cb)
	{
		CameraControlBase.Point cameraPoint = this.getCameraPoint(name);
		return this.moveCameraPoint(cameraPoint, frame, end_cb);
	}

	/// <summary>
	/// Each line of the text holds a key and comma-separated values: "cpos,x,y,z", "tpos,x,y,z",
	/// "aspect,w,h", "fov,v" or "near,v". Numbers are parsed with the invariant culture, so the
	/// decimal separator is a dot, and unknown keys are skipped. res_callback gets false when the
	/// loader returns no object.
	/// </summary>
	public void loadCameraPoint(string name, string res_name, Action<bool> res_callback)
	{
		ServiceLocator<FileLoader>.Instance.loadAsync(res_name, delegate(string loaded_name, UnityEngine.Object obj)
		{
			if (obj == null)
			{
				if (res_callback != null)
				{
					res_callback(false);
				}
				return;
			}
			CameraControlBase.Point point = new CameraControlBase.Point(name);
			TextAsset textAsset = obj as TextAsset;
			string[] lines = textAsset.text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				string[] fields = line.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				string key = fields[0];
				switch (key)
				{
				case "cpos":
					point.camera_position = new Vector3(float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[2], CultureInfo.InvariantCulture), float.Parse(fields[3], CultureInfo.InvariantCulture));
					break;
				case "tpos":
					point.target_position = new Vector3(float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[2], CultureInfo.InvariantCulture), float.Parse(fields[3], CultureInfo.InvariantCulture));
					break;
				case "aspect":
					point.aspect = new Vector2(float.Parse(fields[1], CultureInfo.InvariantCulture), float.Parse(fields[2], CultureInfo.InvariantCulture));
					break;
				case "fov":
					point.field_of_view = float.Parse(fields[1], CultureInfo.InvariantCulture);
					break;
				case "near":
					point.near_clip = float.Parse(fields[1], CultureInfo.InvariantCulture);
					break;
				}
			}
			this.addCameraPoint(point);
			if (res_callback != null)
			{
				res_callback(true);
			}
		}, this, 0, false);
	}

	/// <summary>
	/// An empty name is rejected. For a name already stored, only the camera and target positions
	/// are copied, and the stored aspect, field of view and near clip stay. Both the update and the
	/// append return true.
	/// </summary>
	public bool addCameraPoint(CameraControlBase.Point point)
	{
		if (point == null)
		{
			return false;
		}
		if (point.name.Length == 0)
		{
			return false;
		}
		CameraControlBase.Point cameraPoint = this.getCameraPoint(point.name);
		if (cameraPoint != null)
		{
			cameraPoint.camera_position = point.camera_position;
			cameraPoint.target_position = point.target_position;
		}
		else
		{
			this.m_camera_point_list.Add(point);
		}
		return true;
	}

	public CameraControlBase.Point getCameraPoint(string name)
	{
		for (int i = 0; i < this.m_camera_point_list.Count; i++)
		{
			if (this.m_camera_point_list[i].name == name)
			{
				return this.m_camera_point_list[i];
			}
		}
		return null;
	}

	public CameraControlBase.Point getCameraPoint(int index)
	{
		if (index < this.m_camera_point_list.Count)
		{
			return this.m_camera_point_list[index];
		}
		return null;
	}

	/// <summary>
	/// A look-at point cannot be read back from a transform, so the target is placed 10 units ahead
	/// along the camera's forward axis. Returns null when there is no camera.
	/// </summary>
	protected CameraControlBase.Point createCameraPointNow()
	{
		if (TSingleton<CameraMgr>.Instance == null)
		{
			return null;
		}
		if (TSingleton<CameraMgr>.Instance.main_camera == null)
		{
			return null;
		}
		MainCamera main_camera = TSingleton<CameraMgr>.Instance.main_camera;
		CameraControlBase.Point point = new CameraControlBase.Point("now");
		point.camera_position = main_camera.camera.transform.position;
		point.target_position = point.camera_position + main_camera.camera.transform.forward * 10f;
		point.aspect = main_camera.fov_convertor.base_aspect;
		point.field_of_view = main_camera.fov_convertor.field_of_view;
		point.near_clip = main_camera.camera.nearClipPlane;
		return point;
	}

	/// <summary>
	/// The move is cleared before its end callback runs, so a callback that starts a new move keeps
	/// that move. On the last step the end pose is applied before the callback.
	/// </summary>
	protected void updateCameraMovePoint(float delta)
	{
		CameraControlBase.Point point = new CameraControlBase.Point("now");
		bool nextPoint = this.m_move_point.getNextPoint(delta, ref point);
		this.setCameraPoint(point);
		if (nextPoint)
		{
			Action end_callback = this.m_move_point.end_callback;
			this.m_move_point = null;
			if (end_callback != null)
			{
				end_callback();
			}
		}
	}

	public virtual void onStart()
	{
	}

	public virtual void onEnd()
	{
	}
}
