// Stand-in for the Live2D sample app classes the navi model builds on (BaseModelUnity, LAppView, LAppDefine, FileManager); draws nothing.
using System;
using System.Collections.Generic;
using live2d;
using live2d.framework;

public static class LAppDefine
{
	public const bool DEBUG_LOG = false;
	public const bool DEBUG_DRAW_HIT_AREA = false;

	// Motion priorities, lowest to highest.
	public const int PRIORITY_NONE = 0;
	public const int PRIORITY_IDLE = 1;
	public const int PRIORITY_NORMAL = 2;
	public const int PRIORITY_FORCE = 3;
}

// The model component: model, matrix, motion managers, blink, pose and physics, and the drag and
// tilt inputs the view feeds in.
public class BaseModelUnity : UnityEngine.MonoBehaviour
{
	protected const string PARAM_ANGLE_X = "PARAM_ANGLE_X";
	protected const string PARAM_ANGLE_Y = "PARAM_ANGLE_Y";
	protected const string PARAM_ANGLE_Z = "PARAM_ANGLE_Z";
	protected const string PARAM_BODY_X = "PARAM_BODY_X";
	protected const string PARAM_BREATH = "PARAM_BREATH";
	protected const string PARAM_EYE_BALL_X = "PARAM_EYE_BALL_X";
	protected const string PARAM_EYE_BALL_Y = "PARAM_EYE_BALL_Y";
	protected const string PARAM_MOUTH_OPEN_Y = "PARAM_MOUTH_OPEN_Y";

	protected Live2DModelUnity live2DModel;
	protected L2DModelMatrix modelMatrix;
	protected L2DMotionManager mainMotionManager = new L2DMotionManager();
	protected L2DMotionManager expressionManager = new L2DMotionManager();
	protected Dictionary<string, AMotion> expressions = new Dictionary<string, AMotion>();
	protected L2DEyeBlink eyeBlink;
	protected L2DPhysics physics;
	protected L2DPose pose;

	protected bool initialized;
	protected bool updating;
	protected bool lipSync;
	protected float lipSyncValue;
	protected long startTimeMSec = UtSystem.getUserTimeMSec();

	// Drag follows its target a step each update; tilt is set by the view.
	protected float dragX;
	protected float dragY;
	protected float accelX;
	private float m_drag_target_x;
	private float m_drag_target_y;

	// The collider last touched on this model; the touch code clears it.
	protected UnityEngine.Collider lastHitCollider;

	public bool isLoading
	{
		get { return updating; }
	}

	public virtual void initModel()
	{
		startTimeMSec = UtSystem.getUserTimeMSec();
	}

	public Live2DModelUnity getLive2DModel()
	{
		return live2DModel;
	}

	public bool isInitialized()
	{
		return initialized;
	}

	public void setInitialized(bool v)
	{
		initialized = v;
	}

	public bool isUpdating()
	{
		return updating;
	}

	public void setLipSync(bool v)
	{
		lipSync = v;
	}

	public void setDrag(float x, float y)
	{
		m_drag_target_x = x;
		m_drag_target_y = y;
	}

	public void setAccel(float x, float y, float z)
	{
		accelX = x;
	}

	protected virtual void Awake()
	{
		initModel();
	}

	// Drag eases toward its target: a tenth of the way each update.
	protected virtual void Update()
	{
		dragX += (m_drag_target_x - dragX) * 0.1f;
		dragY += (m_drag_target_y - dragY) * 0.1f;
	}
}

// Turns touches and device tilt into the model's drag and tilt. Screen positions map to -1..1.
public class LAppView
{
	private readonly BaseModelUnity m_model;
	private bool m_accel_on;

	public LAppView(BaseModelUnity model, UnityEngine.Transform transform)
	{
		m_model = model;
	}

	public void startAccel()
	{
		m_accel_on = true;
	}

	public void setupView(float width, float height) { }

	public void update(UnityEngine.Vector3 acceleration)
	{
		if (m_accel_on) m_model.setAccel(acceleration.x, acceleration.y, acceleration.z);
	}

	public void OnMouseDown_exe(UnityEngine.Vector3 pos, int touchCount)
	{
		drag(pos);
	}

	public void OnMouseDrag_exe(UnityEngine.Vector3 pos, int touchCount)
	{
		drag(pos);
	}

	public void OnMouseUp_exe(UnityEngine.Vector3 pos)
	{
		m_model.setDrag(0, 0);
	}

	private void drag(UnityEngine.Vector3 pos)
	{
		float w = UnityEngine.Screen.width;
		float h = UnityEngine.Screen.height;
		if (w <= 0 || h <= 0) return;
		m_model.setDrag(Math.Max(-1f, Math.Min(1f, pos.x / w * 2 - 1)), Math.Max(-1f, Math.Min(1f, pos.y / h * 2 - 1)));
	}
}

// Loads the model's files as text assets from the application's resources; the callback runs at once.
public static class FileManager
{
	private static UnityEngine.TextAsset load(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		return UnityEngine.Resources.Load<UnityEngine.TextAsset>(path);
	}

	public static void loadTextAssetAsync(string path, Action<UnityEngine.TextAsset> callback)
	{
		callback(load(path));
	}

	public static void openAsync(string path, Action<string, object> callback)
	{
		callback(path, load(path));
	}

	public static void loadAssetsMotionAsync(string path, Action<AMotion> callback)
	{
		UnityEngine.TextAsset asset = load(path);
		callback((asset == null) ? null : Live2DMotion.loadMotion(asset.bytes));
	}
}
