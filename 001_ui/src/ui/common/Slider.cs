/*
 * Maps a dragged Thumb's position to a float value clamped between Min and Max, and places the
 * thumb for a given value. Awake finds the child Thumb, initializes it with the slider's direction
 * and subscribes to its move events. Each thumb move becomes a rate of the slider's length, then a
 * value passed to setValue, which clamps it, repositions the thumb and notifies the registered
 * callback.
 */
namespace ui.common {
using UnityEngine;
using System;

public class Slider : INSMonoBehaviour
{
	public delegate void notifySliderEventFunc(Slider slider);

	protected bool m_initialized = false;
	
	// size of slider
	[SerializeField] protected Vector2 m_size = new Vector2();
	public Vector2 Size
	{
		get {
			return m_size;
		}
	}

	// direction
	public enum DIR
	{
		H,
		V,
	}
	[SerializeField] protected DIR m_dir = DIR.H;

	// range
	[SerializeField] protected float m_min = 0f;
	[SerializeField] protected float m_max = 0f;
	
	// value
	protected float m_val = 0f;
	
	// thumb
	protected Thumb m_thumb;
	public Thumb SliderThumb
	{
		get { return m_thumb; }
	}
	
	// func
	protected notifySliderEventFunc m_func;
	public float Min
	{
		get {
			return m_min;
		}
	}
	public float Max
	{
		get {
			return m_max;
		}
	}
	public float Range
	{
		get {
			return Max - Min;
		}
	}
	public float Value
	{
		get {
			return m_val;
		}
	}
	public float Rate
	{
		get {
			// Min may equal Max, which setRange allows, so an empty range yields a rate of zero.
			if( Range <= 0f ){
				return 0f;
			}
			return (Value - Min) / Range;
		}
	}
	
	// CallBack
	private void Awake()
	{
		initialize();
	}
	
	//------------
	// 初期化
	public bool initialize()
	{
		// Thumbを探す
		m_thumb = GetComponentInChildren<Thumb>();
		
		// Thumbを初期化
		m_thumb.initialize( isDirH() ? Thumb.DIR.H : Thumb.DIR.V );
		
		// move通知関数を設定
		m_thumb.setNotifyEventFunc( notifyThumbEventFunc );
		
		// 値を補正
		setRange(m_min,m_max,false);
		
		m_initialized = true;
		return true;
	}
	
	//------------
	// 通知関数を設定する
	public void setNotifyEventFunc( notifySliderEventFunc func )
	{
		m_func = func;
	}
	
	//------------
	// サイズを変更する
	public void setSize( Vector2 size )
	{
		// 代入
		m_size = size;
		
		// 補正
		if( m_size.x < 0.0f ){
			m_size.x = 0.0f;
		}
		if( m_size.y < 0.0f ){
			m_size.y = 0.0f;
		}
		
		// Thumbの再計算
		calcThumb( false );
	}
	
	//------------
	// 設定値を変更する
	public void setRange(float min,float max,bool notify)
	{
		// 代入
		m_min = min;
		m_max = max;
		
		// 物理補正
		if( m_min > m_max ){
			// Raising max to min keeps the range non-negative, e.g. setRange(5, 2) gives 5 to 5
			// and the value clamps to 5.
			m_max = m_min;
		}
		
		// 値を変更
		setValue(m_val,notify);
	}
	//------------
	// 値を変更する
	public void setValue(float val,bool notify)
	{
		// 補正
		m_val = Mathf.Clamp( val, m_min, m_max );
		
		// Thumbの再計算
		calcThumb(notify);
	}

	//---------------
	// 有効か
	public bool isValid()
	{
		return m_initialized &&
				m_thumb != null &&
				m_thumb.isValid() &&
				true
		;
	}
	
	//---------------
	// 情報
	public bool isDirH()
	{
		return ( m_dir == DIR.H ) &&
				true
		;
	}
	public bool isDirV()
	{
		return ( m_dir == DIR.V ) &&
				true
		;
	}
	
	////////////////////////////////////////////////////////////
	// 以下Protected
	
	// calc
	protected void calcThumb(bool notify)
	{
		if( m_thumb != null && m_thumb.isValid() )
		{
			// posを計算
			m_thumb.setPos( Size, Rate );
			
			// 通知
			if( notify && m_func != null ){
				// Repositioning and notification happen only once the thumb is valid; before that,
				// setValue changes m_val silently.
				m_func(this);
			}
		}
	}
	
	// Thumb.通知関数
	public void notifyThumbEventFunc(Thumb thumb)
	{
		// 有効じゃなければ終了
		if( !isValid() ) return;
		
		// 管轄しているThumbではなかったら終了
		if( thumb != m_thumb ) return;
		
		float rate = 0.0f;
		
		// 座標を計算
		if( isDirH() ){
			// Offset over track length gives the rate, e.g. width 200 and offset 50 give 0.25,
			// which on a 0 to 10 range becomes 2.5; setValue then clamps it and snaps the thumb
			// back onto the track.
			rate = m_thumb.getPos() / Size.x;
		}
		else{
			rate = m_thumb.getPos() / Size.y;
		}
		// 値を設定
		setValue( Min + Range * rate, true );
	}
}
}
