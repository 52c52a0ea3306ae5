using UnityEngine;

/// <summary>
/// エフェクトの自動削除.
/// time が正なら経過時間で、0 ならパーティクルが全て終わった時点で GameObject を削除する.
/// 一時停止中は Unity の Update では進まず、EffectMgr のプロキシ更新(update)だけが時間を進める.
/// </summary>
public class AutoDestroyInspector : MonoBehaviour
{
	// 削除までの時間(秒). 0 以下はパーティクル終了待ち.
	public float time = 0.0f;

	private float m_elapsed = 0.0f;
	private bool m_pause = false;

	void Update()
	{
		if( m_pause ) {
			return;
		}
		update( Time.deltaTime );
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void update( float delta_time )
	{
		if( time > 0.0f ) {
			m_elapsed += delta_time;
			if( m_elapsed >= time ) {
				Destroy( gameObject );
			}
			return;
		}

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		for( int i = 0; i < particles.Length; ++i ) {
			if( particles[ i ] != null && particles[ i ].IsAlive() ) {
				return;
			}
		}
		Destroy( gameObject );
	}

	/// <summary>
	/// 一時停止.
	/// </summary>
	public void pause( bool pause )
	{
		m_pause = pause;
	}
}
