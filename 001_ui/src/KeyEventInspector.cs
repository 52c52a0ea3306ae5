/*
 * Fires the sound keys of an effect in time order as its clock advances. Keys are kept sorted,
 * m_time accumulates the deltas, and m_next_index marks the first key not yet fired. A played SE
 * is remembered under its ID, so a later play or stop of that ID releases it, and OnDestroy
 * releases any still held.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトに付くキーイベント(SE の再生・停止)を時間どおりに発動する.
/// loop_time が正ならその周期でキーを繰り返す. 一時停止中は Unity の Update では進まず、
/// EffectMgr のプロキシ更新(update)だけが時間を進める.
/// </summary>
public class KeyEventInspector : MonoBehaviour
{
	private List<KeyEvent> m_keyevent_list = new List<KeyEvent>();
	private float m_loop_time = 0.0f;
	private float m_degress_vol_ratio_overlay = 0.0f;
	private float m_time = 0.0f;
	private int m_next_index = 0;
	private bool m_pause = false;
	private bool m_auto_release = false;
	// 再生中の SE (キーパラメータの SE ID ごと)
	private Dictionary<int, SoundData2D> m_playing_se = new Dictionary<int, SoundData2D>();

	public void setLoopTime( float loop_time ) { m_loop_time = loop_time; }

	public void setDegressVolumeRatioOverlay( float ratio ) { m_degress_vol_ratio_overlay = ratio; }

	/// <summary>
	/// キー追加(発動時間順に並べる).
	/// </summary>
	public void addKeyEvent( KeyEvent key )
	{
		if( key == null ) {
			return;
		}
		int idx = m_keyevent_list.Count;
		// Walks back past later keys only, so a key whose time equals an existing one goes after
		// it: adding 1 to times 0,1,2 inserts at index 2.
		while( idx > 0 && m_keyevent_list[ idx - 1 ].time > key.time ) {
			--idx;
		}
		m_keyevent_list.Insert( idx, key );
	}

	/// <summary>
	/// 自動解放. true にするとループをやめ、今の周期の残りのキーだけを発動する.
	/// </summary>
	public void autoRelease( bool enable )
	{
		m_auto_release = enable;
	}

	public void pause( bool pause )
	{
		m_pause = pause;
	}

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
		m_time += delta_time;
		// A large delta can fire several keys in one call.
		while( m_next_index < m_keyevent_list.Count && m_keyevent_list[ m_next_index ].time <= m_time ) {
			fire( m_keyevent_list[ m_next_index ] );
			++m_next_index;
		}

		// ループ: 周期を越えたら最初のキーから
		if( !m_auto_release && m_loop_time > 0.0f && m_time >= m_loop_time ) {
			// Subtracting keeps the overshoot: with loop 2.0, a time of 2.3 becomes 0.3, and keys
			// up to 0.3 fire on the next call.
			m_time -= m_loop_time;
			m_next_index = 0;
		}
	}

	private void fire( KeyEvent key )
	{
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sound_mgr == null || key.param_list.Count <= 0 ) {
			return;
		}
		int se_id = key.param_list[ 0 ];
		switch( key.type ) {
		case KeyEvent.TYPE.SE_PLAY:
			// Releases the previous instance of this SE before its entry is overwritten.
			stopSE( sound_mgr, se_id );
			SoundData2D data = sound_mgr.playSE( se_id, 1.0f, m_degress_vol_ratio_overlay );
			if( data != null ) {
				m_playing_se[ se_id ] = data;
			}
			break;
		case KeyEvent.TYPE.SE_STOP:
			stopSE( sound_mgr, se_id );
			break;
		}
	}

	private void stopSE( SoundMgr sound_mgr, int se_id )
	{
		SoundData2D data;
		if( m_playing_se.TryGetValue( se_id, out data ) ) {
			m_playing_se.Remove( se_id );
			sound_mgr.registDestory( data );
		}
	}

	void OnDestroy()
	{
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sound_mgr == null ) {
			return;
		}
		// Releases SEs that no stop key reached.
		foreach( var data in m_playing_se.Values ) {
			sound_mgr.registDestory( data );
		}
		m_playing_se.Clear();
	}
}
