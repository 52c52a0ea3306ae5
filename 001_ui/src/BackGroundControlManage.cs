/*
 * Moves every registered background with drag input while the menu is closed and eases them back
 * when it opens, driven by a small state machine. Awake fills an action table indexed by
 * UPDATE_TYPE and enters MenuOpen, and Start registers every BackGroundControlBase found in the
 * scene. Each frame Update runs the current state. MenuOpen waits for the menu to stop opening.
 * MenuClose turns drags into two clamped ratios and pushes them to each entry. MenuOpening scales
 * those ratios down to zero over restore_sec and then returns to MenuOpen.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class BackGroundControlManage : INSMonoBehaviour {
	// === Variables === //

	// 各更新用メソッド
	private System.Action[] m_updateFunctions;

	private UIRoot m_ui_root;

	/** メニューへアクセスするための参照 */
	private menu.Menu m_get_menu;

	// 入力情報を取得するための参照.
	private InputMgr input_mgr{ get{ return TSingleton<InputMgr>.getInstance(); } }

	// 各操作データ
	// カメラの移動率
	[SerializeField]
	private RatioInfo vartical_ratio;

	[SerializeField]
	private RatioInfo horizonal_ratio;

	/** 更新用メソッドの配列へのアクセス */
	private System.Action[] updateFunctions{
		get{
			if( m_updateFunctions == null ){
				// Sized by UPDATE_TYPE.None, the last enum value, so each real state has one slot
				// and None has none; that is why Update checks for None before indexing.
				m_updateFunctions = new System.Action[ (int)UPDATE_TYPE.None ];
			}
			return m_updateFunctions;
		}
	}

	/** UIルートへのアクセス */
	private UIRoot ui_root{
		get{
			if( m_ui_root == null ){
				m_ui_root = UnityEngine.Object.FindObjectOfType<UIRoot>();
			}
			return m_ui_root;
		}
	}

	/// <summary>
	/// Returns the UI root's manualHeight as the divisor for drag input, or 0 when no UIRoot is
	/// found; with 0, UpdateMenuClose ignores input.
	/// </summary>
	private float manualWidth{
		get{ 
			if( ui_root != null ){
				return m_ui_root.manualHeight;
			}
			return 0;
		}
	}

	// 強制遷移用更新時間
	private float m_update_time;

	/** メニューを参照するためのプロパティ */
	private menu.Menu menu{
		get{
			if( m_get_menu == null ){
				m_get_menu = UnityEngine.Object.FindObjectOfType<menu.Menu>();
			}
			return m_get_menu;
		}
	}

	// 現在の更新タイプ
	private UPDATE_TYPE update_type = UPDATE_TYPE.None;

	// 登録しているエントリーリスト
	private List<BackGroundControlBase> entry_list = new List<BackGroundControlBase>();

	[SerializeField]
	private float restore_sec = 0.2f;



	// === MonoBehaviour === //
	void Awake()
	{
		entry_list.Clear();

		if( updateFunctions != null ){
			m_updateFunctions[ (int)UPDATE_TYPE.MenuOpen ] = new System.Action( UpdateMenuOpen );
			m_updateFunctions[ (int)UPDATE_TYPE.MenuClose ] = new System.Action( UpdateMenuClose );
			m_updateFunctions[ (int)UPDATE_TYPE.MenuOpening ] = new System.Action(UpdateMenuOpening );
		}

		// This zeroes both ratios on start, and it only takes effect because update_type begins as
		// None, since ChangeUpdate ignores a switch to the current state.
		ChangeUpdate( UPDATE_TYPE.MenuOpen );
	}

	// Use this for initialization
	void Start () {
		// とりあえず背景っぽいクラスをエントリー
		BackGroundControlBase[] controls = FindObjectsOfType<BackGroundControlBase>();
		if( controls != null ){
			foreach( BackGroundControlBase c in controls ){
				Entry( c );
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// 更新
		if( m_updateFunctions != null){
			if (update_type != UPDATE_TYPE.None) {
				if (null != m_updateFunctions[(int)update_type]) {
					m_updateFunctions [(int)update_type]();
				}
			}
		}
	}


	// === Public === //
	public void Entry( BackGroundControlBase a ){
		if( a != null && entry_list.Contains( a ) == false ){ 
			entry_list.Add( a );
		}
	}

	public void Release( BackGroundControlBase a ){
		if( a != null && entry_list.Contains( a ) ){
			entry_list.Remove( a );
		}
	}




	// === Private === //

	void UpdateMenuOpen(){
		if (menu != null) {
			if (menu.isOpening == false) {
				ChangeUpdate (UPDATE_TYPE.MenuClose);
			}
		}
	}

	void UpdateMenuClose(){
		// 操作情報を取得
		if( input_mgr != null && input_mgr.isPress() ){
			float w = manualWidth;
			if( w > 0 ){
				Vector2 move_pos = (Vector2)input_mgr.getMove( 0 );
				// Movement from getMove(0) is divided by the root height and scaled, vertical by
				// input_ratio.x and horizontal by input_ratio.y; e.g. a 64-pixel upward drag on a
				// 640-high root with factor 1 adds 0.1, then Clamp keeps it within [min, max].
				vartical_ratio.ratio += (move_pos.y / w) * vartical_ratio.input_ratio.x;
				horizonal_ratio.ratio += (move_pos.x / w) * horizonal_ratio.input_ratio.y;

				vartical_ratio.Clamp();
				horizonal_ratio.Clamp();

				// 背景への適応
				foreach( BackGroundControlBase bg in entry_list ){
					bg.UpdateBackGround(vartical_ratio.ratio, horizonal_ratio.ratio);
				}

			}
		}

		if (menu == null || menu.isOpening == true) {
			ChangeUpdate (UPDATE_TYPE.MenuOpening);
		}
	}

	void UpdateMenuOpening(){
		if (menu != null && menu.isOpening == false) {
			ChangeUpdate (UPDATE_TYPE.MenuClose);
		} else {
			m_update_time -= Time.deltaTime;
			if (m_update_time <= 0) {
				m_update_time = 0;
				ChangeUpdate (UPDATE_TYPE.MenuOpen);
			}
			// The scale falls linearly from 1 to 0; with restore_sec 0.2 and 0.05 s left,
			// backgrounds get a quarter of the stored offsets. Once the timer reaches 0 the scale
			// is 0, so the last frame applies no offset.
			float ratio = 0;
			if (restore_sec > 0) {
				ratio = m_update_time / restore_sec;
			}
			// 背景への適応
			foreach( BackGroundControlBase bg in entry_list ){
				bg.UpdateBackGround(vartical_ratio.ratio * ratio, horizonal_ratio.ratio * ratio);
			}
		}
	}

	// 更新タイプの切り替え
	private void ChangeUpdate( UPDATE_TYPE type ){
		// Setup runs only on an actual change, so repeated requests for MenuOpening don't restart
		// the timer; MenuClose has no setup and keeps the current ratios.
		if (update_type != type) {
			update_type = type;
			switch (update_type) {
			case UPDATE_TYPE.MenuOpen:
				{
					vartical_ratio.ratio = 0;
					horizonal_ratio.ratio = 0;
				}
				break;
			case UPDATE_TYPE.MenuOpening:
				{
					m_update_time = restore_sec;
				}
				break;
			}
		}
	}

	[System.Serializable]
	class RatioInfo{
		public float ratio;
		public float min = -1;
		public float max = 1;
		public Vector2 input_ratio = Vector2.one;

		public void Clamp(){
			ratio = Mathf.Clamp (ratio, min, max);
		}

	}

	private enum UPDATE_TYPE{
		MenuOpen,
		MenuClose,
		MenuOpening,
		None
	};
}
