/*
 * Offsets the local position from its Awake value by ratio times move_range, horizontal on x and
 * vertical on y; e.g. ratio 0.5 with range 40 shifts it 20 units.
 */
using UnityEngine;

public class BackGroundMoveControl : BackGroundControlBase {
	private Vector3 base_position = Vector3.zero;

	[SerializeField]
	private Vector2 move_range = Vector2.zero;

	protected override void Awake(){
		base.Awake ();

		base_position = this.transform.localPosition;
	}

	public override void UpdateBackGround(float vertical_ratio, float horizon_ratio){
		this.transform.localPosition = new Vector3 (base_position.x + horizon_ratio * move_range.x, base_position.y + vertical_ratio * move_range.y, base_position.z);
	}
}
