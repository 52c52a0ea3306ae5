/*
 * Rotates the object away from its Awake-time world Euler angles: the vertical ratio times
 * rotate_range.x tilts about x, and the horizontal ratio times rotate_range.y turns about y.
 */
using UnityEngine;

public class BackGroundRotateControl : BackGroundControlBase{
	private Vector3 base_rotation = Vector3.zero;

	[SerializeField]
	private Vector2 rotate_range = Vector2.zero;

	protected override void Awake(){
		base.Awake ();

		base_rotation = this.transform.eulerAngles;
	}

	public override void UpdateBackGround(float vertical_ratio, float horizon_ratio){
		this.transform.eulerAngles = new Vector3 (base_rotation.x + vertical_ratio * rotate_range.x, base_rotation.y + horizon_ratio * rotate_range.y, base_rotation.z );
	}
}
