/*
 * Offsets the object's local position from a captured base position by shiftDistance, either
 * toward the camera's position or opposite the camera's forward direction. The base is captured
 * the first time a camera is acquired. ResetTransform restores the base and clears the camera, so
 * the next enable captures the base again.
 */
using UnityEngine;

namespace rhyme
{
		[DisallowMultipleComponent]
		[AddComponentMenu("rhyme/Transform Z Shift")]
		public class TransformZShift : TransformModifierBase
		{
				public enum ShiftTarget
				{
						Camera,
						Screen,
				}
				public ShiftTarget shiftTarget;
				public float shiftDistance = 0.25f;
		
				[System.NonSerialized]
				public Vector3 basePosition;
				private bool enableBasePosition = false;
								
				public override void ResetTransform ()
				{
						if (enableBasePosition) {
								enableBasePosition = false;
								_transform.localPosition = basePosition;
						}

						targetCamera = null;
				}

				void OnEnable ()
				{
						// Calling Update here applies the shift as soon as the component is
						// enabled.
						Update ();
				}

				void Update ()
				{
						if (SetupTargetCamera ()) {
								// The base is captured only once while the flag is set, so a later
								// shifted position is never taken as the base.
								if (!enableBasePosition) {
										enableBasePosition = true;
										basePosition = _transform.localPosition;
								}
						}
						if (targetCamera == null) {
								return;
						}

						Vector3 globalForwardDirection;
						if (shiftTarget == ShiftTarget.Camera) {
								//ローカル-ワールド-平行移動-ローカル・・・ちょっと回りくどい
								_transform.localPosition = basePosition;
								globalForwardDirection = (targetCameraTransform.position - _transform.position);
								globalForwardDirection.Normalize ();
						} else {//Screen
								globalForwardDirection = -targetCameraTransform.forward;
						}
						// The world direction is turned into the parent's axes and scaled; e.g.
						// shiftDistance 0.25 puts the object 0.25 local units from basePosition
						// toward the camera.
						_transform.localPosition = (_transform.parent != null ? _transform.parent.InverseTransformDirection (globalForwardDirection) : globalForwardDirection) * shiftDistance + basePosition;
				}
		}
}
