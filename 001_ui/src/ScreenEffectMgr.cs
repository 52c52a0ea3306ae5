//---------------------------------------------
//    ScreenEffect mgr
//    2014/04/11
//---------------------------------------------
using UnityEngine;
using System;

/// <summary>
/// Keeps one list of screen overlays (fades, colour filters, a cut-out hole, input-blocking walls,
/// an alpha fill and side belts), each entry owning a GameObject it creates. Public calls build a
/// name from their arguments, look it up with findEvent, and then replace, reference-count or skip
/// the matching entry. The clear methods walk the list by type, destroying objects and removing
/// entries in place. update only advances fades, so it must run every frame for their colour to
/// change and for finished transparent fades to go away. notifyChangeScene prunes some kinds on a
/// scene change, and release clears everything before deleting the singleton.
/// </summary>
public sealed class ScreenEffectMgr : TSingleton<ScreenEffectMgr>
{
	////////////////////////////////////////////
	// public const

	public const float DEFAULT_FADE_TIME	= 0.5f;	// seconds

	////////////////////////////////////////////
	// private member


	// list
	private System.Collections.Generic.List<EventBase>	m_event_list = new System.Collections.Generic.List<EventBase>();
	// ==============================================
	// public property
	// ==============================================

	// screen width with margin
	public float screen_x {
		// Ten units larger than Global.UISCREEN_W, so full-screen quads and colliders overlap the edges
		// instead of leaving a seam.
		get { return Global.UISCREEN_W + 10f; }
	}
	// screen height with margin
	public float screen_y {
		// Same ten-unit margin as screen_x, used as the Y scale of full-screen quads and the
		// height of full-screen colliders.
		get { return Global.UISCREEN_H + 10f; }
	}

	// ==============================================
	// private class
	// ==============================================

	// basic class
	private class EventBase {
		/// <summary>
		/// Lookup key built by each creator from a prefix and its arguments; findEvent returns the
		/// first entry with it.
		/// </summary>
		public string		name;
		/// <summary>
		/// Picks the clear loop that handles the entry and the subclass callers cast it to.
		/// </summary>
		public ScreenEffectMgr.EVENT_TYPE	type;
		/// <summary>
		/// Root object of the overlay; destroying it also removes any child objects, as with the
		/// four hole bands.
		/// </summary>
		public GameObject	obj;
	}
	// time class
	private class TimeEvent : EventBase {
		/// <summary>
		/// Duration in seconds; when it is zero, update neither steps nor removes the fade.
		/// </summary>
		public float	time;
		/// <summary>
		/// Accumulated seconds, clamped so it never exceeds time.
		/// </summary>
		public float	elapsed_time;
	}
	// fade class
	private class FadeEvent : TimeEvent {
		public UITexture		tex;
		/// <summary>
		/// Null when the fade was created with col false.
		/// </summary>
		public BoxCollider		collider;
		/// <summary>
		/// Start and end colours; update lerps from s to e by elapsed_time / time.
		/// </summary>
		public Color			s;
		public Color			e;
		/// <summary>
		/// Set from dont_destroy; such fades survive a scene load and notifyChangeScene.
		/// </summary>
		public bool				is_dont_destroy;
	}
	// switch class
	private class SwitchEvent : EventBase {
		/// <summary>
		/// Balance of filterOn calls against filterOff calls for one name and colour; the entry is
		/// destroyed once it drops to zero or below.
		/// </summary>
		public short count;
	}
	// filter class
	private class FilterEvent: SwitchEvent {
		public UITexture		tex;
		public BoxCollider		collider;
	}
	// あにめーしょん付きよこく
	private class AnimationWallEvent : EventBase {
		/// <summary>
		/// Null until the asynchronous create2DAsync callback stores the loaded object; the clear
		/// methods branch on this.
		/// </summary>
		public GameObject anim_obj;
	}
	// 完全透明からの塗りつぶし
	private class AlphaFillEvent : EventBase {
		public MeshFilter		filter;
		public MeshRenderer		render;
	}
	// BlackBelt
	private class BlackBeltEvent : EventBase {
		public UITexture		tex;
		public BoxCollider		collider;
	}

	// ==============================================
	// private enum
	// ==============================================

	// effect type
	private enum EVENT_TYPE {
		/// <summary>
		/// ALPHAFILL and BLACKBELT have no clear method and are not handled by clear; the other
		/// kinds each have one.
		/// </summary>
		FADE = 0,
		FILTER,
		HOLE,
		WALL,
		CONNECTWALL,
		WEBWALL,
		STOREWALL,
		CREATEWALL,
		WAITWALL,
		ALPHAFILL,
		BLACKBELT,
		sizeof_EVENT_TYPE,
	};

	// ==============================================
	// public method
	// ==============================================

	// init
	public bool initialize()
	{
		// Empties any leftover entries; the result is always true.
		clear();

		return true;
	}

	// deinit
	public void release()
	{
		clear();
		// Clearing first destroys the overlay objects while the instance still exists.
		TSingleton<ScreenEffectMgr>.delete();
	}

	// clear
	public void clear()
	{
		// Covers fades, filters, holes and the six wall kinds.
		clearFade();
		clearFilter();
		clearHole();

		clearConnectWall();
		clearCreateWall();
		clearStoreWall();
		clearWebWall();
		clearWall();
		clearWaitWall();
	}

	// update
	public void update(float elapsedTime, float gTimeDelta)
	{
		// The index is not incremented in the for header; it advances at the bottom only for
		// entries that stay.
		for (int i = 0; i < m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.FADE:
				FadeEvent fade = (FadeEvent)evt;
				// A zero-length fade is skipped here, because dividing by its time would not give
				// a usable lerp factor.
				if (fade.time != 0.0f) {
					if (fade.elapsed_time >= fade.time) {
						// A finished fade is removed only once its colour is fully transparent; a
						// fade that ends on an opaque colour stays on screen until it is cleared
						// or replaced.
						if (fade.tex.color.a == 0.0f) {
							// destroy
							destroyFade(fade);
							m_event_list.RemoveAt(i);
							continue;
						}
					} else if (fade.elapsed_time < fade.time) {
						// update
						fade.elapsed_time += gTimeDelta;
						if (fade.elapsed_time > fade.time)
							fade.elapsed_time = fade.time;
						// Example: time 0.5, elapsed 0.4 and delta 0.2 clamp to 0.5, so per
						// becomes 1 and the colour becomes e exactly.
						float per = fade.elapsed_time / fade.time;
						fade.tex.color = Vector4.Lerp(fade.s, fade.e, per);
						if (fade.collider != null) {
							// The collider blocks input while the colour has any alpha and turns
							// off once it is fully transparent, so clicks pass through a faded-out
							// overlay.
							fade.collider.enabled = (fade.elapsed_time == 0.0f || fade.tex.color.a != 0.0f) ? true : false;
						}
					}
				}
				break;
			}
			++i;
		}
	}

	// type
#region 
	// fade
	public void fade(Color start, Color end, float time = DEFAULT_FADE_TIME, Global.LAYER layer = Global.LAYER.FADE, bool dont_destroy = false, bool col = true)				{	_fade("fade", start, end, time, layer, dont_destroy, col);	}
	// isFade
	public bool isFade(Global.LAYER layer = Global.LAYER.FADE) {
		// Uses the same "fade_LAYER_" key that fade builds; this returns false for a finished fade
		// that is still present and for a zero-length fade.
		string name = "fade_LAYER_" + layer.ToString();
		FadeEvent evt = (FadeEvent)findEvent(name);
		if (evt != null) {
			if (evt.elapsed_time < evt.time) {
				return true;
			}
		}

		return false;
	}
	// 存在
	public bool isExistFade(Global.LAYER layer = Global.LAYER.FADE) {
		// True whenever an entry exists, including a finished fade that stays opaque.
		string name = "fade_LAYER_" + layer.ToString();
		FadeEvent evt = (FadeEvent)findEvent(name);
		return evt == null ? false : true;
	}
	// fadeClear
	public void clearFade(Global.LAYER[] exclusion)
	{
		// A non-null, non-empty array lists the only layers whose fades are destroyed, and fades
		// on other layers are skipped; a null or empty array destroys every fade.
		for (int i = 0; i < m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.FADE:
				if (exclusion != null && exclusion.Length > 0) {
					bool is_find = false;
					for (int e=0; e<exclusion.Length; e++) {
						// Matches the keys that the public fade method creates through _fade.
						if (evt.name.CompareTo("fade_LAYER_" + exclusion[e].ToString()) == 0) {
							is_find = true;
							break;
						}
					}

					if (!is_find) {
						++i;
						continue;
					}
				}

				// destroy
				destroyFade((FadeEvent)evt);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}
	// fadeClear
	public void clearFade() {
		// Null selects every fade.
		clearFade(null);
	}
	// 他のフェードは全部削除
	public void clearFadeOther(Global.LAYER[] exclusion)
	{
		// Turns the given layers into their complement over all Global.LAYER values, so fades on
		// the listed layers survive; exclusion must not be null because its Length is read.
		System.Collections.Generic.List<Global.LAYER> exclusion_list = new System.Collections.Generic.List<Global.LAYER>();

		Array arr = Enum.GetValues(typeof(Global.LAYER));
		foreach (Global.LAYER layer in arr) {
			if (exclusion.Length > 0) {
				bool cont = false;
				for (int i=0; i<exclusion.Length; i++) {
					if (exclusion[i] == layer) {
						cont = true;
						break;
					}
				}
				if (cont) {
					continue;
				}
			}

			exclusion_list.Add(layer);
		}
		
		clearFade(exclusion_list.ToArray());
	}
	// フェード中の色
	public bool getFadeColor(out Color color, Global.LAYER layer = Global.LAYER.FADE) {
		// Assigned first because out requires it; the result stays clear when no fade exists on
		// the layer.
		color = Color.clear;

		string name = "fade_LAYER_" + layer.ToString();
		FadeEvent evt = (FadeEvent)findEvent(name);
		if (evt == null)
			return false;

		// Gives the current lerped colour that update last wrote.
		color = evt.tex.color;
		return true;
	}

	// ============================================

	// filterOn
	public void filterOn(Color color, Global.LAYER layer = Global.LAYER.FADE)								{	_filter("filter", color, layer, true, false);	}
	// filterOff
	public void filterOff(Color color, Global.LAYER layer = Global.LAYER.FADE, bool all = false)			{	_filter("filter", color, layer, false, all);	}
	// filter
	public void clearFilter() {
		// Destroys every filter whatever its count.
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.FILTER:
				// destroy
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// hole
	public void hole(Global.ANCHOR anchor, Color color, Vector2 pos, Vector2 size, Global.LAYER layer)	{	_hole("Hole", anchor, color, pos, size, layer);	}
	// clearHole
	public void clearHole() {
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.HOLE:
				// destroy
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// 横幅制限
	// wall
	public void wall(Vector2 pos, Vector2 size)	{	_wall("Wall", pos, size);	}
	/// <summary>
	/// Passes the padded screen size as pos and zero as size; _wall uses pos as the collider extent
	/// and size as the position, so this blocks the whole screen from the top-left anchor.
	/// </summary>
	public void wall()	{	wall(new Vector2(screen_x, screen_y), Vector2.zero);	}
	// deleteWall
	public void deleteWall(Vector2 pos, Vector2 size) {
		// Rebuilds the key exactly as _wall does, so pos and size must match after truncation to
		// int; only the first match is removed, and _wall adds duplicates, so each repeated wall
		// call needs its own deleteWall.
		string name = "Wall";
		string ss = "" + (int)pos.x + "x" + (int)pos.y;
		string es = "" + (int)size.x + "_" + (int)size.y;
		name = name + "_" + ss + "_" + es;
		EventBase evt = findEvent(name);
		if (evt != null) {
			// destroy
			GameObject.Destroy(evt.obj);
			m_event_list.Remove(evt);
		}
	}
	/// <summary>
	/// Pairs with wall().
	/// </summary>
	public void deleteWall()	{	deleteWall(new Vector2(screen_x, screen_y), Vector2.zero);	}
	// clearWall
	public void clearWall() {
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.WALL:
				// destroy
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// connectWall
	public void connectWall()	{	_connectWall("ConnectWall");	}
	// clearConnectWall
	public void clearConnectWall() {
		// If the animation has not arrived, the event object that was handed to create2DAsync is
		// passed to removeCallback instead of destroying anim_obj.
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.CONNECTWALL:
				AnimationWallEvent anim_evt = (AnimationWallEvent)evt;
				// obj
				GameObject.Destroy(evt.obj);
				// Unity's object-to-bool conversion is false for null and also for a destroyed
				// object.
				if (anim_evt.anim_obj) {
					GameObject.Destroy(anim_evt.anim_obj);
				} else {
					// コールバックを削除
					FileLoader loader = ServiceLocator<FileLoader>.instance;
					if (loader != null) {
						loader.removeCallback(anim_evt);
					}
				}

				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// webWall
	public void webWall(Vector4 offset)	{	_webWall("WebWall", offset);	}
	// clearWebWall
	public void clearWebWall() {
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.WEBWALL:
				// destroy
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// storeWall
	public void storeWall()		{	_storeWall("StoreWall");	}
	// clearStoreWall
	public void clearStoreWall() {
		// Same teardown as clearConnectWall for STOREWALL entries.
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.STOREWALL:
				AnimationWallEvent anim_evt = (AnimationWallEvent)evt;
				// obj
				GameObject.Destroy(evt.obj);
				if (anim_evt.anim_obj) {
					GameObject.Destroy(anim_evt.anim_obj);
				} else {
					// コールバックを削除
					FileLoader loader = ServiceLocator<FileLoader>.instance;
					if (loader != null) {
						loader.removeCallback(anim_evt);
					}
				}

				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}
	
	// ============================================

	// createWall
	public void createWall()	{	_createWall("CreateWall");	}
	// clearCreateWall
	public void clearCreateWall() {
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.CREATEWALL:
				// destroy
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}
	
	// ============================================

	// waitWall
	public void waitWall()	{	_waitWall("WaitWall");	}
	// clearWaitWall
	public void clearWaitWall() {
		// Same teardown as clearConnectWall for WAITWALL entries.
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.WAITWALL:
				AnimationWallEvent anim_evt = (AnimationWallEvent)evt;
				// obj
				GameObject.Destroy(evt.obj);
				if (anim_evt.anim_obj) {
					GameObject.Destroy(anim_evt.anim_obj);
				} else {
					// コールバックを削除
					FileLoader loader = ServiceLocator<FileLoader>.instance;
					if (loader != null) {
						loader.removeCallback(anim_evt);
					}
				}

				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	// ============================================

	// 完全透明からの塗りつぶし
	public void alphaFill()		{	_alphaFill("AlphaFill");	}
	// ブラックベルト
	public void blackBelt(float size) {
		// Makes two belts, each size wide: one at the left-top anchor and one at the right-top
		// anchor. Calling again replaces both.
		_black_belt("BlackBelt_L", Global.ANCHOR.LT, size);
		_black_belt("BlackBelt_R", Global.ANCHOR.RT, size);
	}

	// ============================================

	// シーン遷移に伴う通知
	public void notifyChangeScene() {
		// Destroys fades not marked dont_destroy and every filter, and drops WALL entries from the
		// list; all other kinds, including holes and the DontDestroyOnLoad walls and belts, stay.
		for (int i=0; i<m_event_list.Count; ) {
			EventBase evt = m_event_list[i];
			switch (evt.type) {
			case EVENT_TYPE.FADE:
				FadeEvent fade_evt = (FadeEvent)evt;
				if (!fade_evt.is_dont_destroy) {
					destroyFade(fade_evt);
					m_event_list.RemoveAt(i);
					continue;
				}
				break;
			case EVENT_TYPE.FILTER:
				GameObject.Destroy(evt.obj);
				m_event_list.RemoveAt(i);
				continue;
			case EVENT_TYPE.WALL:
				m_event_list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}
#endregion

	// ==============================================
	// private method
	// ==============================================

	// イベント検索
	private EventBase findEvent(string name) {
		// Linear scan that returns null when nothing matches; callers cast the result to their own
		// subclass, so each name prefix must belong to only one kind.
		for (int i=0; i<m_event_list.Count; i++) {
			if (m_event_list[i].name.CompareTo(name) == 0)
				return m_event_list[i];
		}

		return null;
	}

	// フェード破棄
	private static void destroyFade(FadeEvent evt) {
		// Each fade makes its own Material with new Material, so the material is destroyed along
		// with the object.
		if (evt.tex != null && evt.tex.material != null) {
			GameObject.Destroy(evt.tex.material);
		}
		GameObject.Destroy(evt.obj);
	}

	// フェード
	private void _fade(string name, Color start, Color end, float time, Global.LAYER layer, bool dont_destroy, bool col) {
		// The key includes the layer, so each layer holds one fade; a new call destroys the old
		// one at once and restarts from start.
		name = name + "_LAYER_" + layer.ToString();

		FadeEvent evt = (FadeEvent)findEvent(name);
		if (evt != null) {
			destroyFade(evt);
			m_event_list.Remove(evt);
		}
		// データ作成
		evt = new FadeEvent();
		evt.name			= name;
		evt.type			= EVENT_TYPE.FADE;
		evt.time			= time;		// fade_time
		evt.elapsed_time	= 0.0f;		// 経過時間
		evt.s				= start;	// colorStart
		evt.e				= end;		// colorEnd
		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		evt.obj.name = name;
		evt.tex = evt.obj.AddComponent<UITexture>();
		evt.tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
		evt.tex.color = evt.s;
		evt.tex.pivot = UIWidget.Pivot.TopLeft;
		if (col) {
			evt.collider = evt.obj.AddComponent<BoxCollider>();
			// A unit collider centred at (0.5, -0.5) spans from the top-left pivot right and down;
			// the later scale stretches it to screen_x by screen_y.
			evt.collider.size = new Vector3(1.0f, 1.0f, 0.0f);
			evt.collider.center = new Vector3(0.5f, -0.5f, 0.0f);
		}
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, layer, true);
		evt.obj.transform.localScale = new Vector3(screen_x, screen_y, 0.0f);
		// Parenting to the UI root happens after setTransform and scale.
		evt.obj.transform.parent = Global.getUIRoot().transform;

		evt.is_dont_destroy = dont_destroy;
		if (evt.is_dont_destroy) {
			// Survives a scene load; notifyChangeScene also leaves it in place because of
			// is_dont_destroy.
			GameObject.DontDestroyOnLoad(evt.obj);
		}

		m_event_list.Add(evt);
	}

	// フィルター
	private void _filter(string name, Color color, Global.LAYER layer, bool isOn, bool init) {
		// The colour becomes part of the key as eight hex digits (RGBA), so filterOn and filterOff
		// must pass the same colour and layer. Example: (1, 0.5, 0, 1) gives ff, 7f (127.5
		// truncates to 127), 00 and ff, so the key is "filter_LAYER_FADE_COLOR_ff7f00ff".
		string hold_c = ((int)(color.r*0xff)).ToString("x2");
		hold_c += ((int)(color.g*0xff)).ToString("x2");
		hold_c += ((int)(color.b*0xff)).ToString("x2");
		hold_c += ((int)(color.a*0xff)).ToString("x2");
		name = name + "_LAYER_" + layer.ToString() + "_COLOR_" + hold_c;

		FilterEvent evt = (FilterEvent)findEvent(name);
		if (evt != null) {
			// On raises the count; off with all set forces it to zero; a plain off lowers it by
			// one.
			if (isOn) {
				evt.count++;
			} else if (init) {
				evt.count = 0;
			} else {
				evt.count--;
			}
			if (evt.count <= 0) {
				GameObject.Destroy(evt.obj);
				m_event_list.Remove(evt);
			}
		} else {
			// Without an existing entry, only an on call creates one; an off call does nothing.
			if (isOn) {
				// データ作成
				evt = new FilterEvent();
				evt.name			= name;
				evt.type			= EVENT_TYPE.FILTER;
				// オブジェクト作成・初期化
				evt.obj = new GameObject();
				evt.obj.name = name;
				evt.tex = evt.obj.AddComponent<UITexture>();
				evt.tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
				evt.tex.color = color;
				evt.tex.pivot = UIWidget.Pivot.TopLeft;
				evt.collider = evt.obj.AddComponent<BoxCollider>();
				evt.collider.size = new Vector3(1.0f, 1.0f, 0.0f);
				evt.collider.center = new Vector3(0.5f, -0.5f, 0.0f);
				GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, layer, true);
				evt.obj.transform.localScale = new Vector3(screen_x, screen_y, 0.0f);
				evt.obj.transform.parent = Global.getUIRoot().transform;
				// count
				evt.count = 1;
				// add
				m_event_list.Add(evt);
			}
		}
	}

	// 穴
	private void _hole(string name, Global.ANCHOR anchor, Color color, Vector2 pos, Vector2 size, Global.LAYER layer)
	{
		// Surrounds a rectangle with four bands (top, bottom, left and right) under one parent.
		// Calls are not de-duplicated, so repeated holes accumulate until clearHole runs.
		EventBase evt = new EventBase();
		evt.name			= name;
		evt.type			= EVENT_TYPE.HOLE;
		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		evt.obj.name = name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, layer, true);

		// 青板の位置計算
		GameObject hold = null;
		float x, y, w, h;
		GameObject ltAnchor = Global.getAnchor(Global.ANCHOR.LT);
		GameObject tgAnchor = Global.getAnchor(anchor);
		// x and y give the hole's top-left corner relative to the left-top anchor: pos is measured
		// from the chosen anchor, then the left-top anchor's offset is subtracted. y is negative
		// below the top edge.
		x = tgAnchor.transform.localPosition.x + pos.x - ltAnchor.transform.localPosition.x;
		y = tgAnchor.transform.localPosition.y + pos.y - ltAnchor.transform.localPosition.y;

		hold = new GameObject();
		w = Global.UISCREEN_W;
		// Top band height. Fractions round up and the result is clamped to 0..UISCREEN_H; for
		// example, y of -100.5 gives 101.
		h = -y;
		if (h < 0.0f)		h = 0.0f;
		if (h != (int)h)	h = (int)h + 1;
		if (h > Global.UISCREEN_H)	h = Global.UISCREEN_H;
		UITexture tex = hold.AddComponent<UITexture>();
		tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
		tex.color = color;
		tex.pivot = UIWidget.Pivot.TopLeft;
		BoxCollider col = hold.AddComponent<BoxCollider>();
		col.size = new Vector3(1.0f, 1.0f, 0.0f);
		col.center = new Vector3(0.5f, -0.5f, 0.0f);
		// Parenting each band to evt.obj lets clearHole remove all four by destroying one object.
		GameObjectMgr.setTransform(ref hold, evt.obj.transform, true, true);
		hold.transform.localScale = new Vector3(w, h, 1.0f);
		hold.transform.localPosition = new Vector3(0, 0, 0);
		hold = new GameObject();
		w = Global.UISCREEN_W;
		// The bottom band covers everything below the hole. Example: UISCREEN_H 960, y -100 and size.y
		// 200 give 660.
		h = Global.UISCREEN_H - (-y + size.y);
		if (h < 0.0f)		h = 0.0f;
		if (h != (int)h)	h = (int)h + 1;
		if (h > Global.UISCREEN_H)	h = Global.UISCREEN_H;
		tex = hold.AddComponent<UITexture>();
		tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
		tex.color = color;
		tex.pivot = UIWidget.Pivot.TopLeft;
		col = hold.AddComponent<BoxCollider>();
		col.size = new Vector3(1.0f, 1.0f, 0.0f);
		col.center = new Vector3(0.5f, -0.5f, 0.0f);
		GameObjectMgr.setTransform(ref hold, evt.obj.transform, true, true);
		hold.transform.localScale = new Vector3(w, h, 1.0f);
		// Placed at y - size.y, directly below the hole.
		hold.transform.localPosition = new Vector3(0, y + -size.y, 0);
		hold = new GameObject();
		// The left band fills from the screen edge to x, as tall as the hole and level with it.
		w = x;
		if (w < 0.0f)		w = 0.0f;
		if (w != (int)w)	w = (int)w + 1;
		if (w > Global.UISCREEN_W)	w = Global.UISCREEN_W;
		h = size.y;
		if (h < 0.0f)		h = 0.0f;
		if (h != (int)h)	h = (int)h + 1;
		if (h > Global.UISCREEN_H)	h = Global.UISCREEN_H;
		tex = hold.AddComponent<UITexture>();
		tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
		tex.color = color;
		tex.pivot = UIWidget.Pivot.TopLeft;
		col = hold.AddComponent<BoxCollider>();
		col.size = new Vector3(1.0f, 1.0f, 0.0f);
		col.center = new Vector3(0.5f, -0.5f, 0.0f);
		GameObjectMgr.setTransform(ref hold, evt.obj.transform, true, true);
		hold.transform.localScale = new Vector3(w, h, 1.0f);
		hold.transform.localPosition = new Vector3(0, y, 0);
		hold = new GameObject();
		// The right band starts at x + size.x and fills the remaining width.
		w = Global.UISCREEN_W - (x + size.x);
		if (w < 0.0f)		w = 0.0f;
		if (w != (int)w)	w = (int)w + 1;
		if (w > Global.UISCREEN_W)	w = Global.UISCREEN_W;
		h = size.y;
		if (h < 0.0f)		h = 0.0f;
		if (h != (int)h)	h = (int)h + 1;
		if (h > Global.UISCREEN_H)	h = Global.UISCREEN_H;
		tex = hold.AddComponent<UITexture>();
		tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));	// ※ユーザー定義のシェーダーをセットするとifとforの値が壊れる
		tex.color = color;
		tex.pivot = UIWidget.Pivot.TopLeft;
		col = hold.AddComponent<BoxCollider>();
		col.size = new Vector3(1.0f, 1.0f, 0.0f);
		col.center = new Vector3(0.5f, -0.5f, 0.0f);
		GameObjectMgr.setTransform(ref hold, evt.obj.transform, true, true);
		hold.transform.localScale = new Vector3(w, h, 1.0f);
		hold.transform.localPosition = new Vector3(x + size.x, y, 0);

		m_event_list.Add(evt);
	}

	// 横幅制限
	private void _wall(string name, Vector2 pos, Vector2 size)
	{
		// The key uses int-truncated values. pos becomes the collider extent and size the local
		// position. Example: pos (200, 100) and size (50, -30) give "Wall_200x100_50_-30", a
		// 200x100 blocker whose top-left corner sits at (50, -30).
		string ss = "" + (int)pos.x + "x" + (int)pos.y;
		string es = "" + (int)size.x + "_" + (int)size.y;
		name = name + "_" + ss + "_" + es;

		EventBase evt = new EventBase();
		evt.name			= name;
		evt.type			= EVENT_TYPE.WALL;
		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		evt.obj.name = name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.N_TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.localPosition = new Vector3(size.x, size.y, evt.obj.transform.localPosition.z);

		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		col.size = new Vector3(pos.x, pos.y, 0.0f);
		// Shifts the centre so the collider's top-left corner sits on the object's position.
		col.center = new Vector3(col.size.x * 0.5f, -(col.size.y * 0.5f), 0);

		// list add
		m_event_list.Add(evt);
	}

	// 文字成長表示
	private void _connectWall(string name) {
		// すでに存在しているならば抜ける
		if (findEvent(name) != null) {
			// Only one exists at a time, and repeated calls are not counted, so a single
			// clearConnectWall removes it.
			return;
		}

		// データ作成
		AnimationWallEvent evt = new AnimationWallEvent();
		
		evt.name			= name;
		evt.type			= EVENT_TYPE.CONNECTWALL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		// Persists across scene loads; notifyChangeScene does not touch this kind.
		GameObject.DontDestroyOnLoad(evt.obj);

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		// A padded full-screen collider anchored at the top left blocks input everywhere beneath
		// the TOP layer.
		col.size	= new Vector3(screen_x, screen_y, 0.0f);
		col.center	= new Vector3(screen_x * 0.5f, -(screen_y * 0.5f), 0.0f);

		// アニメーション
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate (GameObject anim_obj) {
			// Runs when the load completes. The entry is already in the list by then, so a clear
			// may run first; that is why the clear methods check anim_obj.
			evt.anim_obj = anim_obj;
		}, evt);

		// list add
		m_event_list.Add(evt);
	}

	// web表示
	private void _webWall(string name, Vector4 offset) {
		// While an entry exists, a repeated call returns early and its offset is ignored.
		EventBase evt = findEvent(name);
		if (evt != null) {
			return;
		}

		// データ作成
		evt = new EventBase();
		
		evt.name			= name;
		evt.type			= EVENT_TYPE.WEBWALL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		GameObject.DontDestroyOnLoad(evt.obj);

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.WEB, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		Vector3 col_vector = new Vector3(screen_x, screen_y, 0.0f);

		if (offset != Vector4.zero) {
			// A non-zero offset moves the blocker by minus offset.x and minus offset.y and shrinks
			// it without the margin: width UISCREEN_W - offset.w and height UISCREEN_H - offset.z.
			evt.obj.transform.localPosition = new Vector3(evt.obj.transform.localPosition.x - offset.x, evt.obj.transform.localPosition.y - offset.y, evt.obj.transform.localPosition.z);
			col_vector.x	= Global.UISCREEN_W - offset.w;
			col_vector.y	= Global.UISCREEN_H - offset.z;
		}
		col.size	= col_vector;
		col.center	= new Vector3(col_vector.x * 0.5f, -(col_vector.y * 0.5f), col_vector.z);

		// list add
		m_event_list.Add(evt);
	}
	
	/// <summary>
	/// Same as _connectWall but under its own name and type, loading the same "Cmn_Connect"
	/// animation.
	/// </summary>
	private void _storeWall(string name) {
		// すでに存在しているならば抜ける
		if (findEvent(name) != null) {
			return;
		}

		// データ作成
		AnimationWallEvent evt = new AnimationWallEvent();
		
		evt.name			= name;
		evt.type			= EVENT_TYPE.STOREWALL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		GameObject.DontDestroyOnLoad(evt.obj);

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		col.size	= new Vector3(screen_x, screen_y, 0.0f);
		col.center	= new Vector3(screen_x * 0.5f, -(screen_y * 0.5f), 0.0f);

		// アニメーション
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate (GameObject anim_obj) {
			evt.anim_obj = anim_obj;
		}, evt);

		// list add
		m_event_list.Add(evt);
	}
	
	// 生成ブロック
	private void _createWall(string name) {
		// すでに存在しているならば抜ける
		if (findEvent(name) != null) {
			// A full-screen persistent blocker like the others, but with no animation.
			return;
		}

		// データ作成
		EventBase evt = new EventBase();
		
		evt.name		= name;
		evt.type		= EVENT_TYPE.CREATEWALL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		GameObject.DontDestroyOnLoad(evt.obj);

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		col.size	= new Vector3(screen_x, screen_y, 0.0f);
		col.center	= new Vector3(screen_x * 0.5f, -(screen_y * 0.5f), 0.0f);

		// list add
		m_event_list.Add(evt);

		// Logs a stack trace each time one is created.
		Dbg.Log("_createWall\n" + StackTraceUtility.ExtractStackTrace());
	}

	// ロード待ち
	private void _waitWall(string name) {
		// すでに存在しているならば抜ける
		if (findEvent(name) != null) {
			// Same pattern as _connectWall for WAITWALL.
			return;
		}

		// データ作成
		AnimationWallEvent evt = new AnimationWallEvent();
		
		evt.name		= name;
		evt.type		= EVENT_TYPE.WAITWALL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		GameObject.DontDestroyOnLoad(evt.obj);

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider col = evt.obj.AddComponent<BoxCollider>();
		col.size	= new Vector3(screen_x, screen_y, 0.0f);
		col.center	= new Vector3(screen_x * 0.5f, -(screen_y * 0.5f), 0.0f);

		// アニメーション
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate (GameObject anim_obj) {
			evt.anim_obj = anim_obj;
		}, evt);

		// list add
		m_event_list.Add(evt);
	}

	// AlphaFill
	private void _alphaFill(string name) {
		// An existing fill is destroyed and rebuilt.
		AlphaFillEvent evt = (AlphaFillEvent)findEvent(name);
		if (evt != null) {
			GameObject.Destroy(evt.obj);
			m_event_list.Remove(evt);
		}

		// データ作成
		evt = new AlphaFillEvent();
		
		evt.name		= name;
		evt.type		= EVENT_TYPE.ALPHAFILL;

		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		{
			// A single opaque black pixel with point filtering serves as the texture.
			Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);
			tex.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 1));
			tex.filterMode = FilterMode.Point;
			tex.wrapMode = TextureWrapMode.Repeat;
			tex.Apply();

			// plane テンポラリ
			Mesh mesh = new Mesh();
			// 頂点データ
			Vector3[] vs = new Vector3[4];
			Color[] vc   = new Color[vs.Length];
			// 三角ポリゴンデータ
			int[] ts = new int[6];
			// UVデータ
			Vector2[] vu = new Vector2[4];

			// The unit quad spans (0,0) to (1,-1), the same footprint as the top-left-pivot
			// widgets, so scaling by screen_x and screen_y covers the screen.
			vs[0] = new Vector3(0.0f, 0.0f, 0.0f);
			vs[1] = new Vector3(1.0f, 0.0f, 0.0f);
			vs[2] = new Vector3(0.0f, -1.0f, 0.0f);
			vs[3] = new Vector3(1.0f, -1.0f, 0.0f);

			for(int i = 0; i < vs.Length; i++) {
				vc[i] = Color.white;
			}
			
			// The two triangles share the 1-2 edge to form the square.
			ts[0] = 0;
			ts[1] = 1;
			ts[2] = 2;
			ts[3] = 3;
			ts[4] = 1;
			ts[5] = 2;
			
			// With a single-pixel texture, the UV layout does not change the sampled colour.
			vu[0] = Vector2.zero;
			vu[1] = Vector2.right;
			vu[2] = Vector2.up;
			vu[3] = Vector2.one;

			mesh.name = "plane_1x1";
			mesh.vertices = vs;
			mesh.colors = vc;
			mesh.triangles = ts;
			mesh.uv = vu;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			evt.filter = evt.obj.AddComponent<MeshFilter>();
			evt.filter.mesh = mesh;
			evt.render = evt.obj.AddComponent<MeshRenderer>();
			evt.render.material = new Material(Shader.Find("project/ColorOne"));
			evt.render.material.mainTexture = tex;
		}

		evt.obj.name	= name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		// Z scale is zero, matching the flat quad.
		evt.obj.transform.localScale = new Vector3(screen_x, screen_y, 0.0f);
		evt.obj.transform.parent = Global.getUIRoot().transform;

		// list add
		m_event_list.Add(evt);
	}

	// ブラックベルト
	private void _black_belt(string name, Global.ANCHOR anchor, float size) {
		// ブラックベルト固定
		name += "_LAYER_" + Global.LAYER.TOP.ToString() + "_ANCHOR_" + anchor.ToString();

		// already
		BlackBeltEvent evt = (BlackBeltEvent)findEvent(name);
		// The key holds the fixed TOP layer and the anchor, so the left and right belts are
		// separate entries and each call replaces its own.
		if (evt != null) {
			GameObject.Destroy(evt.obj);
			m_event_list.Remove(evt);
		}
		// データ作成
		evt = new BlackBeltEvent();
		evt.name			= name;
		evt.type			= EVENT_TYPE.BLACKBELT;
		// オブジェクト作成・初期化
		evt.obj = new GameObject();
		evt.obj.name = name;
		evt.tex = evt.obj.AddComponent<UITexture>();
		evt.tex.material = new Material(Shader.Find("ConvAspect_BlackBelt"));
		evt.tex.color = Color.black;
		evt.tex.pivot = UIWidget.Pivot.TopLeft;
		evt.collider = evt.obj.AddComponent<BoxCollider>();
		evt.collider.size = new Vector3(1.0f, 1.0f, 0.0f);
		evt.collider.center = new Vector3(0.5f, -0.5f, 0.0f);
		GameObjectMgr.setTransform(ref evt.obj, anchor, Global.LAYER.TOP, true);
		if (anchor == Global.ANCHOR.RT) {
			// The right belt is moved left by its width so its top-left-pivoted quad ends at the
			// right anchor. Example: size 80 covers from the anchor's x minus 80 up to the anchor.
			evt.obj.transform.localPosition = new Vector3(evt.obj.transform.localPosition.x - size, evt.obj.transform.localPosition.y, evt.obj.transform.localPosition.z);
		}
		// Each belt is size wide and screen_y tall.
		evt.obj.transform.localScale = new Vector3(size, screen_y, 0.0f);
		evt.obj.transform.parent = Global.getUIRoot().transform;
		// Persists across scene loads, and neither clear nor notifyChangeScene removes it.
		GameObject.DontDestroyOnLoad(evt.obj);

		m_event_list.Add(evt);
	}
}
