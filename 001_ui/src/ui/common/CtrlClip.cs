/*
 * Builds a scrollable, clipped UI region. On first initialization it moves every existing child
 * under one "Connect" object, adds a box collider, six button-message hooks and usually a clipping
 * UIPanel, all sized to m_size with the origin at the top-left corner. Scrolling moves the Connect
 * object's local position toward m_target each frame: dragging sets the target from pointer
 * movement, a flick adds a decaying throw, and the scroll bar can set it directly. calcLength
 * measures the CtrlClipItem children to get the scrollable length that clamps the target, and each
 * scroll step passes the new position to the scroll bar and to every item.
 */
using UnityEngine;

namespace ui.common {
/// <summary>
/// コントロールクリッブ
/// </summary>
public class CtrlClip : INSMonoBehaviour {
	/// <summary>
	/// スクロールタイプ
	/// </summary>
	public enum SCROLL {
		NONE,
		H,
		V,
		HV,
	}

	/// <summary>
	/// クリッブタイプ
	/// </summary>
	public enum CLIP {
		NONE,
		HARD,
		ALPHA,
		SOFT,
	}

	////////////////////////////////////////////////////////////////
	/**
	 * コネクトオブジェクト名
	 */
	protected const string CONNECT_OBJ_NAME = "Connect";
	/// <summary>
	/// Per-frame tuning. A flick's move decays by 0.9 per step, easing covers 15% of the remaining
	/// distance each frame, and any step whose squared length is 1 or less ends the motion.
	/// </summary>
	protected const float DECAY_SCALE = 0.9f;
	protected const float MOVE_SCALE = 0.15f;
	protected const float MOVE_ZEROLINE = 1f;

	[SerializeField]
	private float m_wheel_scale = 1f;

	/// <summary>
	/// 初期化完了フラグ
	/// </summary>
	protected bool m_initialized = false;
	/// <summary>
	/// コライダーの無効化フラグ
	/// </summary>
	[SerializeField]
	protected bool m_collider_disable = false;

	/// <summary>
	/// スクロールタイプ
	/// </summary>
	[SerializeField]
	protected SCROLL m_scroll;
	/// <summary>
	/// スクロールタイプ設定
	/// </summary>
	public SCROLL scroll {
		get { return m_scroll; }
		// Changing the axis re-clamps the current target to the new axis, so switching from HV to
		// V drops the x offset, and then scrolls once.
		set { m_scroll = value; setTarget(m_target, true); updateScroll(); }
	}

	/// <summary>
	/// スクロールバー
	/// </summary>
	[SerializeField]
	protected ScrollBar m_scrollbar;

	/// <summary>
	/// クリッブタイプ
	/// </summary>
	[SerializeField]
	protected CLIP m_clip;
	/// <summary>
	/// クリッブタイプ設定
	/// </summary>
	public CLIP clip {
		get { return m_clip; }
		set {
			// The panel exists only after _initialize, so a value set earlier is only stored and
			// gets applied when the panel is created there.
			m_clip = value;
			if (m_panel != null) {
				switch (m_clip) {
				case CLIP.NONE:		m_panel.clipping = UIDrawCall.Clipping.None;		break;
				case CLIP.HARD:		m_panel.clipping = UIDrawCall.Clipping.HardClip;	break;
				case CLIP.ALPHA:	m_panel.clipping = UIDrawCall.Clipping.AlphaClip;	break;
				case CLIP.SOFT:		m_panel.clipping = UIDrawCall.Clipping.SoftClip;	break;
				}
			}
		}
	}
	/// <summary>
	/// クリッブタイプ省略
	/// </summary>
	[SerializeField]
	protected bool m_clip_omit = false;

	/// <summary>
	/// クリッブソフトネス
	/// </summary>
	[SerializeField]
	protected Vector2 m_clipSoftness = new Vector2(40f, 40f);
	/// <summary>
	/// クリッブソフトネス設定
	/// </summary>
	public Vector2 clipSoftness {
		get { return m_clipSoftness; }
		// The softness is copied into the field rather than replaced, then pushed to the panel if
		// there is one.
		set { m_clipSoftness.Set(value.x, value.y); if (m_panel != null) { m_panel.clipSoftness = m_clipSoftness; } }
	}

	/// <summary>
	/// サイズ
	/// </summary>
	[SerializeField]
	protected Vector2 m_size;
	/// <summary>
	/// サイズ設定
	/// </summary>
	public Vector2 size { get { return m_size; } }

	/// <summary>
	/// フルハイトフラグ
	/// </summary>
	[SerializeField]
	protected bool m_full_height = false;
	/// <summary>
	/// フルハイトオフセット
	/// </summary>
	[SerializeField]
	protected float m_full_height_offset = 0f;

	/// <summary>
	/// コネクトオブジェクト
	/// </summary>
	protected GameObject m_connect_obj = null;
	/// <summary>
	/// ターゲット座標
	/// </summary>
	protected Vector3 m_target;
	/// <summary>
	/// 座標幅
	/// </summary>
	protected Vector2 m_range;
	/// <summary>
	/// 長さ
	/// </summary>
	protected Vector2 m_length;
	/// <summary>
	/// アイテムを含めた範囲
	/// </summary>
	protected Vector2 m_item_range;

	/// <summary>
	/// ボックスコライダー
	/// </summary>
	protected BoxCollider m_boxcollider = null;
	/// <summary>
	/// ボックスコライダー設定
	/// </summary>
	public BoxCollider boxcollider { get { return m_boxcollider; } }

	/// <summary>
	/// パネル
	/// </summary>
	protected UIPanel m_panel = null;
	/// <summary>
	/// ウインドウ取得
	/// </summary>
	public UIPanel window { get { return m_panel; } }

	/// <summary>
	/// アイテム
	/// </summary>
	protected CtrlClipItem[] m_items = null;

	/// <summary>
	/// 押されているフラグ
	/// <summary>
	protected bool m_is_press = false;
	/// <summary>
	/// スキップフラグ
	/// <summary>
	protected bool m_is_skip = false;

	/// <summary>
	/// 速度制限
	/// <summary>
	protected float m_speed_limit = 0f;

	/// <summary>
	/// 座標幅取得
	/// </summary>
	public Vector2 range_pos { get { return m_range; } }

	/// <summary>
	/// 座標幅取得
	/// </summary>
	public Vector2 range_item { get { return m_item_range; } }

	/// <summary>
	/// 常にスクロールフラグ
	/// </summary>
	[SerializeField]
	protected bool m_is_always_scroll = true;

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	/**
	 * 初期化
	 */
	protected virtual void Awake()
	{
		initialize();
	}

	/**
	 * 更新
	 */
	protected virtual void Update()
	{
		// The target is refreshed every frame, from the pointer while pressed and otherwise by
		// re-clamping to the current bounds.
		updateTarget();
		if(isScroll() == true){
			// スクロールなら
			bool is_scroll = true;
			// When m_is_always_scroll is off, the clip moves only if an active axis has content
			// longer than the clip, so content that fits stays where it is.
			if(m_is_always_scroll == false){
				// 常にスクロールではないなら
				is_scroll = false;
				if(isScrollH() == true && is_scroll == false){
					// 横の座標幅があるなら
					is_scroll = m_length.x > 0f;
				}
				if(isScrollV() == true && is_scroll == false){
					// 縦の座標幅があるなら
					is_scroll = m_length.y > 0f;
				}
			}
			// Movement stops once the Connect position equals the target, which avoids notifying
			// the scroll bar and items every frame.
			if(is_scroll == true && isScrollStop() == false){
				// スクロールする
				updateScroll();
			}
		}
	}

	/**
	 * 初期化
	 */
	public bool initialize()
	{
		// Runs the setup only once. If _initialize returns false, m_initialized stays false and a
		// later call tries again.
		if(m_initialized == true) { return true; }
		if(_initialize() == false) { return false; }
		m_initialized = true;

		// Applies the starting position to the scroll bar and the items.
		updateScroll();

		return true;
	}


    public virtual void setTarget(Vector3 arg_pos, bool arg_limit)
    {
        // This overload always animates toward the new target.
        setTarget(arg_pos, arg_limit, true);
    }
	/// <summary>
	/// ターゲット座標を設定
	/// </summary>
	/// <param name="arg_pos">Argument position.</param>
    public virtual void setTarget(Vector3 arg_pos, bool arg_limit, bool arg_animation)
	{
		// Target clamping needs m_length from calcLength, so initialization runs first.
		if(m_initialized == false) { initialize(); }

        Vector3 new_target = arg_pos;

		// スクロールの軸で位置を補正
		switch(scroll) {
		case SCROLL.H:
			if(arg_limit == true){
				// Content scrolls left by taking negative x values. With m_length.x = 600, x is
				// kept between -600 and 0.
				new_target.x = -Mathf.Clamp(-new_target.x, 0f, m_length.x);
			}
			// Axes that do not scroll are forced to zero, and z is always zero. With NONE the
			// target is kept unchanged.
			new_target.Set(new_target.x, 0f, 0f);
			break;
		case SCROLL.V:
			if(arg_limit == true){
				// Content scrolls up by taking positive y values. With m_length.y = 600, y is kept
				// between 0 and 600.
				new_target.y = Mathf.Clamp(new_target.y, 0f, m_length.y);
			}
			new_target.Set(0f, new_target.y, 0f);
			break;
		case SCROLL.HV:
			if(arg_limit == true){
				new_target.x = -Mathf.Clamp(-new_target.x, 0f, m_length.x);
				new_target.y = Mathf.Clamp(new_target.y, 0f, m_length.y);
			}
			new_target.Set(new_target.x, new_target.y, 0f);
			break;
		}
		m_target = new_target;
        // Without animation, m_is_skip makes runScroll put the content exactly on the target at
        // once.
        if (arg_animation == false)
        {
            m_is_skip = true;
            updateScroll();
            m_is_skip = false;
        }
    }

	/// <summary>
	/// 子供設定
	/// </summary>
	public void setChild(ref GameObject arg_child)
	{
		if(m_initialized == false) { initialize(); }
		// Items added after initialization must go under the Connect object so they move with the
		// scroll, and calcLength re-measures the scroll bounds.
		GameObjectMgr.setTransform(ref arg_child, m_connect_obj.transform, true, true);
		calcLength();
	}

	/// <summary>
	/// 子供取得
	/// </summary>
	public GameObject findChild(string arg_child_name)
	{
		if(m_initialized == false) { initialize(); }
		// Children were moved under the Connect object, so the search starts there and not at this
		// transform.
		Transform child_t = m_connect_obj.transform.FindChild(arg_child_name);
		return (child_t != null) ? child_t.gameObject : null;
	}

	/// <summary>
	/// スクロールかどうか
	/// </summary>
	public bool isScroll()
	{
		return scroll != SCROLL.NONE;
	}
	
	/// <summary>
	/// 横スクロールかどうか
	/// </summary>
	public bool isScrollH()
	{
		return (scroll == SCROLL.H || scroll == SCROLL.HV);
	}
	
	/// <summary>
	/// 縦スクロールかどうか
	/// </summary>
	public bool isScrollV()
	{
		return (scroll == SCROLL.V || scroll == SCROLL.HV);
	}

	/// <summary>
	/// スクロール停止中かどうか
	/// </summary>
	public bool isScrollStop()
	{
		// This uses Vector3 ==, which is Unity's approximate comparison. The snap in runScroll
		// makes the two values equal in the end.
		return (m_target == getScrollPos());
	}

	/// <summary>
	/// スクロール終了かどうか
	/// </summary>
	public bool isScrollEnd()
	{
		// スクロールしてない
		if(isScroll() == false) { return true; }

		// 現在のスクールの場所を取得
		Vector3 pos = getScrollPos();

		// スクロール終了をチェック
		if(isScrollH() == true && isScrollV() == true){
			// Both axes must reach their far ends. With m_length.x = 600, x must be -600 or less.
			return (-pos.x >= m_length.x && pos.y >= m_length.y);
		}else {
			if(isScrollH() == true){
				return (-pos.x >= m_length.x);
			}else if(isScrollV() == true){
				return (pos.y >= m_length.y);
			}
		}

		// This is reached only when scroll holds a value that is not one of the four members.
		return false;
	}

	/**
	 * プレスフラグの解除
	 */
	public void disablePressFlag()
	{
		m_is_press = false;
	}

	/// <summary>
	/// クリック
	/// </summary>
	public virtual void onClick()
	{
		onClick<CtrlClipItem>();
	}

	/// <summary>
	/// マウスオーバー
	/// </summary>
	public virtual void onMouseOver()
	{
		onMouseOver<CtrlClipItem>();
	}

	/// <summary>
	/// マウスアウト
	/// </summary>
	public virtual void onMouseOut()
	{
		onMouseOut<CtrlClipItem>();
	}

	/// <summary>
	/// プレス
	/// </summary>
	public virtual void onPress()
	{
		onPress<CtrlClipItem>();
	}

	/// <summary>
	/// リリース
	/// </summary>
	public virtual void onRelease()
	{
		onRelease<CtrlClipItem>();
	}

	/// <summary>
	/// ダブルクリック
	/// </summary>
	public virtual void onDoubleClick()
	{
		onDoubleClick<CtrlClipItem>();
	}

	/// <summary>
	/// スクロールバーのイベント通知
	/// </summary>
	public virtual void notifyScrollBarEventFunc(ScrollBar arg_scrollbar)
	{
		// Events from any other scroll bar are ignored.
		if(arg_scrollbar != m_scrollbar) { return; }

		if(isScroll() == true){
			Vector3 pos = m_target;
			if(m_scrollbar.isDirH() == true){
				// The bar value is positive, so the horizontal value is negated to match the
				// leftward x direction.
				pos.x = -m_scrollbar.val;
			}
			if(m_scrollbar.isDirV() == true){
				pos.y = m_scrollbar.val;
			}

			// Clamps the bar's value to the scroll bounds, then jumps there without easing so the
			// content follows the thumb directly.
			setTarget(pos, true);
			if(isScrollStop() == false){
				// スクロールする
				m_is_skip = true;
				updateScroll();
				m_is_skip = false;
			}
		}
	}

	/// <summary>
	/// スクロールの状態を取得
	/// </summary>
	public virtual Vector3 getScrollPos()
	{
		// The scroll offset is the Connect object's local position. Subclasses can override this
		// together with setScrollPos.
		return m_connect_obj.transform.localPosition;
	}


	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	/**
	 * 初期化
	 */
	protected virtual bool _initialize()
	{
		// Full height extends the clip from its position down to the bottom of the UI screen, plus
		// m_full_height_offset, and the scroll bar grows by the same amount as the height.
		if(m_full_height == true){
			float pre_height = m_size.y;
			GameObject anchor = Global.getAnchorInverse(transform, Global.ANCHOR.LT);
			Vector3 offset = (anchor != null) ? anchor.transform.InverseTransformPoint(transform.position) : Vector3.zero;
			m_size.y = Global.UISCREEN_H + (offset.y + m_full_height_offset);
			if(m_scrollbar != null){
				Vector2 scrollbar_size = new Vector2();
				scrollbar_size.x = 0f;
				scrollbar_size.y = (m_size.y - pre_height);
				m_scrollbar.addSize(scrollbar_size);
			}
		}

		/////////////////////
		// コネクトオブジェクトを作成
		m_connect_obj = new GameObject(CONNECT_OBJ_NAME);
		m_connect_obj.transform.localPosition = Vector3.zero;
		m_connect_obj.transform.localEulerAngles = Vector3.zero;
		m_connect_obj.transform.localScale = Vector3.one;

		// Reparenting removes index 0 from this transform, so the loop keeps taking the new first
		// child until all children are under the Connect object.
		while(gameObject.transform.childCount > 0){
			GameObject child_obj = gameObject.transform.GetChild(0).gameObject;
			GameObjectMgr.setTransform(ref child_obj, m_connect_obj.transform, true, true);
		}
		// The Connect object is attached only after the children have moved, so it never becomes
		// its own child.
		GameObjectMgr.setTransform(ref m_connect_obj, transform, true, true);

		/////////////////////
		// イベント通知を追加
		UIButtonMessage message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnClick;
		message.functionName = "onClick";

		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnMouseOver;
		message.functionName = "onMouseOver";

		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnMouseOut;
		message.functionName = "onMouseOut";

		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnPress;
		message.functionName = "onPress";

		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnRelease;
		message.functionName = "onRelease";

		message = gameObject.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnDoubleClick;
		message.functionName = "onDoubleClick";

		/////////////////////
		// ボックスコライダーの追加
		m_boxcollider = gameObject.AddComponent<BoxCollider>();
		// The origin is the top-left corner, so the box is centred at half the width to the right
		// and half the height down.
		m_boxcollider.center = new Vector3(m_size.x * 0.5f, -(m_size.y * 0.5f), 0f);
		m_boxcollider.size = new Vector3(m_size.x, m_size.y, 1f);
		m_boxcollider.enabled = !m_collider_disable;
		
		/////////////////////
		// クリッブパネルの追加
		if(m_clip_omit == false){
			m_panel = gameObject.GetComponent<UIPanel>();
			// A new panel takes the serialized clip settings. An existing panel keeps its own
			// settings and copies them back into the fields.
			if(m_panel == null){
				m_panel = gameObject.AddComponent<UIPanel>();
				clip = m_clip;
				clipSoftness = m_clipSoftness;
				// The clip rectangle matches the collider: centred at (w/2, -h/2), with size w by
				// h.
				m_panel.clipRange = new Vector4(m_size.x * 0.5f, -(m_size.y * 0.5f), m_size.x, m_size.y);
			}else{
				switch(m_panel.clipping) {
				case UIDrawCall.Clipping.None:		m_clip = CLIP.NONE;		break;
				case UIDrawCall.Clipping.HardClip:	m_clip = CLIP.HARD;		break;
				case UIDrawCall.Clipping.AlphaClip:	m_clip = CLIP.ALPHA;	break;
				case UIDrawCall.Clipping.SoftClip:	m_clip = CLIP.SOFT;		break;
				}
				m_clipSoftness = m_panel.clipSoftness;
			}
		}

		if(m_scrollbar != null){
			m_scrollbar.setNotifyEventFunc(notifyScrollBarEventFunc);
		}

		// Scroll bounds must be known before the first clamp.
		calcLength();

		// The starting target is the current position, so nothing moves until input or a setTarget
		// call.
		m_target = m_connect_obj.transform.localPosition;

		return true;
	}

	/// <summary>
	/// スクロールの状態を設定
	/// </summary>
	protected virtual void setScrollPos(Vector3 arg_pos)
	{
		m_connect_obj.transform.localPosition = arg_pos;
	}

	/// <summary>
	/// ターゲットを更新 : プレス
	/// </summary>
	protected virtual void updateTargetPress()
	{
		// The pointer movement is added to the current position without clamping, so a drag can
		// pull the content past its ends. After release, updateTarget clamps the target again and
		// the content eases back.
		Vector3 move = InputMgr.instance.getMove(0);
		setTarget(getScrollPos()+move, false);
	}

	/// <summary>
	/// ターゲットを更新
	/// </summary>
	protected virtual void updateTarget()
	{
		// スクロールしているなら
		if(isScroll() == true){
            // スクロール操作中なら
			if(m_is_press == true){
				updateTargetPress();
			}else{
				// ターゲットの補正
				setTarget(m_target, true);
			}
		}
	}

	/// <summary>
	/// スクロールバーを更新
	/// </summary>
	protected virtual void updateScrollBar()
	{
		if(m_scrollbar == null) { return; }
		if(m_scrollbar.gameObject.activeSelf == false) { return; }

		Vector3 pos = getScrollPos();

		// A horizontal bar gets -x, because leftward scrolling is negative.
		m_scrollbar.setValue(m_scrollbar.isDirH() ? -pos.x : pos.y, false);
	}

	/// <summary>
	/// スクロールを更新
	/// </summary>
	protected virtual void updateScroll()
	{
		runScroll();
		applyScroll();
	}

	/// <summary>
	/// スクロールを実行
	/// </summary>
	protected virtual void runScroll()
	{
		// While pressed or skipping, the content follows the target exactly with no easing.
		if(m_is_press == true || m_is_skip == true){
			// コネクトの座標を設定
			setScrollPos(m_target);
		} else {
			Vector3 move = m_target - getScrollPos();
			move *= MOVE_SCALE;
			// A limit of 0 means no limit. With a limit of 5 and a step of 15, the step is cut to
			// 5 in the same direction.
			if(m_speed_limit != 0f && move.sqrMagnitude > (m_speed_limit * m_speed_limit)){
				move.Normalize();
				move *= m_speed_limit;
			}

			// コネクトの座標を設定
			if(move.sqrMagnitude > MOVE_ZEROLINE){
				setScrollPos(getScrollPos()+move);
			} else {
				setScrollPos(m_target);
			}
		}
	}

	/// <summary>
	/// スクロールを適用
	/// </summary>
	protected virtual void applyScroll()
	{
		// スクロールバーに通知
		updateScrollBar();

		// 子アイテムに通知
		for(int i=0; i<m_items.Length; ++i){
			// m_items comes from the last calcLength, so items added since then only receive
			// notifications after setChild or another calcLength call.
			m_items[i].notifyScroll();
		}
	}

	/// <summary>
	/// 長さを計算
	/// </summary>
	protected virtual void calcLength()
	{
		/////////////////////
		// アイテムクリッブの座標幅を計算
		{
			m_item_range = Vector2.zero;
			m_items = gameObject.GetComponentsInChildren<CtrlClipItem>();
			for(int i=0; i<m_items.Length; ++i){
				CtrlClipItem item = m_items[i];

				/////////////////////
				// 横幅を計算
				{
					// Items are laid out rightward and downward from the origin, so the extent is
					// the largest right edge and the largest distance to a bottom edge (negated y
					// plus height).
					float x = item.transform.localPosition.x + item.size.x;
					if(x > m_item_range.x){ m_item_range.x = x; }
				}

				/////////////////////
				// 立て幅を計算
				{
					float y = (-item.transform.localPosition.y) + item.size.y;
					if(y > m_item_range.y){ m_item_range.y = y; }
				}
			}
		}

		/////////////////////
		// スクロールの座標幅を計算
		{
			////////////////////////////////////////////
			// 横の比率
			{
				// クリッブよりアイテムが大きい
				if(m_size.x <= m_item_range.x){
					// Content wider than the clip can scroll by the difference. With a width of
					// 300 and an item extent of 900, m_length.x is 600 and m_range.x is 900.
					m_range.x = m_item_range.x;
					m_length.x = m_item_range.x - m_size.x;
				}
				// クリッブよりアイテムが小さい
				else {
					// Content that fits gets a range equal to the clip and a length of zero, which
					// pins the target to 0 on that axis.
					m_range.x = m_size.x;
					m_length.x = 0f;
				}
			}

			////////////////////////////////////////////
			// 縦の比率
			{
				// クリッブよりアイテムが大きい
				if(m_size.y <= m_item_range.y){
					m_range.y = m_item_range.y;
					m_length.y = m_item_range.y - m_size.y;
				}
				// クリッブよりアイテムが小さい
				else {
					m_range.y = m_size.y;
					m_length.y = 0f;
				}
			}
		}

		/////////////////////
		// スクロールバーが存在するなら
		if(m_scrollbar != null){
			// スクロールバーの横幅を設定
			if(m_scrollbar.isDirH() == true){
				// The bar spans the whole content range, and one page equals the visible size.
				m_scrollbar.setRange(0f, m_range.x, false);
				m_scrollbar.setPage(m_size.x, false);
			}
			// スクロールバーの縦幅を設定
			else if(m_scrollbar.isDirV() == true){
				m_scrollbar.setRange(0f, m_range.y, false);
				m_scrollbar.setPage(m_size.y, false);
			}

			// The bar is hidden when the value it reports as whole is not positive. While it is
			// hidden, updateScrollBar skips it.
			m_scrollbar.gameObject.SetActive(m_scrollbar.whole > 0f);
		}
	}

	/**
	 * コントロールクリッブアイテムの検索 
	 */
	protected virtual T findItem<T>(Vector3 arg_screen) where T : CtrlClipItem
	{
		// Items exist only after calcLength. Without items the raycast is skipped.
		if(m_items == null) { return null; }
		if(m_items.Length <= 0) { return null; }

		/////////////////////
		// レイが当たったオブジェクトを検索
		T item = null;
		{
			RaycastHit hit = new RaycastHit();
			{
				bool pre_enable = m_boxcollider.enabled;
				// The clip's own collider covers its items, so it is turned off during the raycast
				// so that the ray can reach an item's collider. It is then set back to its
				// previous state.
				m_boxcollider.enabled = false;

				if(UICamera.Raycast(arg_screen, ref hit)){
					item = hit.collider.gameObject.GetComponent<T>();
				}

				m_boxcollider.enabled = pre_enable;
			}
		}

		return item;
	}

	/// <summary>
	/// クリック
	/// </summary>
	protected virtual void onClick<T>() where T : CtrlClipItem
	{
		// On a scrolling clip, a click counts only while InputMgr reports finger 0 inside its
		// click rect, so a drag does not click an item.
		if(InputMgr.instance.isInClickRect(0) == false && scroll != SCROLL.NONE) { return; }

		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			// The hit item gets true, and every other item gets false, so only one item counts as
			// clicked.
			item.notifyClick(true);
			// 押されていないのをリセット
			for(int i=0; i<m_items.Length; ++i){
				if(m_items[i] != item){
					m_items[i].notifyClick(false);
				}
			}
		}
	}
	
	/// <summary>
	/// マウスオーバー
	/// </summary>
	protected virtual void onMouseOver<T>() where T : CtrlClipItem
	{
		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			item.notifyMouseOver();
		}
	}

	/// <summary>
	/// マウスアウト
	/// </summary>
	protected virtual void onMouseOut<T>() where T : CtrlClipItem
	{
		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			item.notifyMouseOut();
		}
	}

	/// <summary>
	/// プレス
	/// </summary>
	protected virtual void onPress<T>() where T : CtrlClipItem
	{
		// Set before the hit test, so dragging starts even when no item is under the pointer.
		m_is_press = true;

		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			item.notifyPress(true);
			// 押されていないのをリセット
			for(int i=0; i<m_items.Length; ++i){
				if(m_items[i] != item){
					m_items[i].notifyPress(false);
				}
			}
		}
	}

	/// <summary>
	/// リリース
	/// </summary>
	protected virtual void onRelease<T>() where T : CtrlClipItem
	{
		// A release without an earlier press is ignored, so a drag's move is never applied twice.
		if(m_is_press == false) { return; }
		m_is_press = false;

		// フリック判定
		if(InputMgr.instance.isFlick(0) == true){
			Vector3 move = InputMgr.instance.getMove(0);
			Vector3 sum_move = Vector3.zero;
			// The flick's momentum is summed ahead of time as a shrinking series. A move of 10
			// decays by 0.9 until a step is 1 or less, for a total of about 91, and the clamped
			// result becomes the eased target.
			while(move != Vector3.zero){
				sum_move += move;
				if(move.sqrMagnitude > MOVE_ZEROLINE){
					move *= DECAY_SCALE;
				} else {
					move = Vector3.zero;
				}
			}

			setTarget(getScrollPos()+sum_move, true);
		}

		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			item.notifyRelease(true);
			// 押されていないのをリセット
			for(int i=0; i<m_items.Length; ++i){
				if(m_items[i] != item){
					m_items[i].notifyRelease(false);
				}
			}
		}
	}

	/// <summary>
	/// ダブルクリック
	/// </summary>
	protected virtual void onDoubleClick<T>() where T : CtrlClipItem
	{
		Vector3 screen = InputMgr.instance.getOrgPosForFingerID(UICamera.currentTouchID, true);

		T item = findItem<T>(screen);
		if(item != null){
			item.notifyDoubleClick(true);
			// 押されていないのをリセット
			for(int i=0; i<m_items.Length; ++i){
				if(m_items[i] != item){
					m_items[i].notifyDoubleClick(false);
				}
			}
		}
	}
}
}
