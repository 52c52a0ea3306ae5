using UnityEngine;

/// <summary>
/// パーティクル停止で削除.
/// Destroys its GameObject once none of the particle systems on it or its children is alive.
/// Setting is_stop stops their emission, so a looping effect dies out and is then removed.
/// </summary>
public class ParticleStopToDestroy : MonoBehaviour
{
	// true: 放出を止めて、消え終わったら削除する.
	public bool is_stop = false;

	private bool m_stopped = false;

	void Update()
	{
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

		if( is_stop && !m_stopped ) {
			m_stopped = true;
			for( int i = 0; i < particles.Length; ++i ) {
				if( particles[ i ] != null ) {
					particles[ i ].Stop();
				}
			}
		}

		for( int i = 0; i < particles.Length; ++i ) {
			if( particles[ i ] != null && particles[ i ].IsAlive() ) {
				return;
			}
		}
		Destroy( gameObject );
	}
}
