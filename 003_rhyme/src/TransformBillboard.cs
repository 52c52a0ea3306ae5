/*
 * Each LateUpdate, turns the object either to face the screen plane or toward the camera's
 * position, once the base class has resolved a target camera.
 */
using UnityEngine;

namespace rhyme
{
		[DisallowMultipleComponent]
		[AddComponentMenu("rhyme/Transform Billboard")]
		public class TransformBillboard : TransformModifierBase
		{
				public enum LookAtTarget
				{
						Screen,	
						Camera,
				}
				public LookAtTarget lookAtTarget = LookAtTarget.Screen;

				public override void ResetTransform ()
				{
						// Rotation is reset only if a camera was acquired, and clearing the camera
						// makes the next LateUpdate resolve one again.
						if (targetCamera != null) {
								_transform.localRotation = Quaternion.identity;
								targetCamera = null;
						}
				}

				//billboard
				void LateUpdate ()
				{
						SetupTargetCamera ();
						if (targetCamera == null) {
								return;
						}

						if (lookAtTarget == LookAtTarget.Screen) {
								_transform.LookAt (_transform.position - targetCameraTransform.forward);
						} else if (lookAtTarget == LookAtTarget.Camera) {
								Vector3 pos = targetCameraTransform.position;
								if (Vector3.SqrMagnitude (pos - _transform.position) > 0) {
										_transform.LookAt (pos);
								}
						}
				}
		}
}
