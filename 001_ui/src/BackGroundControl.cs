/*
 * Offsets background and aura objects from their starting pose every frame, using two ratios, one
 * vertical and one horizontal. Start resets both ratios to 0 and has each control list record its
 * objects' starting rotation or position. Each Update first clamps both ratios to their min/max.
 * It then rebuilds every object's rotation or position as that stored base plus ratio times range,
 * so the result never drifts from the base. Z always keeps its base value.
 */
using UnityEngine;

/// <summary>
/// ガチャシーン背景コントロール.
/// </summary>
public class BackGroundControl : INSMonoBehaviour
{

	/// <summary>
	/// オブジェクト情報.
	/// </summary>
	[System.Serializable]
	public class ObjectInfo
	{
		public GameObject obj;										//!< オブジェクト情報.
		/// <summary>
		/// Not saved with the scene: Init fills it at Start, and every frame adds offsets to it. It
		/// holds euler angles for rotate entries and world position for move entries.
		/// </summary>
		[System.NonSerialized]
		public Vector3 base_value = Vector3.zero;	//!< 開始時オブジェクトの回転度あるいは座標情報
	}

	/// <summary>
	/// 回転コントロール情報.
	/// </summary>
	[System.Serializable]
	class RotateControlInfo
	{
		public ObjectInfo[] obj_list;								//!オブジェクト情報配列.
		/// <summary>
		/// Degrees added at ratio 1: x is scaled by the vertical ratio and y by the horizontal
		/// ratio.
		/// </summary>
		public Vector2 rotate_range = Vector2.zero;					//!回転度の幅(X or Y).

		/// <summary>
		/// オブジェクトの開始時回転度を保持する.
		/// </summary>
		public void Init()
		{
			if(obj_list != null)
			{
				foreach(ObjectInfo info in obj_list)
				{
					if(info.obj != null)
					{
						info.base_value = info.obj.transform.eulerAngles;
					}
				}
			}
		}
	}

	/// <summary>
	/// 座標移動コントロール情報.
	/// </summary>
	[System.Serializable]
	class MoveControlInfo
	{
		public ObjectInfo[] obj_list;								//!オブジェクト情報配列.
		/// <summary>
		/// Distance added at ratio 1, crossed against rotation: x is scaled by the horizontal ratio
		/// and y by the vertical ratio.
		/// </summary>
		public Vector2 move_range = Vector2.zero;					//!移動幅(X or Y)
		
		/// <summary>
		/// オブジェクトの開始時座標を保持する.
		/// </summary>
		public void Init()
		{
			if(obj_list != null)
			{
				foreach(ObjectInfo info in obj_list)
				{
					if(info.obj != null)
					{
						info.base_value = info.obj.transform.position;
					}
				}
			}
		}

	}

	/// <summary>
	/// 割合情報.
	/// </summary>
	[System.Serializable]
	class RatioInfo
	{
		public float ratio;		//!割合
		public float min = -1;	//!割合最小値
		public float max = 1;	//!割合最大値

		/// <summary>
		/// 割合を範囲内に収める.
		/// </summary>
		public void Clamp()
		{
			// With the defaults -1 and 1, a ratio of 1.5 becomes 1 and -3 becomes -1, so offsets
			// never exceed the full range.
			ratio = Mathf.Clamp(ratio, min, max);
		}
	}

	[SerializeField] RotateControlInfo[] rotate_control_list;	//!背景とオーラの回転情報.
	[SerializeField] MoveControlInfo[] move_control_list;		//!背景の移動情報.

	[SerializeField] RatioInfo vartical_ratio;					//!縦への移動割合.
	[SerializeField] RatioInfo horizonal_ratio;					//!横への移動割合.

	void Start()
	{
		// Zero ratios make the first frame place every object exactly at its recorded base.
		vartical_ratio.ratio = 0;
		horizonal_ratio.ratio = 0;

		//背景とオーラの回転情報を初期化.
		foreach(RotateControlInfo info in rotate_control_list)
		{
			info.Init();
		}

		//背景の移動情報を初期化.
		foreach(MoveControlInfo info in move_control_list)
		{
			info.Init();
		}
	}

	void Update()
	{
		UpdateBackGround();
	}

	/// <summary>
	/// 背景を更新(ガチャシーンの画面変更時).
	/// </summary>
	void UpdateBackGround()
	{
		vartical_ratio.Clamp();
		horizonal_ratio.Clamp();

		//背景とオーラの回転情報を更新.
		foreach(RotateControlInfo rotate_info in rotate_control_list)
		{
			if(rotate_info.obj_list != null)
			{
				foreach(ObjectInfo obj_info in rotate_info.obj_list)
				{
					if(obj_info.obj != null)
					{
						// Example: base x 10°, vertical ratio 0.5, rotate_range.x 20 gives x = 10
						// + 0.5 × 20 = 20°; y works the same way with the horizontal ratio.
						obj_info.obj.transform.eulerAngles = new Vector3(obj_info.base_value.x + vartical_ratio.ratio * rotate_info.rotate_range.x, obj_info.base_value.y + horizonal_ratio.ratio * rotate_info.rotate_range.y, obj_info.base_value.z);
					}
				}
			}
		}

		//背景の移動情報を更新.
		foreach(MoveControlInfo move_info in move_control_list)
		{
			if(move_info.obj_list != null)
			{
				foreach(ObjectInfo obj_info in move_info.obj_list)
				{
					if(obj_info.obj != null)
					{
						// Horizontal drives position x and vertical drives position y, the reverse
						// of the rotation pairing above.
						obj_info.obj.transform.position = new Vector3(obj_info.base_value.x + horizonal_ratio.ratio * move_info.move_range.x, obj_info.base_value.y + vartical_ratio.ratio * move_info.move_range.y, obj_info.base_value.z);
					}
				}
			}
		}
	}

}
