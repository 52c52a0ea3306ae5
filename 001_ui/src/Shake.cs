using UnityEngine;

/// <summary>
/// 振動
/// </summary>
public struct Shake
{
	public enum MODE
	{
		ONCE,		// 一定時間振動
		LOOP,		// ループ
	}

	public float v;		// 振動の大きさ
	public float f;		// 周波数
	public float t;		// 目標時間
	public float ct;	// 経過時間
	public MODE mode;	// 動作モード

	/// <summary>
	/// 初期化
	/// </summary>
	public void init( float v, float f, float t, float ct = 0.0f, MODE mode = MODE.ONCE )
	{
		this.v = v;
		this.f = f;
		this.t = t;
		if( this.t < 0.0f )
		{
			this.t = 0.0f;
		}
		this.ct = ct;
		if( this.ct < 0.0f )
		{
			this.ct = 0.0f;
		}
		this.mode = mode;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void reset()
	{
		init( 0.0f, 0.0f, 0.0f, 0.0f, MODE.ONCE );
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="time">経過時間</param>
	public void update( float time )
	{
		// A t of 0 or less marks the shake unused: update does nothing, getValue returns 0 and t
		// is never divided by.
		if( isValid() == false )
		{
			return;
		}

		if( isLoop() == false )
		{
			ct = Mathf.Clamp( ct + time, 0.0f, t );
		}
		else
		{
			// ループ
			ct += time;
			while( ct >= t )
			{
				ct -= t;
			}
		}
	}

	/// <summary>
	/// 振動の計算
	/// </summary>
	/// <returns>値</returns>
	public float getValue()
	{
		if( isValid() == false )
		{
			return 0.0f;
		}

		// Amplitude falls linearly from v to 0 over t while oscillating f times per second.
		// Example: v = 2, f = 10, t = 1, ct = 0.025 gives 2 * 0.975 * 1 = 1.95.
		return( v * ( 1.0f - ct / t ) * Mathf.Sin( 2.0f * Mathf.PI * f * ct ) );
	}

	/// <summary>
	/// 有効か
	/// </summary>
	public bool isValid()
	{
		return( ( t > 0.0f ) ? true : false );
	}

	/// <summary>
	/// 再生終了しているか
	/// </summary>
	public bool isEnd()
	{
		if( isLoop() )
		{
			return false;
		}

		return( ( ct >= t ) ? true : false );
	}

	/// <summary>
	/// ループ動作中か
	/// </summary>
	public bool isLoop()
	{
		return( ( mode == MODE.LOOP ) ? true : false );
	}
}
