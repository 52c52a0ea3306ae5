/*
 * Each LateUpdate, points every moving particle of the attached ParticleSystem along its velocity.
 * The up vector comes from the upwards field or, when that is zero, from the object's up axis.
 * When rotation over lifetime is enabled without separate axes, a roll about the travel direction
 * is added from each particle's angular velocity.
 */
using UnityEngine;

namespace rhyme
{
		[RequireComponent(typeof(ParticleSystem))]
		[AddComponentMenu("rhyme/Particle Look At Velocity")]
		[ExecuteInEditMode]
		[DisallowMultipleComponent]
		public class ParticleLookAtVelocity : MonoBehaviour
		{
				public bool screwRotation = false;
				public Vector3 upwards = new Vector3 (0, 1, 0);
				private Transform _transform;
				ParticleSystem ps;
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[32];
		
				void Awake ()
				{
						_transform = transform;
						ps = GetComponent<ParticleSystem> ();
				}
		
				void LateUpdate ()
				{
						int i = ps.particleCount;
						if (particles == null || particles.Length < i) {
								particles = new ParticleSystem.Particle[i + 16];
						} 
						ParticleSystem.Particle[] parArray = particles;
						i = ps.GetParticles (parArray);
						Vector3 empty = new Vector3 (0, 0, 0);
						Vector3 Upwards = (upwards != empty) ? upwards : _transform.up;

						bool state;
						ParticleSystem.RotationOverLifetimeModule mod = ps.rotationOverLifetime;
						// state is true only for the single-axis rotation over lifetime case,
						// which selects the roll branches below.
						if (mod.enabled && (!mod.separateAxes)) {
								state = true;
						} else {
								state = false;
						}
		
						if (!state) {
								for (int j = 0; j < i; j++) {
										// Particles with zero velocity keep their rotation, since
										// there is no direction to look along.
										if ((parArray [j]).velocity != empty) {
												parArray [j].rotation3D = Quaternion.LookRotation ((parArray [j]).velocity, Upwards).eulerAngles;
										}
								}
						} else {
								Vector3 forward = new Vector3 (0, 0, 1);
								if (!screwRotation) {	
										for (int j = 0; j < i; j++) {
												if ((particles [j]).velocity != empty) {
														parArray [j].rotation3D = (Quaternion.LookRotation ((parArray [j]).velocity, Upwards) * Quaternion.AngleAxis (parArray [j].angularVelocity, forward)).eulerAngles;
												}
										}
								} else {
										for (int j = 0; j < i; j++) {
												if ((particles [j]).velocity != empty) {
														// Screw mode scales the roll by lifetime plus one;
														// for example, angular velocity 90 with lifetime 1
														// gives 180 degrees.
														parArray [j].rotation3D = (Quaternion.LookRotation ((parArray [j]).velocity, Upwards) * Quaternion.AngleAxis ((parArray [j].angularVelocity * (parArray [j].lifetime + 1.0f)), forward)).eulerAngles;
												}
										}
								}
						}
		
						ps.SetParticles (parArray, i);
				}
		}
}
