using UnityEngine;

/// <summary>
/// 線形補間
/// </summary>
public struct Lerp
{
	public enum MODE
	{
		ONCE,		// 一定時間動作
		LOOP,		// ループ
		PINGPONG,	// 往復
	}

	public double s;	// 開始値
	public double e;	// 終了値
	public float t;		// 目標時間
	public float ct;	// 経過時間
	public MODE mode;	// 動作モード

	/// <summary>
	/// 初期化
	/// </summary>
	public void init( double s, double e, float t, float ct = 0.0f, MODE mode = MODE.ONCE )
	{
		this.s = s;
		this.e = e;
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
		if( isEnd() )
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
			while( t > 0.0f && ct >= t )
			{
				ct -= t;
				// Each completed period swaps s and e, so the value runs back and forth; a long
				// step can flip several times.
				if( isPingPong() )
				{
					// 往復
					turn();
				}
			}
		}
	}

	/// <summary>
	/// 計算
	/// </summary>
	/// <returns>値</returns>
	public double getValue()
	{
		// Returns e exactly once finished, which also avoids dividing by a t of 0.
		if( isEnd() )
		{
			return e;
		}

		// Example: s = 10, e = 20, ct = 0.25, t = 1 gives 12.5.
		return( s + ( e - s ) * ( ct / t ) );
	}

	/// <summary>
	/// 反転
	/// </summary>
	public void turn()
	{
		// 開始値と終了値を入れ替える
		double tmp = s;
		s = e;
		e = tmp;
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
		return( ( mode == MODE.LOOP || mode == MODE.PINGPONG ) ? true : false );
	}

	/// <summary>
	/// 往復動作中か
	/// </summary>
	public bool isPingPong()
	{
		return( ( mode == MODE.PINGPONG ) ? true : false );
	}
}
