using System;
using UnityEngine;

/// <summary>
/// ベジェ曲線
/// </summary>
public struct Bezier
{
	/// <summary>
	/// PINGPONG counts as looping, so isEnd is never true in that mode.
	/// </summary>
	public enum MODE
	{
		ONCE,		// 一定時間動作
		LOOP,		// ループ
		PINGPONG,	// 往復
	}

	public double s;	// 開始値
	public float p1;	// 制御点その1
	public float p2;	// 制御点その2
	public double e;	// 終了値
	public float t;		// 目標時間
	public float ct;	// 経過時間
	public MODE mode;	// 動作モード

	/// <summary>
	/// 初期化
	/// </summary>
	public void init( double s, float p1, float p2, double e, float t, float ct = 0.0f, MODE mode = MODE.ONCE )
	{
		this.s = s;
		this.p1 = p1;
		this.p2 = p2;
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
		init( 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, MODE.ONCE );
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
		// Returns e exactly once finished, which also keeps a t of 0 out of the division.
		if( isEnd() )
		{
			return e;
		}

		// Cubic Bézier in u = ct / t, with p1 and p2 as control values. Example: s = 0, p1 = 0, p2
		// = 1, e = 1, u = 0.5 gives 3 * 0.5 * 0.25 + 0.125 = 0.5.
		return
			Math.Pow( 1.0f - ct / t, 3 ) * s +
			3.0 * Math.Pow( 1.0f - ct / t, 2 ) * ( ct / t ) * p1 +
			3.0f * ( 1.0f - ct / t ) * Math.Pow( ct / t, 2 ) * p2 +
			Math.Pow( ct / t, 3 ) * e;
	}

	/// <summary>
	/// 反転
	/// </summary>
	public void turn()
	{
		// 開始値と終了値、制御点を入れ替える
		double tmp = s;
		float tmp_p = p1;
		// Reversing all four points retraces the same curve backwards, so PINGPONG returns along
		// its own path.
		s = e;
		p1 = p2;
		p2 = tmp_p;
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
