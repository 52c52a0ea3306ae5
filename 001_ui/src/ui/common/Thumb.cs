/*
 * Draggable handle moved along one axis by per-frame input while pressed, reporting each move to a
 * registered callback. initialize stores the start position as origin, routes press and release
 * messages to onPress and onRelease and shapes a box collider; nothing else runs before it.
 * Positions are measured from that origin shifted by m_fixed_top, with the vertical axis counting
 * downwards.
 */
namespace ui.common {
using UnityEngine;

public class Thumb : INSMonoBehaviour
{
	public delegate void notifyThumbEventFunc(Thumb thumb);

	protected bool m_initialized = false;
	
	// direction
	public enum DIR
	{
		H,
		V,
	}
	protected DIR m_dir = DIR.H;
	
	// pos fixed
	[SerializeField]
	protected float m_fixed_top = 0f;
	
	[SerializeField]
	protected float m_fixed_bottom = 0f;
	
	protected Vector3 m_o = new Vector3();
	
	protected bool m_is_press = false;
	public bool IsPress
	{
		get {
			return m_is_press && true;
		}
	}
	
	protected BoxCollider m_collider;
	
	// func
	protected notifyThumbEventFunc m_move_func;
	
	// CallBack
	private void Update()
	{
		// 有効でなければ終了
		if( !isValid() ) return;

		// 押下されていたら動かす
		if( m_is_press ){
			// The full input movement is added with no bound; the Slider's setValue call from the
			// notification rebuilds the position from the origin along one axis, putting the thumb
			// back on the track.
			Vector3 move = TSingleton<InputMgr>.instance.getMove(0);
			if( move != Vector3.zero ){
				transform.localPosition += move;
				// 通知
				if( m_move_func != null ){
					m_move_func(this);
				}
			}
		}
	}
	
	//------------
	// 初期化
	public bool initialize(DIR dir)
	{
		// 初期化済みなら無視
		if( m_initialized ) return true;
		
		// 記憶
		m_dir = dir;
		m_o = transform.localPosition;
		
		// 押下検知用に通知を追加
		UIButtonMessage message;
		
		// A second initialize returns before this point, so each message component is added once.
		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnPress;
		message.functionName = "onPress";
		
		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnRelease;
		message.functionName = "onRelease";
		
		// 当たり判定の詳細を設定
		if (m_collider == null)
		{
			m_collider = gameObject.GetComponent<BoxCollider>();
			
			if (m_collider == null)
			{
				m_collider = gameObject.AddComponent<BoxCollider>();
			}
		}
		
		// インスペクタで設定されていなかったので調整しておく
		switch( m_dir )
		{
		// The collider is offset half a unit along the travel axis, down for V and right for H,
		// and widened to 2.5 across it.
		case DIR.V:
			m_collider.center = new Vector3( 0f, -0.5f, 0f );
			m_collider.size = new Vector3( 2.5f, 1f, 1f );
			break;
		case DIR.H:
			m_collider.center = new Vector3( 0.5f, 0f, 0f );
			m_collider.size = new Vector3( 1f, 2.5f, 1f );
			break;
		}
		
		// 初期化済みにする
		m_initialized = true;
		
		return true;
	}
	
	
	//------------
	// 通知関数を設定する
	public void setNotifyEventFunc( notifyThumbEventFunc func )
	{
		m_move_func = func;
	}
	
	
	//------------
	// posをリセット
	public void resetPos()
	{
		// 有効でなければ終了
		if( !isValid() ) return;
		
		Vector3 pos = m_o;
		
		// pos設定
		if( isDirH() ){
			pos.x += -( m_fixed_top );
		}
		else{
			pos.y += ( m_fixed_top );
		}
		
		transform.localPosition = pos;
	}
	
	//------------
	// posを設定
	public void setPos(float offset)
	{
		// リセット
		resetPos();

		Vector3 pos = transform.localPosition;
		
		// pos設定
		if( isDirH() ){
			pos.x += offset;
		}
		else{
			pos.y += offset;
		}
		
		transform.localPosition = pos;
	}
	
	//------------
	// posを設定(倍率度合い)
	public void setPos( Vector2 size, float rate )
	{
		if( isDirH() ){
			setPos( size.x * rate );
		}
		else{
			// Negated so a higher rate moves the thumb down.
			setPos( -( size.y * rate ) );
		}
	}
	
	//------------
	// posを取得
	public float getPos()
	{
		// Inverts setPos: with m_fixed_top 4, horizontal setPos(30) leaves x at origin plus 26,
		// and this adds the 4 back to return 30.
		Vector3 p = transform.localPosition - m_o;
		
		// pos取得
		return ( isDirH() ? ( p.x + m_fixed_top ) : -( p.y + -( m_fixed_top ) ) );
	}
	
	//------------
	// サイズ設定
	public void calcSize( Vector2 size, float total, float visible )
	{
		Vector3 s = transform.localScale;
		
		float base_size = isDirH() ? size.x : size.y;
		// Axis scale is the visible share of the track plus both fixed ends, e.g. size 100 with 20
		// of 80 visible gives 25 plus the ends; total 0 gives only the ends.
		float dst = (total!=0) ? (visible / total) : 0;
		float scaled = base_size * dst;
		
		if( isDirH() ){
			s.x = m_fixed_top + scaled + m_fixed_bottom;
		}
		else{
			s.y = m_fixed_top + scaled + m_fixed_bottom;
		}
		
		transform.localScale = s;
	}

	//---------------
	// 有効か
	public bool isValid()
	{
		return m_initialized &&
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
	// 以下Callback
	
	public virtual void onPress()
	{
		m_is_press = true;
	}
	
	public virtual void onRelease()
	{
		m_is_press = false;
	}
}
}
