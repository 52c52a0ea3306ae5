/*
 * Base for components that move or rotate their transform relative to a camera. It caches the
 * transform, resolves the camera through a replaceable static hook and calls ResetTransform when
 * the component is disabled.
 */
using UnityEngine;

namespace rhyme
{
		public abstract class TransformModifierBase : MonoBehaviour
		{
				[System.NonSerialized]
				public Camera targetCamera;
				protected Transform _transform;
				protected Transform targetCameraTransform;
		
				public static System.Func<TransformModifierBase, Camera> GetTargetCamera = DefaultGetTargetCamera;
				public static Camera DefaultGetTargetCamera (TransformModifierBase c)
				{
						return Camera.main;
				}
				/// <summary>
				/// Returns true only on the call that newly acquires a camera, and false when one
				/// is already set or none is found.
				/// </summary>
				protected bool SetupTargetCamera ()
				{
						if (targetCamera == null) {
								if (GetTargetCamera != null) {
										targetCamera = GetTargetCamera (this);
								}
								if (targetCamera != null) {
										targetCameraTransform = targetCamera.transform;
										return true;
								}
						}
						return false;
				}

				protected virtual void Awake ()
				{
						_transform = transform;
				}
		
				protected virtual void OnDisable ()
				{
						ResetTransform ();
				}
		
				public abstract void ResetTransform ();
		}
}
