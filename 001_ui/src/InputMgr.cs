/*
 * Tracks up to two touches in a singleton and turns Unity touch data into per-slot records that
 * the query methods read back. Each public query first calls update. Update runs its refresh at
 * most once per frame, guarded by the frame stamp. It handles the back key, then refreshes
 * orientation, acceleration and each touch slot, spawns tap and slide effects, and finally frees
 * slots whose touches ended or were not seen. m_push_time and m_notinput_time carry press and
 * no-input timing between calls. initialize must fill the slots before any query, loadEffect
 * supplies the effect resources, and fixupdate feeds the filter that isShake compares against.
 */
using System;
using UnityEngine;

public sealed class InputMgr : TSingleton<InputMgr>
{
	// -----------------------------------------
	// class

	/// <summary>
	/// 入力情報
	/// </summary>
	private class InputInfo
	{
		/// <summary>
		/// A value of -1 marks the slot as free; createInputInfo claims the first slot with -1.
		/// </summary>
		public int finger_id;					// 指ID
		/// <summary>
		/// Set when the slot is released, so getInputInfo can still find the final state of a
		/// finger after it lifts.
		/// </summary>
		public int last_finger_id;				// 最後の指ID
		/// <summary>
		/// Cleared for every slot at the start of each refresh; a slot still holding a finger but
		/// not refreshed is freed by releaseInputInfo.
		/// </summary>
		public bool is_update;					// 更新フラグ
		public bool is_end;						// 終了フラグ
		/// <summary>
		/// Raw Unity screen position; pos holds the same point converted to NGUI screen space.
		/// </summary>
		public Vector3 org_pos;					// 入力値の座標
		public Vector3 pos;						// スクリーン座標
		public Vector3 last_pos;				// 最後のスクリーン座標
		/// <summary>
		/// pos minus last_pos for this refresh, forced to zero on the Began frame.
		/// </summary>
		public Vector3 move;					// 移動量
		public Vector3 press_pos;				// 押下位置
		public GameObject slide_fx;				// スライドエフェクト
		/// <summary>
		/// Set as soon as a slide effect is requested, before the asynchronous creation returns, so
		/// no second request is made while waiting; destroySlideFx clears it, which tells a late
		/// callback to discard the effect.
		/// </summary>
		public bool is_slide_fx;				// スライドエフェクトを再生するフラグ

		/// <summary>
		/// 初期化
		/// </summary>
		public void init()
		{
			finger_id = -1;
			last_finger_id = -1;
			is_update = false;
			is_end = false;
			pos = Vector3.zero;
			last_pos = Vector3.zero;
			move = Vector3.zero;
			press_pos = Vector3.zero;
			UnityEngine.Object.Destroy(slide_fx);
			slide_fx = null;
			is_slide_fx = false;
		}
	}



	// -------------------------------------------------
	// パブリック変数
	// -------------------------------------------------
	public delegate bool BackCallback();			// 戻る
	/// <summary>
	/// Each subscriber returns true when it handled the back key itself; any true return stops the
	/// rest of backUpdate's back handling.
	/// </summary>
	public event BackCallback m_notify_popup_back;	// 戻る通知用ポップアップ



	// -------------------------------------------------
	// プライベート変数
	// -------------------------------------------------
	private int m_update_stamp = -1;					// 更新スタンプ
	/// <summary>
	/// realtimeSinceStartup captured at the last refresh, the base for every press and no-input
	/// comparison.
	/// </summary>
	private float m_update_time = 0f;					// 更新時間
	/// <summary>
	/// Time the first finger of the current press came down; 0 means no press is in progress.
	/// </summary>
	private float m_push_time = 0f;						// 押下時間
	/// <summary>
	/// Time the last finger was released; 0 means input is active or nothing was released yet.
	/// </summary>
	private float m_notinput_time = 0f;					// 未入力時間
	private int m_touch_count = 0;						// タッチカウント
	/// <summary>
	/// Elements stay null until initialize creates them.
	/// </summary>
	private InputInfo[] m_inputinfos = new InputInfo[ENABLE_TOUCH_COUNT];	// 入力情報
	private DeviceOrientation m_deviceOrientation;							//角度
	private Vector3	m_acceleration = Vector3.zero;							//加速度
	private Vector3	m_lowpass_value = Vector3.zero;							//低域通過情報
	private UnityEngine.Object resTapFx;									// リソース
	private UnityEngine.Object resSlideFx;
	

	// --------------------------------------------------------------------
	// 定数
	// --------------------------------------------------------------------
	private const int ENABLE_TOUCH_COUNT = 2;										// タッチ有効数
	/// <summary>
	/// Squared distance, so the real threshold is 20 units.
	/// </summary>
	private const float FLICK_DISTANCE = 20f * 20f;									// フリックと判定される距離
	private const float DRAG_TIME = 0.3f;											// ドラッグと判定される時間
	/// <summary>
	/// Squared distance, so a finger may drift up to 10 units and still count as inside the click
	/// range.
	/// </summary>
	private const float CLICK_RECT = 10f * 10f;										// クリックと判定される範囲
	private const float NOTINPUT_TIME_MAX = 10000f;									// 未入力時間最大値
	private const float ACCELEROMETER_UPDATE_INTERVAL = (1f / 60f);					// 加速度更新間隔
	private const float LOWPASS_KERNEL_WIDTHINSECONDS = 1.0f;						// 低域通過の度合い
	/// <summary>
	/// 1/60 divided by 1.0, about 0.0167, so each filter step moves the filtered value about 1.7%
	/// of the way toward the raw reading.
	/// </summary>
	private const float LOWPASS_FILTER_FACTOR = ACCELEROMETER_UPDATE_INTERVAL / LOWPASS_KERNEL_WIDTHINSECONDS;
	/// <summary>
	/// Compared with the squared magnitude, so a deviation of 2 (sqrt 4) from the filtered
	/// acceleration counts as a shake.
	/// </summary>
	private const float SHAKE_INTENSITY = 4f;										// 端末を振ったと判定される強さ
	/// <summary>
	/// Resolved to asset paths through EffectMgr.getAssetPath in loadEffect.
	/// </summary>
	private static readonly string TAP_FX_NAME = "ef_Cmn_Tap";						// タップエフェクト
	private static readonly string SLIDE_FX_NAME = "ef_Cmn_Slide";					// スライドエフェクト


	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize()
	{
		m_update_stamp = -1;
		m_update_time = 0f;
		m_push_time = 0f;
		m_notinput_time = 0f;
		m_touch_count = 0;
		// Replaces every slot with a new record reset to the free state.
		for (int i=0; i<m_inputinfos.Length; ++i) {
			m_inputinfos[i] = new InputInfo();
			m_inputinfos[i].init();
		}
		m_deviceOrientation = DeviceOrientation.Unknown;
		m_acceleration = Vector3.zero;
		m_lowpass_value = Vector3.zero;
		// NGUI multi-touch starts off; callers enable it through setEnableMultiTouch.
		setEnableMultiTouch(false);

		return true;
	}
	/// <summary>
	/// エフェクトのロード
	/// </summary>
	public void loadEffect()
	{
		// Each load callback stores its resource; until a callback has run, the matching field is
		// null and create2D receives null.
		string path = null;
		path = EffectMgr.getAssetPath(TAP_FX_NAME);
		ServiceLocator<FileLoader>.Instance.load(path,(string assetPath,UnityEngine.Object obj) => {
			resTapFx = obj;
		},false);
		path = EffectMgr.getAssetPath(SLIDE_FX_NAME);
		ServiceLocator<FileLoader>.Instance.load(path,(string assetPath,UnityEngine.Object obj) => {
			resSlideFx = obj;
		},false);

	}
	/// <summary>
	///  更新
	/// </summary>
	public void update()
	{
		// 更新チェック
		if (m_update_stamp == Time.frameCount) {
			// Already refreshed this frame, so repeated queries in one frame cost nothing.
			return;
		}
		// Runs before the WebMgr check and before the stamp is set, so while WebMgr is absent it
		// runs on every call within a frame.
		backUpdate();	
		// WebMgrが存在しない場合は更新しない
		if(TSingleton<WebMgr>.CurrentInstance == null)
		{
			// Without WebMgr the stamp and all touch state stay as they were after the last
			// refresh.
			return;
		}
		m_update_stamp = Time.frameCount;

		m_update_time = Time.realtimeSinceStartup;
		m_deviceOrientation = Input.deviceOrientation;
		m_acceleration = Input.acceleration;
		for (int i=0; i<m_inputinfos.Length; ++i) {
			// Mark every slot stale; only touches seen in this refresh mark theirs again.
			m_inputinfos[i].is_update = false;
		}
		m_touch_count = Input.touchCount;
		// Touches beyond the two slots get null from createInputInfo and are skipped.
		for (int i=0; i<m_touch_count; ++i) {
			Touch touch = Input.GetTouch(i);
			InputInfo info = createInputInfo(touch.fingerId);
			if (info == null) {
				continue;
			}

			info.is_update = true;
			info.org_pos = touch.position;
			info.pos = Global.convPosUnityScreenToNGUIScreen(info.org_pos);
			info.move = info.pos - info.last_pos;
			switch (touch.phase) {
			// An ended touch records is_end and skips effects and the last_pos update;
			// releaseInputInfo frees its slot at the end of this same refresh.
			case TouchPhase.Ended:
				info.is_end = true;
				continue;
			case TouchPhase.Began:
				info.move = Vector3.zero;
				info.press_pos = info.pos;
				// Only the first finger of a press sets the push time; a second finger landing
				// later does not restart it. It also leaves the no-input state.
				if (m_push_time == 0f) {
					m_push_time = m_update_time;
					m_notinput_time = 0f;
				}
				//チュートリアル中以外
				if(TSingleton<tutorial.TutorialMgr>.CurrentInstance.isRunning == false)
				{
					// タップエフェクトの生成 
					TSingleton<EffectMgr>.Instance.create2D(resTapFx, Global.ANCHOR.LT, Global.LAYER.TOP, 0f, (fxobj) =>
					{
						if (fxobj == null)
						{
							return;
						}
						// The closure reads info.pos when the callback runs, placing the tap
						// effect at the touch's position at that moment.
						fxobj.transform.localPosition = info.pos;
						TSingleton<EffectMgr>.Instance.registProxyUpdate(fxobj);
					});				
				}
				
				break;
			}
			if (TSingleton<tutorial.TutorialMgr>.CurrentInstance.isRunning == false)
			{
				// A slide effect is requested once per touch, only after the finger has moved and
				// no effect is held or pending.
				if ((info.slide_fx == null) && (info.is_slide_fx == false) && (info.move != Vector3.zero))
				{
					info.is_slide_fx = true;
					TSingleton<EffectMgr>.Instance.create2D(resSlideFx, Global.ANCHOR.LT, Global.LAYER.TOP, 0f, (GameObject fxObj) =>
					{
						if (fxObj == null)
						{
							return;
						}
						if (info != null)
						{
							// The touch was released before the effect arrived, so the effect is
							// handed to its auto-destroy component instead of being attached.
							if (info.is_slide_fx == false)
							{
								AutoDestroyInspector inspector = fxObj.GetComponent<AutoDestroyInspector>();
								inspector.enabled = true;
								fxObj = null;
								return;
							}
							info.slide_fx = fxObj;
							TSingleton<EffectMgr>.Instance.registProxyUpdate(info.slide_fx);
							info.slide_fx.transform.localPosition = info.pos;
						}
					});
				}
				// Keeps a held slide effect under the finger every refresh.
				if (info.slide_fx != null)
				{
					info.slide_fx.transform.localPosition = info.pos;
				
				}
			}
			info.last_pos = info.pos;
		}
		// Runs after all touches are processed, so slots of ended or missing fingers are freed
		// only once this refresh is complete.
		releaseInputInfo();
	}

	/// <summary>
	/// Passes one raw reading to the low-pass filter per call; the filter factor assumes calls
	/// about 1/60 s apart.
	/// </summary>
	public void fixupdate()
	{
		lowPassFilterAccelerometer(Input.acceleration);
	}

	/// <summary>
	/// マルチタッチ設定
	/// </summary>
	public void setEnableMultiTouch(bool is_multi)
	{
		// Sets NGUI's static UICamera flag, which affects all NGUI input, not only this manager.
		UICamera.allowMultiTouch = is_multi;
	}

	/// <summary>
	/// 元の座標取得
	/// </summary>
	public Vector3 getOrgPos(int id=0)
	{
		// id is a slot index, not a finger id; ids of 2 or more return zero.
		if (id >= ENABLE_TOUCH_COUNT) {
			return Vector3.zero;
		}

		update();
		InputInfo info = m_inputinfos[id];
		// Zero only for a slot never used since initialize; a released slot keeps last_finger_id,
		// so its final values stay readable.
		if (info.finger_id == -1 && info.last_finger_id == -1) {
			return Vector3.zero;
		}

		return info.org_pos;
	}
	/// <summary>
	/// 指IDを使った座標取得
	/// </summary>
	public Vector3	getOrgPosForFingerID(int finger_id,bool is_not_last_finger_id=true)
	{
		update();
		// With the default true, a finger that has lifted is still found through last_finger_id,
		// returning its final raw position.
		InputInfo info = getInputInfo(finger_id,is_not_last_finger_id);
		if (info != null) {
			return info.org_pos;
		}
		return Vector3.zero;
	}
	/// <summary>
	/// 座標取得
	/// </summary>
	public Vector3 getPos(int id=0)
	{
		if (id >= ENABLE_TOUCH_COUNT) {
			return Vector3.zero;
		}

		update();
		InputInfo info = m_inputinfos[id];
		if (info.finger_id == -1 && info.last_finger_id == -1) {
			return Vector3.zero;
		}

		return info.pos;
	}

	/// <summary>
	/// 最新座標取得
	/// </summary>
	public Vector3 getLastPos(int id=0)
	{
		if (id >= ENABLE_TOUCH_COUNT) {
			return Vector3.zero;
		}

		update();
		InputInfo info = m_inputinfos[id];
		if (info.finger_id == -1 && info.last_finger_id == -1) {
			return Vector3.zero;
		}

		return info.last_pos;
	}

	/// <summary>
	/// 移動量取得
	/// </summary>
	public Vector3 getMove(int id=0)
	{
		if (id >= ENABLE_TOUCH_COUNT) {
			return Vector3.zero;
		}

		update();
		InputInfo info = m_inputinfos[id];
		if (info.finger_id == -1 && info.last_finger_id == -1) {
			return Vector3.zero;
		}

		return info.move;
	}

	/// <summary>
	/// 押下位置取得
	/// </summary>
	public Vector3 getPressPos(int id=0)
	{
		if (id >= ENABLE_TOUCH_COUNT) {
			return Vector3.zero;
		}

		update();
		InputInfo info = m_inputinfos[id];
		if (info.finger_id == -1 && info.last_finger_id == -1) {
			return Vector3.zero;
		}

		return info.press_pos;
	}

	/// <summary>
	/// 押下時間取得
	/// </summary>
	public float getPressTime()
	{
		update();
		// Seconds since the first finger came down, e.g. push at 12.0 and refresh at 12.4 gives
		// 0.4.
		return isPress() ? m_update_time - m_push_time : 0f;
	}

	/// <summary>
	/// 未入力時間取得
	/// </summary>
	public float getNotInputTime()
	{
		update();
		// Seconds since every finger lifted, e.g. released at 30.0 and refresh at 35.5 gives 5.5.
		return isNotInput() ? m_update_time - m_notinput_time : 0f;
	}
	/// <summary>
	/// 方向取得
	/// </summary>
	public DeviceOrientation getDeviceOrientation()
	{
		update();
		return m_deviceOrientation;
	}

	/// <summary>
	/// 加速取得
	/// </summary>
	public Vector3	getAcceleration()
	{
		update();
		return m_acceleration;
	}
	/// <summary>
	/// ピンチ中心からの距離取得
	/// </summary>
	public float getPinchPressDistance()
	{
		update();
		if (!isPinch()) {
			return -1f;
		}
		// Distance between the two slots' press positions.
		return (getPressPos(1) - getPressPos(0)).magnitude;
	}

	/// <summary>
	/// ピンチ間距離取得
	/// </summary>
	public float getPinchDistance()
	{
		update();
		if (!isPinch()) {
			return -1f;
		}

		// Uses last_pos, which equals pos after a refresh for any touch that did not end.
		return (getLastPos(1) - getLastPos(0)).magnitude;
	}

	/// <summary>
	/// ピンチ差分距離取得
	/// </summary>
	public float getPinchDiffDistance()
	{
		update();
		if (!isPinch()) {
			return 0f;
		}
		
		// Positive when the fingers spread, negative when they close, e.g. pressed 100 apart and
		// now 150 apart gives 50.
		return getPinchDistance() - getPinchPressDistance();
	}

	/// <summary>
	/// ピンチ割合距離取得
	/// </summary>
	public float getPinchPerDistance()
	{
		update();
		if (!isPinch()) {
			return 1f;
		}
		
		// Ratio of current to starting spread, e.g. 150 / 100 gives 1.5; 1 when not pinching.
		return getPinchDistance() / getPinchPressDistance();
	}

	/// <summary>
	/// 移動中判定
	/// </summary>
	public bool isMove(int id)
	{
		update();
		// Unlike the getters, this also returns false for a released slot.
		if (id >= ENABLE_TOUCH_COUNT || m_inputinfos[id].finger_id == -1) {
			return false;
		}
		return !getMove(id).Equals(Vector3.zero)? true : false;
	}

	/// <summary>
	/// 離し判定
	/// </summary>
	public bool isRelease()
	{
		update();
		// True only while the refresh time equals the release time, that is in the refresh where
		// the last finger lifted.
		return m_notinput_time == m_update_time ? true : false;
	}

	/// <summary>
	/// 未入力判定
	/// </summary>
	public bool isNotInput()
	{
		update();
		// Stays true from the release until the next Began clears m_notinput_time.
		return m_notinput_time != 0f ? true : false;
	}

	/// <summary>
	/// 押し判定
	/// </summary>
	public bool isPush()
	{
		update();
		// True only in the refresh where the first finger of a press came down.
		return m_push_time == m_update_time ? true : false;
	}

	/// <summary>
	/// 押下中判定
	/// </summary>
	public bool isPress()
	{
		update();
		// True from the first finger down until releaseInputInfo finds every finger gone.
		return m_push_time != 0f ? true : false;
	}

	/// <summary>
	/// クリック判定
	/// </summary>
	public bool isClick()
	{
		// Reads NGUI's click state directly and does not refresh this manager.
		return UICamera.isClick ? true : false;
	}

	/// <summary>
	/// ドラッグ判定
	/// </summary>
	public bool isDrag()
	{
		update();
		// Holding for 0.3 s or longer counts as a drag.
		return getPressTime() >= InputMgr.DRAG_TIME ? true : false;
	}

	/// <summary>
	/// フリック判定
	/// </summary>
	public bool isFlick(int id=0)
	{
		update();
		// A released slot keeps its last move, so the final step decides, e.g. move (15, 15) has
		// squared length 450, which is at least 400, so it is a flick.
		return (isRelease() && getMove(id).sqrMagnitude >= InputMgr.FLICK_DISTANCE) ? true : false;
	}
	
	/// <summary>
	/// クリック範囲内判定
	/// </summary>
	public bool isInClickRect(int id=0)
	{
		update();
		// Compares the final position with the press position, e.g. drift (6, 8) has squared
		// length 100, which is at most 100, so it is still inside.
		return (getLastPos(id) - getPressPos(id)).sqrMagnitude <= InputMgr.CLICK_RECT ? true : false;
	}
	/// <summary>
	/// 端末を揺らしたか
	/// </summary>
	public bool isShake()
	{
		// No update(); compares the raw reading with the filtered value from fixupdate.
		return ((Input.acceleration - m_lowpass_value).sqrMagnitude >= SHAKE_INTENSITY) ? true : false;
	}

	/// <summary>
	/// ピンチ判定
	/// </summary>
	public bool isPinch()
	{
		update();
		// Counts every Unity touch, so it can exceed the two tracked slots.
		return m_touch_count >= 2 ? true : false;
	}

	/// <summary>
	/// 入力情報生成
	/// </summary>
	private InputInfo createInputInfo(int finger_id)
	{
		// Reuses the slot already bound to this finger; otherwise claims the first free slot, or
		// returns null when both are taken.
		InputInfo retif_info = getInputInfo(finger_id);
		if (retif_info == null) {
			for (int i=0; i<m_inputinfos.Length; ++i) {
				InputInfo info = m_inputinfos[i];
				if (info.finger_id == -1) {
					retif_info = info;
					retif_info.finger_id = finger_id;
					break;
				}
			}
		}
		return retif_info;
	}

	/// <summary>
	/// 入力情報取得
	/// </summary>
	private InputInfo getInputInfo(int finger_id, bool is_not_last_finger_id=false)
	{
		// Current finger ids are matched first; last finger ids are searched only when requested.
		for (int i=0; i<m_inputinfos.Length; ++i) {
			InputInfo info = m_inputinfos[i];
			if (info.finger_id == finger_id) {
				return info;
			}
		}

		if (is_not_last_finger_id == true) {
			for (int i=0; i<m_inputinfos.Length; ++i) {
				InputInfo info = m_inputinfos[i];
				if (info.last_finger_id == finger_id) {
					return info;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 入力情報解放
	/// </summary>
	private void releaseInputInfo()
	{
		int release_num = 0;
		int use_num = 0;
		for (int i=0; i<m_inputinfos.Length; ++i) {
			InputInfo info = m_inputinfos[i];
			if (info.finger_id != -1) {
				// A slot is freed when its touch ended or was not seen in this refresh; its finger
				// id moves to last_finger_id.
				if (info.is_end || !info.is_update) {
					info.last_finger_id = info.finger_id;
					info.finger_id = -1;
					info.is_update = false;
					info.is_end = false;
					// The record is a class instance, so changes made through the ref parameter
					// land in the slot.
					destroySlideFx(ref info);
					release_num++;
				} else {
					use_num++;
				}
			}
		}

		// The press ends only when something was freed and no finger remains, e.g. one of two
		// fingers lifting keeps the press time.
		if (release_num > 0 && use_num <= 0) {
			m_push_time = 0f;
			m_notinput_time = m_update_time;
		}
	}

	/// <summary>
	/// スライドエフェクトの削除
	/// </summary>
	private void destroySlideFx(ref InputInfo info)
	{
		info.is_slide_fx = false;
		if (info.slide_fx == null) {
			return;
		}
		AutoDestroyInspector inspector = info.slide_fx.GetComponent<AutoDestroyInspector>();
		// The effect is handed to its auto-destroy component rather than destroyed here.
		inspector.enabled = true;
		info.slide_fx = null;
	}
	
	/// <summary>
	/// ローパスフィルター通過後の加速度計測
	/// </summary>
	private void lowPassFilterAccelerometer(Vector3 accelerationRaw) {
		// Exponential moving average: each call moves the filtered value the filter factor's share
		// of the way toward the raw reading.
		m_lowpass_value = Vector3.Lerp(m_lowpass_value, accelerationRaw, InputMgr.LOWPASS_FILTER_FACTOR);
	}
	
	
	
	/// <summary>
	/// 戻るボタンによる画面遷移
	/// </summary>
	private void backUpdate()
	{
		// 通信中の場合は実行しない
		if(TSingleton<HttpMgr>.Instance.isBusy())
		{
			return;
		}
		
		// 課金中の場合は実行しない
		StoreMgr store_mgr = ServiceLocator<StoreMgr>.Instance;
		// Back handling is skipped during store connection or store initialization.
		if(store_mgr != null)
		{
			if(store_mgr.get_store_conn)
			{
				return;
			}
			if(store_mgr.IsStoreFlags(StoreMgr.Store.Initialize))
			{
				return;
			}
		}
		
		// ストア情報取得中の場合は実行しない
		ShopMgr shop_mgr = ServiceLocator<ShopMgr>.Instance;
		// Shop communication also blocks back handling.
		if(shop_mgr != null && shop_mgr.IsCommunication)
		{
			return;
		}
		
		// ファイルロード中の場合は実行しない
		FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
		// A file load in progress blocks back handling.
		if(fileLoader != null && fileLoader.isLoading())
		{
			return;
		}
		
		// アセットバンドル更新中の場合は実行しない
		PatchSystem patchSystem = ServiceLocator<PatchSystem>.instanceNoCreate;
		// instanceNoCreate is used, so an absent PatchSystem simply does not block.
		if(patchSystem != null && patchSystem.isUpdating())
		{
			return;
		}
		
		// チュートリアル中の場合は実行しない
		if(TSingleton<tutorial.TutorialMgr>.CurrentInstance != null && TSingleton<tutorial.TutorialMgr>.CurrentInstance.isRunning)
		{
			return;
		}
		// 戻るボタンチェック
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Androidの「戻る」ボタン押下
			if(m_notify_popup_back != null)
			{
				// Every subscriber is called, even after one has returned true; the count only
				// decides whether to stop.
				int result_count = 0;
				Delegate[] invocation_list = m_notify_popup_back.GetInvocationList();
				// Each Delegate in the invocation list is cast to BackCallback by the foreach.
				foreach (BackCallback call in invocation_list)
				{
					if(call())
					{
						result_count++;
					}
				}
				if(0 < result_count)
				{
					// ポップアップ表示時は実行しない
					return;
				}
			}
			
			// メニュー表示中の場合はメニューを閉じる
			if(TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null)
			{
				if(TSceneBaseBehaviourSingleton<menu.Menu>.Instance.isOpening)
				{
					// An open menu is closed by the back key, and the scene is not notified.
					TSceneBaseBehaviourSingleton<menu.Menu>.Instance.SwitchMenu();
					return;
				}
			}
			
			// 通常
			if(TSingleton<scene.SimpleSceneMgr>.CurrentInstance.isRetainsEndRenditionOfThisFrame)
			{
				// 現在のシーンで戻るボタンを押した時の処理を実行してシーンを遷移を決定
				TSingleton<scene.SimpleSceneMgr>.CurrentInstance.nowScene.notifyBack();
			}
		}
	}
}
