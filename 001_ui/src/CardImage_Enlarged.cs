/*
 * Shows a card's enlarged illustration across the screen, lets the user pinch to zoom and drag to
 * pan, and closes it on a short tap. ChangeEnlargedStart asks CardEnlargedImageMgr for the image,
 * and its load callback moves the state machine to enlarged_in. The end of that state's In
 * animation leads to enlarged, where Update polls pinch and drag every frame. A tap or
 * ChangeEnlargedEnd moves to enlarged_out, and the end of its Out animation leads to none; each of
 * the caller's three callbacks fires at most once along the way. Screen size, card size and pan
 * range are measured when enlarged_in is left and are shared by the zoom and pan code.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CardImage_Enlarged : UI_InOut
{
	// 定数.
	private const string MERGE_CHR_PATH = "chr51/";
	private const string PATH_EXTENSION = ".png";

	// 内部クラス.
	private enum UPDATE_TYPE
	{
		/// <summary>
		/// States of the enlarged view; isEnlarged treats load and none as closed and every other
		/// value as open.
		/// </summary>
		load = 0,
		enlarged_in,
		enlarged,
		enlarged_out,
		none
	}

	/// <summary>
	/// Screen size in UI units, filled lazily by screen_size; zero means not yet computed.
	/// </summary>
	Vector2 baseSize = Vector2.zero;
	Vector2 cardSize = Vector2.zero;
	Vector3 imageBasePos = Vector3.zero;
	/// <summary>
	/// Pan target kept in full-zoom units; ConvertMovePosition scales it down to the current zoom
	/// before applying it.
	/// </summary>
	Vector3 addMovePos = Vector3.zero;
	/// <summary>
	/// How far the pan offset may go either way on each axis, computed for MAX_SCALE.
	/// </summary>
	Vector2 moveRange = Vector2.zero;
	Vector2 surplusSize = Vector2.zero;
	/// <summary>
	/// Screen size divided by card size per axis; its smaller component is baseScale.
	/// </summary>
	Vector2 baseToCardRate = Vector2.one;

	// カード基礎情報
	UPDATE_TYPE m_Update_type = UPDATE_TYPE.none;
	Dictionary<UPDATE_TYPE,Action> m_update_table = new Dictionary<UPDATE_TYPE, Action>();
	private float imageScale = 1.0f;
	private float oldImageScale = 1.0f;
	/// <summary>
	/// True while the current touch still counts as a tap that closes the view; holding, moving or
	/// zooming clears it.
	/// </summary>
	private bool isDeclareEnlarged = true;

	// コールバック.
	private Action setIcon = null;
	private Action endCallback = null;
	private Action outCallback = null;

	// 操作状態.
	private float accumulate_move = 0.0f;
	/// <summary>
	/// Set at touch start; cleared once the zoom drifts more than DECLARE_MOVE_MAG_SQR from the
	/// scale at pinch start.
	/// </summary>
	private bool declareMoveMode = false;
	private bool isDrag = false;
	private bool isMoveStart = false;
	private bool pinchMode = false;

	// 拡大表示用画像.
	[SerializeField]
	private UITexture m_texture = null;

	// インスペクタ設定変数.
	[SerializeField]
	private float TOUCH_HOLD_TIME = 0.5f;
	[SerializeField]
	private float TOUCH_CANCEL_TIME = 0.1f;
	[SerializeField]
	private float BIG_TIME = 0.2f;
	[SerializeField]
	private float DECLARE_MOVE_MAG_SQR = 0.01f;
	[SerializeField]
	private float DECRARE_SCALE_MAG_SQR = 1.0f;
	[SerializeField]
	private float MAX_SCALE = 3.0f;							//!< 拡大率最大値.

	// イメージのアスペクト比
	Vector2[] m_aEnlarged_size = { new Vector2(3.0f, 5.0f), new Vector2(1.0f, 1.0f), new Vector2(5.0f, 4.0f) };

	private UIRoot		m_comp_root = null;				//!< UIルート.
	private UIRoot component_root
	{ 
		get
		{
			if (m_comp_root == null)
			{
				m_comp_root = (UIRoot)UnityEngine.Object.FindObjectOfType(typeof(UIRoot));
			}

			return m_comp_root;
		}
	}

	private UICamera	m_comp_camera = null;			//!< UIカメラ.
	private UICamera component_camera
	{ 
		get
		{
			if (m_comp_camera == null)
			{
				m_comp_camera = (UICamera)UnityEngine.Object.FindObjectOfType(typeof(UICamera));
			}

			return m_comp_camera;
		}
	}

	private UITexture	m_comp_texture = null;	//!< 画像.
	private UITexture component_texture
	{ 
		get
		{
			if (m_comp_texture == null)
			{
				// GetComponentInChildren skips inactive objects by default, so the object is
				// activated briefly for the search and then returned to its previous active state.
				bool isActive = gameObject.activeSelf;
				gameObject.SetActive(true);
				m_comp_texture = this.gameObject.GetComponentInChildren<UITexture>();
				gameObject.SetActive(isActive);
			}

			return m_comp_texture;
		}
	}

	private UIButtonMessage m_comp_button_press = null;
	private UIButtonMessage component_button_press
	{ 
		get
		{
			// Each getter adds its own UIButtonMessage on first access, so press and release get
			// separate components that send OnPress to pressCard and OnRelease to releaseCard on
			// this object.
			if (m_comp_button_press == null)
			{
				m_comp_button_press = this.gameObject.AddComponent<UIButtonMessage>();
				if (m_comp_button_press != null)
				{
					m_comp_button_press.trigger = UIButtonMessage.Trigger.OnPress;
					m_comp_button_press.target = gameObject;
					m_comp_button_press.functionName = "pressCard";
				}
			}

			return m_comp_button_press;
		}
	}

	private UIButtonMessage m_comp_button_release = null;
	private UIButtonMessage component_button_release
	{ 
		get
		{
			if (m_comp_button_release == null)
			{
				m_comp_button_release = this.gameObject.AddComponent<UIButtonMessage>();
				if (m_comp_button_release != null)
				{
					m_comp_button_release.trigger = UIButtonMessage.Trigger.OnRelease;
					m_comp_button_release.target = gameObject;
					m_comp_button_release.functionName = "releaseCard";
				}
			}

			return m_comp_button_release;
		}
	}

	private int m_cardID = 0;

	private CardCsvData m_card_csv_data = null;	//!< カードの射影データ.
	private CardCsvData carsCsv
	{
		get
		{
			// A non-positive ID clears the cache and yields null. Otherwise the data is fetched
			// once and reused until m_card_csv_data is reset; enlarged_in resets it, so an ID set
			// by setCardID is picked up.
			if (this.m_cardID <= 0)
			{
				this.m_card_csv_data = null;
			}
			else
			if (this.m_card_csv_data == null)
			{
				if( TSingleton<CardDataContainer>.Instance != null)
				{
					this.m_card_csv_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(this.m_cardID);
				}
			}

			return this.m_card_csv_data;
		}
	}

	Vector2 screen_size
	{
		get
		{
			// Computed once: height is the root's manualHeight and width follows the screen
			// aspect, so manualHeight 960 on a 1080x1920 screen gives (540, 960).
			if (this.baseSize.magnitude == 0.0f)
			{
				if (this.component_root != null)
				{
					this.baseSize = new Vector2((float)(this.m_comp_root.manualHeight * Screen.width / Screen.height), (float)this.m_comp_root.manualHeight);
				}
			}
			return this.baseSize;
		}
	}
	Vector2 card_size
	{
		get
		{
			// Card height matches the screen height and width follows the card's aspect ratio, so
			// screen height 960 with a 3:5 card gives (576, 960). The size stays zero while no
			// card data is found.
			if (this.cardSize.magnitude == 0.0f && this.carsCsv != null)
			{
				if (this.screen_size.magnitude > 0.0f)
				{
					Vector2 tmp_scale = this.GetEnlargedSize((ui.cardinfo.ENLARGED_SIZE)this.carsCsv.enlarged_size);
					this.cardSize.y = this.screen_size.y;
					this.cardSize.x = this.cardSize.y * tmp_scale.x / tmp_scale.y;
				}
			}
			return this.cardSize;
		}
	}
	private float baseScale
	{
		get
		{
			// With screen (540, 960) and card (576, 960) the rates are (0.9375, 1) and baseScale
			// is 0.9375.
			return Mathf.Min(this.baseToCardRate.x, this.baseToCardRate.y);
		}
	}
	private Vector3 imagePosition
	{
		get
		{
			return this.m_texture.gameObject.transform.localPosition;
		}
		set
		{
			// 移動量計算.
			Vector3 _move_pos = value - this.m_texture.gameObject.transform.localPosition;
			// Each position change adds its length to accumulate_move, which isChangeEnlarged
			// compares with BIG_TIME to tell a pan from a tap.
			this.accumulate_move += _move_pos.magnitude;

			// 座標変更.
			this.m_texture.gameObject.transform.localPosition = value;
		}
	}
	private float imageScaleValue
	{
		get
		{
			return this.imageScale;
		}
		set
		{
			this.imageScale = value;
			if (this.declareMoveMode == true)
			{
				// Zooming this far from the scale at pinch start means the touch is no longer a
				// tap.
				if (Mathf.Abs(this.imageScaleValue - this.oldImageScale) > this.DECLARE_MOVE_MAG_SQR)
				{
					this.declareMoveMode = false;
				}
			}
		}
	}
	private bool isDragFromOutSide
	{
		get
		{
			return this.isDrag;
		}
		set
		{
			// Gesture tracking resets only on a change, so each press starts a fresh tap check.
			// releaseCard writes isDrag directly, which leaves these flags for isChangeEnlarged to
			// read.
			if (this.isDrag != value)
			{
				// ドラッグ状態の初期化.
				this.isDrag = value;
				this.isDeclareEnlarged = true;
				this.isMoveStart = false;
				this.declareMoveMode = true;
				this.accumulate_move = 0.0F;
			}
		}
	}
	private bool isChangeEnlarged
	{
		get
		{
			// Once cleared, the flag stays false for this touch. A zoom change, movement over
			// BIG_TIME, or a hold of TOUCH_HOLD_TIME or longer clears it; a true result makes
			// releaseCard close the view.
			if (this.isDeclareEnlarged == true)
			{
				if (this.declareMoveMode == false)
				{
					this.isDeclareEnlarged = false;
				}
				else
				if (this.accumulate_move > this.BIG_TIME)
				{
					this.isDeclareEnlarged = false;
				}
				else
				if (TSingleton<InputMgr>.I.getPressTime() >= this.TOUCH_HOLD_TIME)
				{
					this.isDeclareEnlarged = false;
				}
			}

			return this.isDeclareEnlarged;
		}
	}
	private bool isPressToCloseEnabled
	{
		get
		{
			// Panning starts only once the press has lasted TOUCH_CANCEL_TIME and then stays on
			// until the next press; the hold check here also ends tap detection.
			if (this.isDrag == true)
			{
				float _hold_time = TSingleton<InputMgr>.I.getPressTime();

				if (this.isDeclareEnlarged == true)
				{
					if (_hold_time >= this.TOUCH_HOLD_TIME)
					{
						this.isDeclareEnlarged = false;
					}
				}

				if (this.isMoveStart == false)
				{
					if (_hold_time >= this.TOUCH_CANCEL_TIME)
					{
						this.isMoveStart = true;
					}
				}

				return this.isMoveStart;
			}
			else
			{
				return false;
			}
		}
	}
	private bool isPinch
	{
		get
		{
			bool _ret = TSingleton<InputMgr>.I.isPinch();
			// The scale is stored on the frame a pinch begins, and CalcPinchScale multiplies this
			// stored scale rather than the current one, so the zoom does not compound from frame
			// to frame.
			if (this.pinchMode != _ret)
			{
				this.pinchMode = _ret;
				if (this.pinchMode == true)
				{	//!< ピンチ開始時.
					this.oldImageScale = this.imageScaleValue;
				}
			}

			return this.pinchMode;
		}
	}
	float pinch_scale
	{
		get
		{
			return TSingleton<InputMgr>.I.getPinchPerDistance();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		ServiceLocator<CardEnlargedImageMgr>.I.initialize();

		this.imageBasePos = this.m_texture.gameObject.transform.localPosition;

		// Only the enlarged state has a per-frame handler; every other state waits for a load or
		// animation callback.
		this.m_update_table.Add(UPDATE_TYPE.enlarged, UpdateEnlarged);

		this.m_Update_type = UPDATE_TYPE.none;

		// 拡大用当たり判定のエリアを広げる.
		if (null != this.collider)
		{
			BoxCollider _boxCol = this.collider as BoxCollider;
			if (null != _boxCol)
			{
				// Widens the collider to the card info size so touches across that area hit this
				// object.
				_boxCol.size = new Vector3(Global.VALUE_CARDINFO_WIDTH, Global.VALUE_CARDINFO_HEIGHT, _boxCol.size.z);
			}
		}
	}

	protected override void Update()
	{
		// うごき.
		base.Update();

		// 拡大表示更新.
		if (this.m_update_table.ContainsKey(this.m_Update_type))
		{
			this.m_update_table[this.m_Update_type]();
		}
	}

	public void HideImage()
	{
		this.HideObject();
	}

	public void setCardID(int cardID)
	{
		this.m_cardID = cardID;
	}

	// 拡大表示中であるか.
	public bool isEnlarged()
	{
		switch (m_Update_type)
		{
		case UPDATE_TYPE.load:
		case UPDATE_TYPE.none:
			return false;
		default:
			return true;
		}
	}

	// 拡大開始をリクエスト.
	public bool ChangeEnlargedStart(Action setIcon, Action endCallback, Action closeCallback)
	{
		// Opening is refused while the view is already opening, open or closing, and for a card ID
		// that is not positive.
		if (isEnlarged())
		{
			return false;
		}

		if (m_cardID <= 0)
		{
			return false;
		}

		// setIcon is stored before the request because entering enlarged_in invokes it. A rejected
		// request drops it and returns false. True means only that loading was accepted; the state
		// changes when LoadEnlargedIconCallback runs.
		this.setIcon = setIcon;
		if( !LoadEnlargedIcon(m_cardID, false) )
		{
			this.setIcon = null;
			return false;
		}

		this.endCallback = endCallback;
		this.outCallback = closeCallback;

		return true;
	}

	// 拡大表示終了をリクエスト.
	public void ChangeEnlargedEnd()
	{
		// Only an opening or open view can start closing; a request in any other state is ignored.
		switch( m_Update_type )
		{
		case UPDATE_TYPE.enlarged_in:
		case UPDATE_TYPE.enlarged:
			ChangeUpdate(UPDATE_TYPE.enlarged_out);
			break;
		}
	}


	// 拡大表示中更新.
	private void UpdateEnlarged()
	{
		// Pinch and pan can both run in one frame. isPinch is read every frame so that the scale
		// at pinch start is captured.
		if (this.isPinch)
		{
			UpdatePinchScale();
		}

		if(this.isPressToCloseEnabled)
		{
			UpdateMovePosition();
		}
	}

	// 更新状態を変更.
	private void ChangeUpdate( UPDATE_TYPE _type )
	{
		// Exit actions for the old state run first, then the new state is recorded, then its entry
		// actions run. Because the new state is recorded before entry, a nested ChangeUpdate from
		// a callback or animation end treats it as the state being left.
		if( m_Update_type == _type )
		{
			return;
		}

		switch (m_Update_type)
		{
		// Leaving enlarged_in measures the layout, starts the pan from the texture's current
		// position, and turns on press and release messages until enlarged_out.
		case UPDATE_TYPE.enlarged_in:
			// 終了時拡大率保存.
			this.baseToCardRate = this.CalcEnlargedScale();

			// 拡大表示の移動量算出.
			this.surplusSize = CalcEnlargedSurplus();
			// With the default scales 1 and 3, card (576, 960) and surplus (36, 0), moveRange is
			// (558, 960).
			this.moveRange = this.CalcEnlargedMoveSize(this.MAX_SCALE);

			// 拡大表示終了時の画像座標.
			this.addMovePos = this.m_texture.gameObject.transform.localPosition;

			// ドラッグ操作開始フラグON.
			this.ChangeDlagMessageEnabled(true);
			break;

		case UPDATE_TYPE.enlarged_out:
			if (this.outCallback != null)
			{
				// Each callback is cleared before it runs, so it fires at most once even if it
				// re-enters ChangeUpdate.
				Action tmp = this.outCallback;
				this.outCallback = null;
				tmp();
			}

			// テクスチャの破棄.
			if (null != this.component_texture)
			{
				// Drops the shown texture once closing has finished.
				m_comp_texture.mainTexture = null;
			}

			break;
		}

		this.m_Update_type = _type;

		switch (this.m_Update_type)
		{
		case UPDATE_TYPE.enlarged_in:
			// サイズは1が基本とする.
			this.cardSize = Vector2.zero;
			this.m_card_csv_data = null;

			this.m_texture.gameObject.transform.localPosition = this.imageBasePos;
			this.imageScale = this.DECRARE_SCALE_MAG_SQR;
			this.m_texture.gameObject.transform.localScale = this.card_size * this.imageScaleValue;

			if (this.setIcon != null)
			{
				Action tmp = this.setIcon;
				this.setIcon = null;
				tmp();
			}

			// 開始アニメーション
			this.ChangeInOut(UI_InOut.ANIMATION.In, AnimInEndCallback);
			break;

		case UPDATE_TYPE.enlarged_out:
			this.ChangeDlagMessageEnabled(false);
			if (this.endCallback != null)
			{
				Action tmp = this.endCallback;
				this.endCallback = null;
				tmp();
			}

			// 終了アニメーション
			this.ChangeInOut(UI_InOut.ANIMATION.Out, AnimOutEndCallback);
			break;
		}
	}

	#region 拡大操作処理

	// ピンチ.
	private void UpdatePinchScale()
	{
		CalcPinchScale(this.pinch_scale);
		ConvertMovePosition();
	}
	private void UpdateMovePosition()
	{
		this.CalcMovePosition(TSingleton<InputMgr>.I.getMove(0));
		this.ConvertMovePosition();
	}

	/// <summary>
	/// Scale is the scale at pinch start times the pinch value, clamped to [DECRARE_SCALE_MAG_SQR,
	/// MAX_SCALE]; with the defaults, 1.5 × 2.5 = 3.75 becomes 3.
	/// </summary>
	private void CalcPinchScale(float _pinch)
	{
		// スケール計算.
		this.imageScaleValue = Mathf.Clamp(this.oldImageScale * _pinch, DECRARE_SCALE_MAG_SQR, this.MAX_SCALE);

		m_texture.gameObject.transform.localScale = new Vector3(this.card_size.x * this.imageScaleValue, this.card_size.y * this.imageScaleValue, m_texture.gameObject.transform.localScale.z);

	}
	private void CalcMovePosition(Vector3 _move)
	{
		// An axis can pan only once the zoom reaches its threshold, which is the axis rate over
		// baseScale. With rates (0.9375, 1) the thresholds are 1 and about 1.067, so at scale 1
		// only x moves. Finger movement is multiplied by MAX_SCALE / scale (2 at scale 1.5)
		// because addMovePos is kept in full-zoom units.
		float _base_rate = this.baseToCardRate.x / this.baseScale;
		_move.x *= this.MAX_SCALE / this.imageScaleValue;
		if (this.imageScaleValue < _base_rate)
		{
			_move.x = 0.0f;
		}

		_base_rate = this.baseToCardRate.y / this.baseScale;
		_move.y *= this.MAX_SCALE / this.imageScaleValue;
		if (this.imageScaleValue < _base_rate)
		{
			_move.y = 0.0f;
		}

		this.addMovePos = this.ClampPinchScalePosition(this.addMovePos + _move, this.moveRange);
	}
	private void ConvertMovePosition()
	{
		Vector3 _move = this.addMovePos - this.imageBasePos;

		// The stored offset is scaled by how far the zoom sits between the axis threshold and
		// MAX_SCALE. Threshold 1, scale 2 and MAX_SCALE 3 give 0.5, so an offset of 400 is shown
		// as 200; at or below the threshold the axis stays at the base position.
		float _base_rate = this.baseToCardRate.x / this.baseScale;
		if (this.imageScaleValue <= _base_rate)
		{
			_move.x = 0.0f;
		}
		else
		{
			_move.x *= (this.imageScaleValue - _base_rate) / (this.MAX_SCALE - _base_rate);
		}

		_base_rate = this.baseToCardRate.y / this.baseScale;
		if (this.imageScaleValue <= _base_rate)
		{
			_move.y = 0.0f;
		}
		else
		{
			_move.y *= (this.imageScaleValue - _base_rate) / (this.MAX_SCALE - _base_rate);
		}

		this.imagePosition = this.ClampPinchScalePosition(this.imageBasePos + _move, this.CalcEnlargedMoveSize(this.imageScaleValue) );
	}

	// 移動可能範囲抑制.
	// ピンチ後の座標を, 移動可能抑制内に抑える.
	private Vector3 ClampPinchScalePosition(Vector3 pos, Vector2 edge )
	{
		// ピンチ後の移動量取得.
		Vector3 move = pos - this.imageBasePos;
		// Offset is limited to ±moveRange on each axis around imageBasePos.
		move.x = Mathf.Clamp(move.x, -this.moveRange.x, this.moveRange.x);
		move.y = Mathf.Clamp(move.y, -this.moveRange.y, this.moveRange.y);

		// 完了.
		return this.imageBasePos + move;
	}

	// 拡大表示イメージ移動範囲を求める.
	// どの程度拡大表示を移動できるか.
	// 見えなくなるよりも少ない量を返却する.
	// あくまで計算上の最大値.
	private Vector2 CalcEnlargedMoveSize(float nowScale )
	{
		// Growth beyond the starting scale on each axis, less the screen margin in surplusSize,
		// halved because the image can slide that far either way.
		float surp_scale = nowScale - DECRARE_SCALE_MAG_SQR;
		float x = card_size.x * surp_scale;
		float y = card_size.y * surp_scale;

		// 計算結果.
		return new Vector2(Mathf.Abs(x - this.surplusSize.x), Mathf.Abs(y - this.surplusSize.y)) * 0.5f;
	}

	#endregion
	#region 画像サイズ計算
	// 拡大画像のサイズを求める.
	private Vector2 CalcEnlargedScale()
	{
		// サイズの倍率を求める.
		return new Vector2((float)(this.screen_size.x / this.card_size.x), (float)(this.screen_size.y / this.card_size.y));
	}

	// 拡大画像の埋まっていない空白部分のサイズを求める.
	private Vector2 CalcEnlargedSurplus()
	{
		// サイズの差分を求める.
		Vector2 size_abs = new Vector2( Mathf.Abs((float)(screen_size.x - this.card_size.x)), Mathf.Abs((float)(this.screen_size.y - this.card_size.y)));
		// Absolute gap between screen and card size per axis, e.g. (36, 0) for screen (540, 960)
		// and card (576, 960).
		return size_abs;
	}
	#endregion
	// 表示画像を取得します.
	private bool LoadEnlargedIcon( int card_id, bool use_png )
	{
		// これ以上処理続行できない.
		if( ServiceLocator<CardEnlargedImageMgr>.Instance == null )
		{
			return false;
		}

		string _url_path = GetEnlargedIconPath(card_id, use_png);
		// False when the manager rejects the request; the image arrives through
		// LoadEnlargedIconCallback.
		if( !ServiceLocator<CardEnlargedImageMgr>.Instance.LoadImage(_url_path, LoadEnlargedIconCallback) )
		{
			return false;
		}

		return true;
	}

	// 表示画像取得コールバック
	private void LoadEnlargedIconCallback( UnityEngine.Texture2D icon, string url )
	{
		// Loading has finished, so the state moves to enlarged_in, which sizes the image and
		// starts the In animation.
		component_texture.mainTexture = icon;

		// ロード完了.
		ChangeUpdate(UPDATE_TYPE.enlarged_in);
	}

	// 拡大画像のパスを取得します.
	private string GetEnlargedIconPath( int card_id, bool _is_use_png )
	{
		string _res_name = GetEnlargedIconName(card_id, _is_use_png);
		return TSingleton<SettingsMgr>.I.settings.res_img_url + MERGE_CHR_PATH + _res_name + PATH_EXTENSION;
	}

	// 拡大画像の名前を取得します.
	private string GetEnlargedIconName( int card_id, bool _is_use_png )
	{
		string _res_name = TextureMgr.getCardIconName(card_id, 51, _is_use_png);
		// Only the file-name part of the icon name is kept and joined onto the enlarged image
		// path.
		return Path.GetFileName(_res_name);
	}

	#region 各種コールバック
	// カードをおした.
	private void pressCard()
	{
		this.isDragFromOutSide = true;
	}

	// カードをはなした.
	private void releaseCard()
	{
		// A release during a pinch is ignored and the drag continues; otherwise a touch still
		// judged a tap closes the view.
		if (this.isDrag == true)
		{
			if (isPinch)
			{
				return;
			}

			this.isDrag = false;

			// 閉じる.
			if(this.isChangeEnlarged)
			{	// 開始処理済み.
				this.ChangeEnlargedEnd();
			}
		}
	}

	/// <summary>
	/// Reading the getters creates the two message components on first use.
	/// </summary>
	private void ChangeDlagMessageEnabled(bool setEB)
	{
		if (component_button_press != null)
		{
			this.m_comp_button_press.enabled = setEB;
		}

		if (component_button_release != null)
		{
			this.m_comp_button_release.enabled = setEB;
		}
	}

	// 開始演出終了.
	private void AnimInEndCallback()
	{
		ChangeUpdate(UPDATE_TYPE.enlarged);
	}

	// 終了演出終了.
	private void AnimOutEndCallback()
	{
		ChangeUpdate(UPDATE_TYPE.none);
	}
	#endregion

	// 外部から割り振られるサイズ
	private Vector2 GetEnlargedSize(ui.cardinfo.ENLARGED_SIZE _size)
	{
		// Indices past the end of m_aEnlarged_size fall back to its 1:1 entry.
		int index = (int)_size;
		if (m_aEnlarged_size.Length > index)
		{
			return m_aEnlarged_size[index];
		}

		// エラーが起きたら1:1を返却しておく
		return m_aEnlarged_size[1];
	}
}
