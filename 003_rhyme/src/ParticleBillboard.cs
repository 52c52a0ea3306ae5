/*
 * Turns each live particle of the attached ParticleSystem to face whichever camera is about to
 * render it. Before each render, particles are copied into a reused buffer, given a 3D rotation
 * from the current camera and written back, so the facing follows each camera in turn.
 */
using UnityEngine;

namespace rhyme
{
		[AddComponentMenu("rhyme/Particle Billboard")]
		[RequireComponent(typeof(ParticleSystem))]
		[ExecuteInEditMode]
		[DisallowMultipleComponent]
		public class ParticleBillboard : MonoBehaviour
		{
				public bool enableRotateZ = false;
				ParticleSystem ps;
				/// <summary>
				/// Reused particle buffer that grows to the particle count plus 16 when too small;
				/// for example, 40 particles with 32 slots gives 56.
				/// </summary>
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[32];
				public Camera target_cam;

				void Awake ()
				{
						ps = GetComponent<ParticleSystem> ();
				}
		
				void OnWillRenderObject ()
				{
						int i = ps.particleCount;
						if (particles == null || particles.Length < i) {
								particles = new ParticleSystem.Particle[i + 16];
						} 
						ParticleSystem.Particle[] parArray = particles;
						i = ps.GetParticles (parArray);
			
						Transform trans_cache = Camera.current.transform;
						target_cam = Camera.current;

						if (!enableRotateZ) {
								Quaternion rotation = Quaternion.LookRotation (-trans_cache.forward, trans_cache.up);
								Vector3 eulerAngles = rotation.eulerAngles;
								for (int j = 0; j < i; j++) {
										parArray [j].rotation3D = eulerAngles;
								}
						} else {
								Vector3 forward = new Vector3 (0, 0, 1);
								Quaternion rotation = Quaternion.LookRotation (-trans_cache.forward, trans_cache.up);
								for (int j = 0; j < i; j++) {
										// Keeps each particle's existing Z angle as a roll about
										// the facing direction.
										parArray [j].rotation3D = (rotation * Quaternion.AngleAxis (parArray [j].rotation3D.z, forward)).eulerAngles;				
								}
						}
						ps.SetParticles (parArray, i);	
				}
		}
}
