/*
 * Drives one enemy's HP gauge and trance gauge in the battle UI. initialize must run first: it
 * cuts the trailing two-digit index off the gauge sprite names, sets the ranges through setHP and
 * setTrance, places the condition icon and hides the object. After that, callers push values.
 * setHP, setHeal and setTrance redraw at once, while setDamage and reactionTrance start a Lerp
 * that Update steps each frame and passes to _updateHpBar or _updateTranceBar. HP is shown as
 * m_hpbar_mcnt stacked segments picked by sprite suffix, and the trance state picks the bar
 * animation and the async effect object.
 */
namespace ui.battle {
using System.Collections.Generic;
using UnityEngine;

public class EnemyHPSet : INSMonoBehaviour
{
	/// <summary>
	/// Seconds setDamage's Lerp takes to slide the HP bar from the value on screen to the new HP.
	/// </summary>
	private const float HPBAR_ANIM_TIME = 0.8f;
	/// <summary>
	/// Seconds reactionTrance's Lerp takes to slide the trance bar to the new value.
	/// </summary>
	private const float TRANCEBAR_ANIM_TIME = 0.8f;

	/// <summary>
	/// Trance bar clips: the 00 clip plays in NORMAL state and the 01 clip in TRANCE state.
	/// </summary>
	private static readonly string TRANCEGAUGE_BAR_ANIM00_NAME = "Battle_TranceGaugeBar_00";
	private static readonly string TRANCEGAUGE_BAR_ANIM01_NAME = "Battle_TranceGaugeBar_01";
	/// <summary>
	/// Effect prefabs loaded by _setTrance: FX01 names for TRANCE, FX02 names for OVER_HEAT, the
	/// _00 variant for bosses and _01 otherwise.
	/// </summary>
	private static readonly string TRANCEGAUGE_FX01_00_NAME = "ef_Btl_2D_TranceGauge00";
	private static readonly string TRANCEGAUGE_FX01_01_NAME = "ef_Btl_2D_TranceGauge01";
	private static readonly string TRANCEGAUGE_FX02_00_NAME = "ef_Btl_2D_OverHeat00";
	private static readonly string TRANCEGAUGE_FX02_01_NAME = "ef_Btl_2D_OverHeat01";

	[System.Serializable]
	private struct HPGAUGE_GROUP
	{
		public GameObject			obj;
		public common.BarBase		bar;
		public UISprite				bar_img;
		public UISprite				dmybar_img;
		public UISprite				attr_icon;
		public UISprite				job_icon;
		public UISprite				attr_cover;
	}
	/// <summary>
	/// dmybar_img sits under bar_img and shows the next lower segment's sprite; it is scaled to
	/// zero when no lower segment is left.
	/// </summary>
	[SerializeField] private HPGAUGE_GROUP	m_hpgauge_grp;
	[SerializeField] private BattleCondIcon	m_cond_icon;

	[System.Serializable]
	private struct TRANCEGAUGE_GROUP
	{
		public GameObject							obj;
		public UISprite								cover_img;
		public common.BarBase						bar;
		public UISprite								bar_img;
		public Animation							bar_anim;
		public UISprite								trancefont_img;
		public UISprite								ohfont_img;
		public UISprite								ohturnfont_img;
		public common.NumberTipSpriteLong			ohturn_num;
		/// <summary>
		/// Offset added to the condition icon's saved base position when the enemy has no trance
		/// gauge (state NONE).
		/// </summary>
		public Vector2								revise_cond_icon_pos;
	}
	[SerializeField] private TRANCEGAUGE_GROUP		m_trancegauge_grp;

	/// <summary>
	/// Parent for the enemy name widget, which is created there only while it has no children.
	/// </summary>
	[SerializeField] private GameObject nameLink;

	private bool				m_is_boss = false;
	private string				m_hpbar_img_name = string.Empty;
	private long				m_hp = 0;
	private long				m_hp_max = 0;
	/// <summary>
	/// Number of HP segments; setMHP divides the max HP by it, so it must not be zero.
	/// </summary>
	private int					m_hpbar_mcnt = 0;
	/// <summary>
	/// Scale read at initialize and restored whenever the dummy bar has a lower segment to show.
	/// </summary>
	private Vector3				m_hpdmybar_scale = Vector3.zero;
	private Lerp				m_hpbar_anim;
	private ENEMY_TRANCE_GAUGE_STATE	m_trance_state = ENEMY_TRANCE_GAUGE_STATE.NONE;
	private string				m_trancecover_img_name = string.Empty;
	private string				m_trancebar_img_name = string.Empty;
	private string				m_trancefont_img_name = string.Empty;
	private int				m_trance = 0;
	private int				m_mtrance = 0;
	private Lerp				m_trancebar_anim;
	/// <summary>
	/// The effect object and its rymFX are owned here and destroyed on a state change to a
	/// different effect, in initialize, and in OnDestroy.
	/// </summary>
	private GameObject			m_trancegauge_fx_obj = null;
	rhyme.rymFX					m_trancegauge_fx = null;
	/// <summary>
	/// The base position is captured only once, so later initialize calls do not pick up an offset
	/// applied earlier.
	/// </summary>
	private bool				m_cond_icon_pos_saved = false;
	private Vector3				m_cond_icon_base_pos = Vector3.zero;
	private EnemyName enemyName;
	private Enemy	parentEnemy;

	/*-------------------------------------*/
	// Property
	/*-------------------------------------*/
	public long hp { get { return(m_hp); } }

	/*-------------------------------------*/
	// virtual
	/*-------------------------------------*/
	void Update()
	{
		// HPゲージアニメ
		if (m_hpbar_anim.isEnd() == false) {
			m_hpbar_anim.update(Time.deltaTime);
			// The Lerp value is truncated to long, so the bar steps through whole HP values.
			_updateHpBar((long)m_hpbar_anim.getValue());
		}
		// 覚醒ゲージアニメ
		if (m_trancebar_anim.isEnd() == false) {
			m_trancebar_anim.update(Time.deltaTime);
			_updateTranceBar((int)m_trancebar_anim.getValue());
		}
		// 覚醒ゲージエフェクト
		// ※覚醒ゲージのアルファ値にゲージエフェクトのアルファ値を合わせる。
		//   アニメーションで処理できないので、ココで無理矢理に…。
		if (m_trancegauge_fx != null) {
			Color	base_color;
			base_color = new Color();
			base_color = m_trancegauge_fx.BaseColor;
			// Only alpha is taken from the bar sprite; the effect keeps its own RGB.
			base_color.a = m_trancegauge_grp.bar_img.color.a;
			m_trancegauge_fx.BaseColor = base_color;
		}
	}

	protected override void	OnDestroy()
	{
		// The effect object is released with this component.
		UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
		m_trancegauge_fx_obj = null;
		m_trancegauge_fx = null;

		base.OnDestroy();
	}

	/*-------------------------------------*/
	// Method
	/*-------------------------------------*/
	public bool	initialize(
		bool	isBoss,
		long	hpValue,
		long	mhpValue,
		int		hpBarCount,
		ENEMY_TRANCE_GAUGE_STATE	tranceState,
		int		mtranceValue,
		string	name,
		int		tribalId,
		Enemy	parent
	)
	{
		m_is_boss = isBoss;
		m_hpbar_mcnt = hpBarCount;

		// HPゲージ
		m_hpgauge_grp.bar.initialize();
		// The last two characters of the sprite's spriteName are dropped so a two-digit index can be
		// appended later, so every such spriteName needs at least two characters.
		m_hpbar_img_name = (m_hpgauge_grp.bar_img != null) ? m_hpgauge_grp.bar_img.spriteName.Substring(0, m_hpgauge_grp.bar_img.spriteName.Length-2) : string.Empty;
		// Captured before any update so _updateHpBar can restore it after zeroing it on the last
		// segment.
		m_hpdmybar_scale = (m_hpgauge_grp.dmybar_img != null) ? m_hpgauge_grp.dmybar_img.transform.localScale : Vector3.zero;

		m_cond_icon.initialize();
		m_cond_icon.setEnable(true);

		//覚醒ゲージ
		if( m_trancegauge_grp.obj != null ) {
			m_trance_state = tranceState;
			m_trancecover_img_name = (m_trancegauge_grp.cover_img != null) ? m_trancegauge_grp.cover_img.spriteName.Substring(0, m_trancegauge_grp.cover_img.spriteName.Length-2) : string.Empty;
			m_trancebar_img_name = (m_trancegauge_grp.bar_img != null) ? m_trancegauge_grp.bar_img.spriteName.Substring(0, m_trancegauge_grp.bar_img.spriteName.Length-2) : string.Empty;
			m_trancefont_img_name = (m_trancegauge_grp.trancefont_img != null) ? m_trancegauge_grp.trancefont_img.spriteName.Substring(0, m_trancegauge_grp.trancefont_img.spriteName.Length-2) : string.Empty;
			// With state NONE the whole trance gauge stays hidden, and later set calls keep it
			// that way through _updateTranceBar.
			m_trancegauge_grp.obj.SetActive((m_trance_state != ENEMY_TRANCE_GAUGE_STATE.NONE) && true);
			m_trancegauge_grp.bar.initialize();
			if( m_cond_icon_pos_saved == false ) {
				m_cond_icon_base_pos = m_cond_icon.transform.localPosition;
				m_cond_icon_pos_saved = true;
			}
			// Resetting to the base first means a re-initialize that has a trance gauge drops an
			// offset added by an earlier NONE initialize.
			m_cond_icon.transform.localPosition = m_cond_icon_base_pos;
			if( m_trance_state == ENEMY_TRANCE_GAUGE_STATE.NONE ) {
				// The offset is added to the position saved at the first initialize, so it is
				// applied only once.
				m_cond_icon.transform.localPosition = new Vector3(m_cond_icon_base_pos.x + m_trancegauge_grp.revise_cond_icon_pos.x, m_cond_icon_base_pos.y + m_trancegauge_grp.revise_cond_icon_pos.y, m_cond_icon_base_pos.z);
			}

			// Drops any effect left from a previous use; _setTrance loads a fresh one if the new
			// state needs it.
			UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
			m_trancegauge_fx_obj = null;
			m_trancegauge_fx = null;
		}

		if(nameLink != null && nameLink.transform.childCount == 0){
			UIMgr.create2DAsync("Battle_EnName",nameLink.transform,(go)=>{
				if(go==null){ return; }
				enemyName = go.GetComponent<EnemyName>();

				// Runs when the async load finishes, so the name is set later than the rest of
				// initialize; if the tribal data exists, the shown name combines the given name
				// with the tribal name.
				var tribalData = TSingleton<EnemyTribalDataContainer>.instance.getEnemyTribalCsvData(tribalId);
				if (tribalData != null) {
					name = StrTable.format(112, 0, 300, name, tribalData.name);
				}

				enemyName.SetName(name);
			}, null);
		}

		parentEnemy = parent;
		// setMHP must run before setHP so the segment range exists when the bar is drawn.
		setHP(hpValue, mhpValue);
		setAttrHide(false);
		// With an int in every slot this resolves to the overload that takes mtrance, so the max
		// becomes mtranceValue and the value and overheat turns start at 0.
		setTrance(tranceState, 0, mtranceValue, 0);

		// 初期状態は非表示
		gameObject.SetActive(false);

		return(true);
	}

	// HPを設定する（アニメなし）
	public void setHP(long hpValue)
	{
		// Equal HP returns early, so the bar is not redrawn and a running damage animation is not
		// stopped.
		if(hp == hpValue) { return; }
		_setHP(hpValue);
		_updateHpBar(hp);
	}
	// HPの最大値を設定する（アニメなし）
	public void setMHP(long mhpValue)
	{
		if(m_hp_max == mhpValue) { return; }
		m_hp_max = mhpValue;
		if(m_hp_max <= 0) { m_hp_max = 0; }
		// Segment size is the integer quotient, e.g. max 10000 over 3 segments gives a range of
		// 3333.
		m_hpgauge_grp.bar.setRange(0.0, m_hp_max / m_hpbar_mcnt);
		_updateHpBar(hp);
	}
	// HPとHPの最大値を設定する
	public void setHP(long hpValue, long mhpValue)
	{
		setMHP(mhpValue);
		setHP(hpValue);
	}
	// ダメージを適応する
	public void setDamage(long damage, long hpValue)
	{
		// 現在値を取得
		double	current = hp;
		// Must be read before _setHP, which resets the Lerp and would lose the value on screen.
		if(m_hpbar_anim.isEnd() == false) {
			current = m_hpbar_anim.getValue();
		}

		// 移動する先の値
		_setHP(hpValue);

		// アニメ開始
		m_hpbar_anim.init(current, hp, HPBAR_ANIM_TIME, 0.0f, Lerp.MODE.ONCE);
	}
	// HPの回復を適応する
	public void setHeal(long heal, long hpValue)
	{
		// Healing jumps straight to the new value with no animation.
		setHP(hpValue);
	}

	// 属性を更新する
	public void setAttr(ATTR attr)
	{
		// The sprite's last two characters are replaced by the attribute's integer value, e.g. 3
		// becomes "03".
		m_hpgauge_grp.attr_icon.spriteName = string.Format("{0}{1:d2}", m_hpgauge_grp.attr_icon.spriteName.Substring(0, m_hpgauge_grp.attr_icon.spriteName.Length-2), (int)attr);
	}
	// 属性アイコンを隠す
	public void setAttrHide(bool hide)
	{
		if(m_hpgauge_grp.attr_cover == null) { return; }
		// The cover sprite hides the attribute icon while it is enabled.
		m_hpgauge_grp.attr_cover.enabled = hide;
	}
	// 職を更新する
	public void setJob(JOB_TYPE job)
	{
		if(m_hpgauge_grp.job_icon == null) { return; }
		m_hpgauge_grp.job_icon.spriteName = string.Format("{0}{1:d2}", m_hpgauge_grp.job_icon.spriteName.Substring(0, m_hpgauge_grp.job_icon.spriteName.Length-2), (int)job);
	}

	// 付加効果を設定する
	public void setBuff(List<BattleCondIcon.Cond> conds)
	{
		if(m_cond_icon == null) { return; }
		// The name widget gets the conditions too, but only once its async creation has finished.
		if(enemyName != null) { enemyName.setCondIcon(conds); }
		m_cond_icon.setCond(conds);
	}

	//覚醒ゲージを設定する
	public void setTrance(ENEMY_TRANCE_GAUGE_STATE state, int trance, int ohturn, bool force = false)
	{
		if(m_trancegauge_grp.obj == null) { return; }

		// Unchanged calls are skipped unless force is set; ohturn is compared with the number the
		// widget already shows.
		if((force == false) && (state == m_trance_state) && (trance == m_trance) && (ohturn == m_trancegauge_grp.ohturn_num.num)) { return; }

		_setTrance(state, trance, ohturn);
		_updateTranceBar(m_trance);
	}
	//覚醒ゲージの最大値を設定する
	public void setMTrance(int mtrance)
	{
		if(m_trancegauge_grp.obj == null) { return; }

		if(mtrance == m_mtrance) { return; }
		m_mtrance = mtrance;
		if(m_mtrance <= 0) { m_mtrance = 0; }
		m_trancegauge_grp.bar.setRange(0.0, (float)m_mtrance);
		// The range changed, so force a redraw even though the value and state may be the same.
		setTrance(m_trance_state, m_trance, m_trancegauge_grp.ohturn_num.num, true);
	}
	//覚醒ゲージの最大値と覚醒ゲージを設定する
	public void  setTrance(ENEMY_TRANCE_GAUGE_STATE state, int trance, int mtrance, int ohturn)
	{
		if(m_trancegauge_grp.obj == null) { return; }

		setMTrance(mtrance);
		setTrance(state, trance, ohturn);
	}
	//覚醒ゲージのリアクション設定(アニメーションあり版)
	public void reactionTrance(int trance, int ohturn)
	{
		if(m_trancegauge_grp.obj == null) { return; }

		// The stored state is kept; only NORMAL and TRANCE animate, and any other state redraws at
		// once.
		switch( m_trance_state ) {
		case ENEMY_TRANCE_GAUGE_STATE.NORMAL:	// 通常状態
		case ENEMY_TRANCE_GAUGE_STATE.TRANCE:	// 覚醒状態
			// 現在値を取得
			double current = m_trance;
			// A running animation continues from its current value instead of jumping back to the
			// old one.
			if(m_trancebar_anim.isEnd() == false) {
				current = m_trancebar_anim.getValue();
			}

			// 移動する先の値
			_setTrance(m_trance_state, trance, ohturn);

			// アニメ開始
			m_trancebar_anim.init(current, m_trance, TRANCEBAR_ANIM_TIME, 0.0f, Lerp.MODE.ONCE);
			break;
		case ENEMY_TRANCE_GAUGE_STATE.OVER_HEAT:	// オーバーヒート状態
			setTrance(m_trance_state, trance, ohturn, false);
			break;
		default:
			setTrance(m_trance_state, trance, ohturn, false);
			break;
		}
	}

	/// 敵の名前の表示切り替え
	public void SetNameVisible(bool isEnabled){
		if(enemyName!=null){
			enemyName.SetNameVisible(isEnabled);
		}
	}

	public void onMouseOverTarget()
	{
		if(null != parentEnemy)
			parentEnemy.onMouseOverTarget();
	}

	public void onMouseOutTarget()
	{
		if (null != parentEnemy)
			parentEnemy.onMouseOutTarget();
	}

	/*-------------------------------------*/
	// private
	/*-------------------------------------*/
	// HPを設定する（アニメなし）
	private void	_setHP(long hpValue)
	{
		m_hp = hpValue;
		if(m_hp < 0) { m_hp = 0; }
		// アニメを止める
		m_hpbar_anim.reset();
	}

	// 覚醒ゲージを設定する
	private void 	_setTrance(ENEMY_TRANCE_GAUGE_STATE state, int trance, int ohturn)
	{
		if(m_trancegauge_grp.obj == null) { return; }

		m_trance_state = state;
		m_trance = trance;
		if(m_trance < 0) { m_trance = 0; }
		// setMTrance keeps m_mtrance at 0 or above, so the result always falls in [0, m_mtrance].
		if(m_trance > m_mtrance) { m_trance = m_mtrance; }
		m_trancegauge_grp.ohturn_num.updateNumber(ohturn);

		// ゲージエフェクト用
		switch(m_trance_state) {
		case ENEMY_TRANCE_GAUGE_STATE.NORMAL:
			// The clip is started only when it is not already playing, so repeated updates do not
			// restart it.
			if( m_trancegauge_grp.bar_anim.IsPlaying(TRANCEGAUGE_BAR_ANIM00_NAME) == false ) {
				m_trancegauge_grp.bar_anim.Play(TRANCEGAUGE_BAR_ANIM00_NAME);
			}
			UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
			m_trancegauge_fx_obj = null;
			m_trancegauge_fx = null;
			break;
		case ENEMY_TRANCE_GAUGE_STATE.TRANCE:
			if( m_trancegauge_grp.bar_anim.IsPlaying(TRANCEGAUGE_BAR_ANIM01_NAME) == false ) {
				m_trancegauge_grp.bar_anim.Play(TRANCEGAUGE_BAR_ANIM01_NAME);
			}
			var	base_fx_name = m_is_boss ? TRANCEGAUGE_FX01_00_NAME : TRANCEGAUGE_FX01_01_NAME;
			// An effect object from the other state, or from the other boss variant, is replaced.
			if( (m_trancegauge_fx_obj != null) && (!m_trancegauge_fx_obj.name.Contains(base_fx_name)) ) {
				UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
				m_trancegauge_fx_obj = null;
				m_trancegauge_fx = null;
			}
			if( m_trancegauge_fx_obj == null ) {
				TSingleton<EffectMgr>.instance.create2DAsync(base_fx_name, m_trancegauge_grp.obj.transform, 0.0f
					, (go) => {
						// The load finishes later; if the state has left TRANCE by then, the new
						// object is thrown away.
						if( go == null ) { return; }
						if( m_trance_state != ENEMY_TRANCE_GAUGE_STATE.TRANCE ) {
							UnityEngine.Object.Destroy(go);
							return;
						}
						// Destroys any object an earlier load attached, so only one effect
						// remains.
						UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
						m_trancegauge_fx_obj = go;
						m_trancegauge_fx = go.GetComponent<rhyme.rymFX>();
					} );
			}
			break;
		case ENEMY_TRANCE_GAUGE_STATE.OVER_HEAT:
			// OVER_HEAT stops the bar clips before starting its own effect.
			m_trancegauge_grp.bar_anim.Stop();
			var	ohturn_fx_name = m_is_boss ? TRANCEGAUGE_FX02_00_NAME : TRANCEGAUGE_FX02_01_NAME;
			if( (m_trancegauge_fx_obj != null) && (!m_trancegauge_fx_obj.name.Contains(ohturn_fx_name)) ) {
				UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
				m_trancegauge_fx_obj = null;
				m_trancegauge_fx = null;
			}
			if( m_trancegauge_fx_obj == null ) {
				TSingleton<EffectMgr>.instance.create2DAsync(ohturn_fx_name, m_trancegauge_grp.obj.transform, 0.0f
					, (go) => {
						if( go == null ) { return; }
						if( m_trance_state != ENEMY_TRANCE_GAUGE_STATE.OVER_HEAT ) {
							UnityEngine.Object.Destroy(go);
							return;
						}
						UnityEngine.Object.Destroy(m_trancegauge_fx_obj);
						m_trancegauge_fx_obj = go;
						m_trancegauge_fx = go.GetComponent<rhyme.rymFX>();
					} );
			}
			break;
		}

		// Cancels any trance animation; reactionTrance starts a new one after this call.
		m_trancebar_anim.reset();
	}

	// HPゲージを更新する
	private void _updateHpBar(long hpValue)
	{
		if(m_hpgauge_grp.bar.initialized == false) { return; }

		// 今のゲージ枚数
		long barMax = (long)m_hpgauge_grp.bar.max;
		// No range has been set yet (max HP 0), so there is nothing to draw.
		if(barMax <= 0L) { return; }

		// ゲージの枚数を計算する
		long barCount = hpValue / barMax;
		// 表示用ゲージの値を計算する
		long barValue = hpValue % barMax;
		// 表示値が0の時の処理
		if(barValue == 0L && barCount > 0L) {
			// An exact multiple shows a full segment, not an empty one: HP 2000 gives count 1 and
			// value 1000, so sprite 02 over dummy 01; HP 0 stays at count 0 and value 0.
			barCount--;
			barValue = barMax;
		}

		if(m_hpgauge_grp.bar_img != null) {
			m_hpgauge_grp.bar_img.spriteName = string.Format("{0}{1:d2}", m_hpbar_img_name, (barCount + 1L));
		}
		if(m_hpgauge_grp.dmybar_img != null) {
			if(barCount > 0L) {
				m_hpgauge_grp.dmybar_img.spriteName = string.Format("{0}{1:d2}", m_hpbar_img_name, barCount);
				m_hpgauge_grp.dmybar_img.transform.localScale = m_hpdmybar_scale;
			}
			else {
				m_hpgauge_grp.dmybar_img.transform.localScale = Vector3.zero;
			}
		}

		m_hpgauge_grp.bar.setValue(barValue);

		// Condition icons are hidden once HP reaches 0.
		m_cond_icon.setEnable((hpValue > 0L) && true);
	}

	//覚醒ゲージを更新する
	void _updateTranceBar(int trance)
	{
		if(m_trancegauge_grp.obj == null) { return; }
		if(m_trancegauge_grp.bar.initialized == false) { return; }

		// Reapplies visibility because the state may have changed to or from NONE since
		// initialize.
		m_trancegauge_grp.obj.SetActive((m_trance_state != ENEMY_TRANCE_GAUGE_STATE.NONE) && true);

		switch(m_trance_state) {
		case ENEMY_TRANCE_GAUGE_STATE.NORMAL:
		case ENEMY_TRANCE_GAUGE_STATE.TRANCE:
			// The sprite suffix is the state's integer value minus one, written as two digits.
			int	img_index = (int)m_trance_state - 1;
			m_trancegauge_grp.bar_img.enabled = true;
			m_trancegauge_grp.trancefont_img.enabled = true;
			m_trancegauge_grp.ohfont_img.enabled = false;
			m_trancegauge_grp.ohturnfont_img.enabled = false;
			m_trancegauge_grp.ohturn_num.setEnabledSprite(false);
			m_trancegauge_grp.cover_img.spriteName = string.Format("{0}{1:d2}", m_trancecover_img_name, img_index);
			m_trancegauge_grp.bar_img.spriteName = string.Format("{0}{1:d2}", m_trancebar_img_name, img_index);
			m_trancegauge_grp.trancefont_img.spriteName = string.Format("{0}{1:d2}", m_trancefont_img_name, img_index);

			int	trance_value = 0;
			switch(m_trance_state) {
			case ENEMY_TRANCE_GAUGE_STATE.NORMAL:
				// 通常状態はそのまま
				trance_value = trance;
				break;
			case ENEMY_TRANCE_GAUGE_STATE.TRANCE:
				// 覚醒状態は逆
				trance_value = m_mtrance - trance;
				break;
			}

			m_trancegauge_grp.bar.setValue(trance_value);
			break;

		case ENEMY_TRANCE_GAUGE_STATE.OVER_HEAT:
			int	oh_img_index = (int)m_trance_state - 1;
			m_trancegauge_grp.bar_img.enabled = false;
			m_trancegauge_grp.trancefont_img.enabled = false;
			// The overheat label and turn count show only while turns remain; the bar itself is
			// hidden in this state.
			if(m_trancegauge_grp.ohturn_num.num > 0) {
				m_trancegauge_grp.ohfont_img.enabled = true;
				m_trancegauge_grp.ohturnfont_img.enabled = true;
				m_trancegauge_grp.ohturn_num.setEnabledSprite(true);
			}
			else {
				m_trancegauge_grp.ohfont_img.enabled = false;
				m_trancegauge_grp.ohturnfont_img.enabled = false;
				m_trancegauge_grp.ohturn_num.setEnabledSprite(false);
			}
			m_trancegauge_grp.cover_img.spriteName = string.Format("{0}{1:d2}", m_trancecover_img_name, oh_img_index);
			break;
		}
	}
}
}
