/*
 * Extends ScriptorBase with UI, screen-effect, sound and time-scale commands for scripts.
 * execFunctionCommand and execValueCommand each try the base class first, then compare the command
 * text against their own names in turn. A result of 0 means unhandled and -1 means an error;
 * handled commands return 1, or 2 for TouchScreen and Touch. Touch stores a screen rectangle, and
 * isWait checks clicks against it until one lands inside. One-shot sounds started by commands are
 * kept in two lists, which update prunes as the sounds end and clearSound releases.
 */
using UnityEngine;
using System.Collections.Generic;


public class Scriptor : ScriptorBase
{
	// ============================================================
	// 変
	// ============================================================

	// Command results named for the derived scriptors (same values as ScriptorBase.RES, -1 for an error).
	public const int BRANCH_ERROR = -1;
	public const int NO_CREATE_INSTANCE = (int)RES.NONE;
	public const int CONTINUE_EXEC_NEXT = (int)RES.SUCCESS;
	public const int BRANCH_EVENT_WAIT = (int)RES.SUSPENSION;

	/// <summary>
	/// Holds SE and Jingle sounds, while Voice and ArthurVoice go to m_voice_list. Each entry is
	/// also registered with SoundMgr.
	/// </summary>
	protected List<SoundData2D> m_se_list = new List<SoundData2D>();
	protected List<SoundData2D> m_voice_list = new List<SoundData2D>();

	/// <summary>
	/// Set by the Touch command; while it is true, isWait reports waiting.
	/// </summary>
	protected bool m_wait_touch = false;
	/// <summary>
	/// The touch rectangle is stored as x = left, y = top, z = right, w = bottom, where w is y
	/// minus the height, so w &lt;= y for a positive height.
	/// </summary>
	protected Vector4 m_touch_area = Vector4.zero;



	// ============================================================
	// 実装
	// ============================================================

	public override void clear()
	{
		// Only the touch wait is reset here; the sound lists are left for clearSound.
		base.clear();

		this.m_wait_touch = false;
		this.m_touch_area = Vector4.zero;
	}



	/// <summary>
	/// Drains each list from the front and releases every non-null sound, so both lists end empty.
	/// </summary>
	public void clearSound()
	{
		// SE
		while (this.m_se_list.Count > 0)
		{
			SoundDataBase sound = this.m_se_list[0];
			this.m_se_list.RemoveAt(0);

			if (sound != null)
			{
				sound.release();
			}
		}

		// VOICE
		while (this.m_voice_list.Count > 0)
		{
			SoundDataBase sound = this.m_voice_list[0];
			this.m_voice_list.RemoveAt(0);

			if (sound != null)
			{
				sound.release();
			}
		}
	}



	public override void update(float elapsed_time)
	{
		base.update(elapsed_time);

		// SE
		for (int i = 0;i < this.m_se_list.Count;)
		{
			if (this.m_se_list[i] == null || this.m_se_list[i].isEnd())
			{
				this.m_se_list.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}

		// VOICE
		for (int i = 0;i < this.m_voice_list.Count;)
		{
			if (this.m_voice_list[i] == null || this.m_voice_list[i].isEnd())
			{
				this.m_voice_list.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}



	public override bool isWait()
	{
		if (base.isWait())
		{
			return true;
		}

		// タッチ待ち
		if (this.m_wait_touch)
		{
			// Still returns true on the frame a click inside the area clears the flag, so the wait
			// ends on the next call. Clicks outside the area are ignored.
			if (TSingleton<InputMgr>.Instance.isClick())
			{
				Vector3 pos = TSingleton<InputMgr>.Instance.getPos();

				// With the area x=100, y=-50, z=300, w=-130, a click at (150, -100) is accepted
				// and one at (150, -20) is rejected. The InputMgr position is compared directly,
				// so it must be in the same coordinates as the stored area.
				if (this.m_touch_area.x <= pos.x && pos.x <= this.m_touch_area.z &&
					this.m_touch_area.y >= pos.y && pos.y >= this.m_touch_area.w)
				{
					this.m_wait_touch = false;
				}
			}

			return true;
		}

		return false;
	}



	/// <summary>
	/// Builds script variables of types the base does not handle; here that is only
	/// ScriptorVariableMsgWindow.
	/// </summary>
	protected override bool createScriptValue(System.Type type)
	{
		if (m_script.isParamEnd())
		{
			return false;
		}

		if (base.createScriptValue(type))
		{
			return true;
		}

		ScriptorVariableBase val = null;

		if (type == typeof(ScriptorVariableMsgWindow))
		{
			val = new ScriptorVariableMsgWindow();
		}

		if (val == null)
		{
			return false;
		}

		// Pops the variable name and stores the new value under it. If another parameter remains,
		// it is popped as a command and run on that value. A failing command makes this return
		// false, but the value stays stored.
		if (this.setValue(this.m_script.popString(), val))
		{
			if (this.m_script.isParamEnd() || val.execCommand(this, this.m_script.popString()))
			{
				return true;
			}
		}
		return false;
	}



	protected override int execFunctionCommand(string cmp_text)
	{
		// Base commands take precedence: any nonzero base result, success or error, is returned as
		// is.
		int ret = base.execFunctionCommand(cmp_text);
		if (ret != 0)
		{
			return ret;
		}

		// タッチスクリーン
		if (cmp_text.CompareTo("TouchScreen") == 0)
		{
			// 名前
			string name = m_script.popString();
			// TouchScreen name [prefab path]: the name is required. Without a path the
			// Cmn_TouchScreen prefab is used, parented to the RB anchor.
			if (name == null)
			{
				return -1;
			}

			// Prefabのアドレス
			ScriptorVariableString prefab_path = popScriptValue<ScriptorVariableString>();
			if (prefab_path == null)
			{
                create2DObject("Cmn_TouchScreen", Global.getAnchor(Global.ANCHOR.RB).transform,
					delegate (GameObject obj)
					{
						// onCreateObject runs before the null check, so it is called even when
						// creation fails. The variable is stored only when an object arrives.
						onCreateObject();
						if (obj == null)
						{
							return;
						}
                        
						setValue(name, new ScriptorVariableTouchScreen(obj));
					});
			}
			else
			{
				create2DObject(prefab_path.getString(), Global.getAnchor(Global.ANCHOR.RB).transform,
					delegate (GameObject obj)
					{
						onCreateObject();
						if (obj == null)
						{
							return;
						}
                        
						setValue(name, new ScriptorVariableTouchScreen(obj));
					});
			}

			// Returns while the prefab may still be loading; the named variable exists only after
			// the callback has run.
			return 2;
		}


		// アーサーパネル
		if (cmp_text.CompareTo("ArthurPanel") == 0)
		{
            // ArthurPanel In|Out calls inout on every panel in the set. Any other argument,
            // including a missing one, returns -1, as does a missing panel set.
            if (TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance == null)
            {
				return -1;
            }

			string cmd = m_script.popString();

            switch (cmd)
            {
                case "In":
                    for (int i = 0; i < TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels.Length; ++i)
                    {
                        ui.battle.ArthurPanelBase panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels[i];
                        panel.inout(true);
                    }
					break;
                case "Out":
                    for (int i = 0; i < TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels.Length; ++i)
                    {
                        ui.battle.ArthurPanelBase panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels[i];
						panel.inout(false);
                    }
                    break;

                default:
					return -1;
            }

			return 1;
		}


        // 取得アイテム
        if (cmp_text.CompareTo("GetItem") == 0)
        {
            // GetItem In|Out|Update, where Update calls update(true) on the set. An unknown
            // argument or a missing set returns -1.
            if (TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance == null)
            {
                return -1;
            }

            string cmd = m_script.popString();

            switch (cmd)
            {
                case "In":
                    TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.uiInOut(true);
                    break;
                case "Out":
                    TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.uiInOut(false);
                    break;

                case "Update":
                    TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.update(true);
                    break;

                default:
                    return -1;
            }

            return 1;
        }

        // フェード
        if (cmp_text.CompareTo("Fade") == 0)
		{
			// 前
			ScriptorVariableVector4 col_before = this.popScriptValue<ScriptorVariableVector4>();
			// 後
			ScriptorVariableVector4 col_after = this.popScriptValue<ScriptorVariableVector4>();
			// Fade before after [time] [layer]: arguments are popped in that order, and both
			// colors are required.
			if (col_after == null || col_before == null)
			{
				return -1;
			}

			// 時間
			ScriptorVariableNumber fade_time = this.popScriptValue<ScriptorVariableNumber>();
			// レイヤー
			ScriptorVariableString layer = this.popScriptValue<ScriptorVariableString>();

			// 引数抜き出し
			Color col_f		 = (Color)col_before.getVector() / 255.0f;
			// Script colors use 0 to 255 per channel and are scaled to 0 to 1. For example, (255,
			// 128, 0, 255) becomes (1, about 0.502, 0, 1).
			Color col_t		 = (Color)col_after.getVector()	 / 255.0f;
			// The defaults are 0.5 seconds and the FADE layer. FADE is also the value passed to
			// parseEnum as its second argument.
			float time		 = fade_time != null ? fade_time.getFloat() : 0.5f;
			Global.LAYER lay = Global.parseEnum<Global.LAYER>(layer != null ? layer.getString() : "FADE", Global.LAYER.FADE);

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.fade(col_f, col_t, time, lay);

			return 1;
		}


		// フェードトゥ
		if (cmp_text.CompareTo("FadeTo") == 0)
		{
			// 後
			ScriptorVariableVector4 col_after = this.popScriptValue<ScriptorVariableVector4>();
			if (col_after == null)
			{
				return -1;
			}

			// 時間
			ScriptorVariableNumber fade_time = this.popScriptValue<ScriptorVariableNumber>();
			// レイヤー
			ScriptorVariableString layer = this.popScriptValue<ScriptorVariableString>();

			// 引数抜き出し
			Color col_f		 = Color.clear;
			Color col_t		 = (Color)col_after.getVector()	 / 255.0f;
			float time		 = fade_time != null ? fade_time.getFloat() : 0.5f;
			Global.LAYER lay = Global.parseEnum<Global.LAYER>(layer != null ? layer.getString() : "FADE", Global.LAYER.FADE);

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.getFadeColor(out col_f, lay);
			TSingleton<ScreenEffectMgr>.Instance.fade(col_f, col_t, time, lay);

			return 1;
		}


		// フィルター
		if (cmp_text.CompareTo("Filter") == 0)
		{
			// 色
			ScriptorVariableVector4 col = this.popScriptValue<ScriptorVariableVector4>();
			if (col == null)
			{
				return -1;
			}

			// レイヤー
			ScriptorVariableString layer = this.popScriptValue<ScriptorVariableString>();

			// 引数抜き出し
			Color color = (Color)col.getVector() / 255.0f;
			Global.LAYER lay = Global.parseEnum<Global.LAYER>(layer != null ? layer.getString() : "FADE", Global.LAYER.FADE);

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.filterOn(color, lay);

			return 1;
		}


		// フィルターオフ
		if (cmp_text.CompareTo("FilterOff") == 0)
		{
			// 後
			ScriptorVariableVector4 col = this.popScriptValue<ScriptorVariableVector4>();
			if (col == null)
			{
				return -1;
			}

			// レイヤー
			ScriptorVariableString layer = this.popScriptValue<ScriptorVariableString>();
			// フィルターを範囲指定再描画するか
			ScriptorVariableNumber is_area_redraw = this.popScriptValue<ScriptorVariableNumber>();

			// 引数抜き出し
			Color color = (Color)col.getVector() / 255.0f;
			Global.LAYER lay = Global.parseEnum<Global.LAYER>(layer != null ? layer.getString() : "FADE", Global.LAYER.FADE);
			// The optional third argument is read with getBool and defaults to false.
			bool is_redraw = is_area_redraw != null ? is_area_redraw.getBool() : false;

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.filterOff(color, lay, is_redraw);

			return 1;
		}


		// ホール
		if (cmp_text.CompareTo("Hole") == 0)
		{
			// 色
			ScriptorVariableVector4 col = this.popScriptValue<ScriptorVariableVector4>();
			if (col == null)
			{
				return -1;
			}

			// 基点
			ScriptorVariableString root = this.popScriptValue<ScriptorVariableString>();

			// ホールのオフセット
			ScriptorVariableVector2 offset2 = this.popScriptValue<ScriptorVariableVector2>();
			// 描画エリアのオフセット
			ScriptorVariableVector2 offset = this.popScriptValue<ScriptorVariableVector2>();

			// レイヤー
			ScriptorVariableString layer = this.popScriptValue<ScriptorVariableString>();

			// 引数抜き出し
			Color       color   = (Color)col.getVector() / 255.0f;
			// Hole color [anchor] [size] [offset] [layer]: the defaults are the LT anchor, the
			// full UI screen size, no offset, and the N_TOP layer rather than FADE.
			Global.ANCHOR enm_root = Global.parseEnum<Global.ANCHOR>(root != null ? root.getString() : "LT", Global.ANCHOR.LT);
			Vector2       size    = offset2 != null ? offset2.getVector() : new Vector2(Global.UISCREEN_W, Global.UISCREEN_H);
			Vector2       add     = offset != null  ? offset.getVector()  : Vector2.zero;
			Global.LAYER lay     = Global.parseEnum<Global.LAYER>(layer != null ? layer.getString() : "N_TOP", Global.LAYER.N_TOP);

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.hole(enm_root, color, size, add, lay);

			return 1;
		}


		// ホールクリア
		if (cmp_text.CompareTo("ClearHole") == 0)
		{
			TSingleton<ScreenEffectMgr>.Instance.clearHole();

			return 1;
		}


		// ウォール
		if (cmp_text.CompareTo("Wall") == 0)
		{
			// 大きさ
			ScriptorVariableVector2 offset2 = this.popScriptValue<ScriptorVariableVector2>();

			// ウォールのオフセット
			ScriptorVariableVector2 offset = this.popScriptValue<ScriptorVariableVector2>();

			// 引数抜き出し
			Vector2 size = offset2 != null ? offset2.getVector() : new Vector2(Global.UISCREEN_W, Global.UISCREEN_H);
			// Wall and DeleteWall both take [size] [offset], with the same full-screen and
			// zero-offset defaults as Hole.
			Vector2 add  = offset != null  ? offset.getVector()  : Vector2.zero;

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.wall(size, add);

			return 1;
		}


		// ウォール削除
		if (cmp_text.CompareTo("DeleteWall") == 0)
		{
			// 大きさ
			ScriptorVariableVector2 offset2 = this.popScriptValue<ScriptorVariableVector2>();

			// ウォールのオフセット
			ScriptorVariableVector2 offset = this.popScriptValue<ScriptorVariableVector2>();

			// 引数抜き出し
			Vector2 size = offset2 != null ? offset2.getVector() : new Vector2(Global.UISCREEN_W, Global.UISCREEN_H);
			Vector2 add  = offset != null  ? offset.getVector()  : Vector2.zero;

			// フェード開始
			TSingleton<ScreenEffectMgr>.Instance.deleteWall(size, add);

			return 1;
		}


		// ウォールクリア
		if (cmp_text.CompareTo("ClearWall") == 0)
		{
			TSingleton<ScreenEffectMgr>.Instance.clearWall();

			return 1;
		}

		// ウォールクリエイトクリア
		if (cmp_text.CompareTo("ClearCreateWall") == 0)
		{
			TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

			return 1;
		}


		// タッチ
		if (cmp_text.CompareTo("Touch") == 0)
		{
			// 基点
			ScriptorVariableString root = this.popScriptValue<ScriptorVariableString>();

			// ホールのオフセット
			ScriptorVariableVector2 offset2 = this.popScriptValue<ScriptorVariableVector2>();
			// 描画エリアのオフセット
			ScriptorVariableVector2 offset = this.popScriptValue<ScriptorVariableVector2>();

			// 引数抜き出し
			Global.ANCHOR enm_root = Global.parseEnum<Global.ANCHOR>(root != null ? root.getString() : "LT", Global.ANCHOR.LT);
			// Touch [anchor] [size] [offset]: a size of exactly zero returns -1 before any state
			// changes.
			Vector2 size = offset2 != null ? offset2.getVector() : new Vector2(Global.UISCREEN_W, Global.UISCREEN_H);
			Vector2 add  = offset != null  ? offset.getVector()  : Vector2.zero;

			if (size == Vector2.zero)
			{
				return -1;
			}

			GameObject go_root = Global.getAnchor(enm_root);
			// The anchor's world position is converted to 2D coordinates relative to the LT
			// anchor, then the offset is added to get the top-left corner. For example, root (0,
			// 0), offset (100, -50) and size (200, 80) give x=100, y=-50, z=300, w=-130.
			Vector3 root_pos = Global.convPos3DToRoot2DAnchor(go_root.transform.position, Global.ANCHOR.LT);

			this.m_touch_area.x = root_pos.x + add.x;
			this.m_touch_area.y = root_pos.y + add.y;
			this.m_touch_area.z = this.m_touch_area.x + size.x;
			this.m_touch_area.w = this.m_touch_area.y + -size.y;
			this.m_wait_touch = true;

			// The wait itself is carried out by isWait through m_wait_touch.
			return 2;
		}


		// BGM再生
		if (cmp_text.CompareTo("BGM") == 0)
		{
			// 番号
			ScriptorVariableNumber bgm_id = this.popScriptValue<ScriptorVariableNumber>();
			// Fade
			ScriptorVariableNumber fade = this.popScriptValue<ScriptorVariableNumber>();
			// BGM id [fade]: the fade defaults to 2 seconds, and a false result from changeBGM
			// returns -1.
			if (bgm_id == null)
			{
				return -1;
			}

			int id = bgm_id.getInt();
			float fade_time = fade != null ? fade.getFloat() : 2.0f;
			if (!Sound.changeBGM(id, fade_time))
			{
				return -1;
			}
			return 1;
		}


		// SE再生
		if (cmp_text.CompareTo("SE") == 0)
		{
			// 番号
			ScriptorVariableNumber se_id = this.popScriptValue<ScriptorVariableNumber>();
			// Fade
			ScriptorVariableNumber volume = this.popScriptValue<ScriptorVariableNumber>();
			if (se_id == null)
			{
				return -1;
			}

			int id = se_id.getInt();
			float vol = volume != null ? volume.getFloat() : 1.0f;
			// SE id [volume]: the volume defaults to 1. The sound is tracked in m_se_list and
			// registered with SoundMgr.
			SoundData2D sound = Sound.onShotSE(id, vol);
			if (sound == null)
			{
				return -1;
			}

			this.m_se_list.Add(sound);
			ServiceLocator<SoundMgr>.Instance.registDestory(sound);

			return 1;
		}


		// ボイス再生
		if (cmp_text.CompareTo("Voice") == 0)
		{
			// 番号
			ScriptorVariableNumber voice_id = this.popScriptValue<ScriptorVariableNumber>();
			// Fade
			ScriptorVariableNumber volume = this.popScriptValue<ScriptorVariableNumber>();
			if (voice_id == null)
			{
				return -1;
			}

			int id = voice_id.getInt();
			float vol = volume != null ? volume.getFloat() : 1.0f;
			SoundData2D sound = Sound.onShotVoice(id, vol);
			if (sound == null)
			{
				return -1;
			}

			// Voice has the same layout as SE but tracks its sound in m_voice_list.
			this.m_voice_list.Add(sound);
			ServiceLocator<SoundMgr>.Instance.registDestory(sound);

			return 1;
		}


        // アーサー定型文ボイス再生
        if (cmp_text.CompareTo("ArthurVoice") == 0)
        {
            // ボイス名
            ScriptorVariableString voice_id = this.popScriptValue<ScriptorVariableString>();

            // アーサー形態
            ScriptorVariableNumber arthur_type = this.popScriptValue<ScriptorVariableNumber>();

            // 状態番号
            ScriptorVariableNumber status_no = this.popScriptValue<ScriptorVariableNumber>();

            // Fade
            ScriptorVariableNumber volume = this.popScriptValue<ScriptorVariableNumber>();

            // Every ArthurVoice argument is optional. When absent, an empty name, ARTHUR_TYPE
            // value 0, status 0 and volume 1 are used.
            string id = voice_id != null ? voice_id.getString() : string.Empty;
            ARTHUR_TYPE arthurType = (ARTHUR_TYPE)(arthur_type != null ? arthur_type.getInt() : 0);
            int statusNo = status_no != null ? status_no.getInt() : 0;

            float vol = volume != null ? volume.getFloat() : 1.0f;
            SoundData2D sound = Sound.onShotArthurVoice(id, arthurType, statusNo, vol);
            if (sound == null)
            {
                return -1;
            }

            this.m_voice_list.Add(sound);
            ServiceLocator<SoundMgr>.Instance.registDestory(sound);

            return 1;
        }


        // ジングル再生
        if (cmp_text.CompareTo("Jingle") == 0)
		{
			// 番号
			ScriptorVariableNumber jingle_id = this.popScriptValue<ScriptorVariableNumber>();
			// Fade
			ScriptorVariableNumber volume = this.popScriptValue<ScriptorVariableNumber>();
			if (jingle_id == null)
			{
				return -1;
			}

			int id = jingle_id.getInt();
			float vol = volume != null ? volume.getFloat() : 1.0f;
			SoundData2D sound = Sound.onShotJingle(id, vol);
			if (sound == null)
			{
				return -1;
			}

			// Jingles are tracked in the SE list, so update and clearSound treat them like SEs.
			this.m_se_list.Add(sound);
			ServiceLocator<SoundMgr>.Instance.registDestory(sound);

			return 1;
		}


		// 全停止
		if (cmp_text.CompareTo("ClearSound") == 0)
		{
			this.clearSound();

			return 1;
		}


		// システム時間倍率(ゲーム時間倍率はここに補正をかける)
		if (cmp_text.CompareTo("SystemTimeScale") == 0)
		{
			// SystemTimeScale accepts any numeric type, copied straight into Time.timeScale, or a
			// keyword. Any other string or type returns -1.
			ScriptorVariableBase val = this.popScriptValue();
			if (val != null)
			{
				if (	val.getType() == ScriptorVariableBase.TYPE.INT ||
						val.getType() == ScriptorVariableBase.TYPE.LONG ||
						val.getType() == ScriptorVariableBase.TYPE.FLOAT ||
						val.getType() == ScriptorVariableBase.TYPE.DOUBLE)
				{
					ScriptorVariableNumber time_scale = (ScriptorVariableNumber)val;
                    Time.timeScale = time_scale.getFloat();

					return 1;
				}
				else if (val.getType() == ScriptorVariableBase.TYPE.STRING)
				{
					ScriptorVariableString string_val = (ScriptorVariableString)val;
					if (string_val.getString().CompareTo("Default") == 0)
					{
						// The keywords add App.battle_timescale_game to a base of 1, 0 or 0.5. For
						// example, with battle_timescale_game at 0.5, Default gives 1.5, Stop
						// gives 0.5 and Slow gives 1.0.
						Time.timeScale = 1.0f + TMonoBehaviourSingleton<App>.Instance.battle_timescale_game;
						return 1;
					}
					else if (string_val.getString().CompareTo("Stop") == 0)
					{
						Time.timeScale = 0.0f + TMonoBehaviourSingleton<App>.Instance.battle_timescale_game;
						return 1;
					}
					else if (string_val.getString().CompareTo("Slow") == 0)
					{
						Time.timeScale = 0.5f + TMonoBehaviourSingleton<App>.Instance.battle_timescale_game;
						return 1;
					}
					else if (string_val.getString().CompareTo("GameTimeScale") == 0)
					{
						// Copies timescale_game without adding the offset.
						Time.timeScale = TMonoBehaviourSingleton<App>.Instance.timescale_game;
						return 1;
					}
				}
			}
			return -1;
		}


		// ゲーム時間倍率(システム時間倍率を含む)
		if (cmp_text.CompareTo("GameTimeScale") == 0)
		{
			// GameTimeScale writes App.timescale instead: a number is used as is, Default sets 1,
			// and SystemTimeScale copies the current Time.timeScale.
			ScriptorVariableBase val = this.popScriptValue();
			if (val != null)
			{
				if ( val.getType() == ScriptorVariableBase.TYPE.INT ||
					 val.getType() == ScriptorVariableBase.TYPE.LONG ||
					 val.getType() == ScriptorVariableBase.TYPE.FLOAT ||
					 val.getType() == ScriptorVariableBase.TYPE.DOUBLE)
				{
					ScriptorVariableNumber time_scale = (ScriptorVariableNumber)val;
					TMonoBehaviourSingleton<App>.Instance.timescale = time_scale.getFloat();
					return 1;
				}
				else if (val.getType() == ScriptorVariableBase.TYPE.STRING)
				{
					ScriptorVariableString string_val = (ScriptorVariableString)val;
					if (string_val.getString().CompareTo("Default") == 0)
					{
						TMonoBehaviourSingleton<App>.Instance.timescale = 1.0f;
						return 1;
					}
					else if (string_val.getString().CompareTo("SystemTimeScale") == 0)
					{
						TMonoBehaviourSingleton<App>.Instance.timescale = Time.timeScale;
						return 1;
					}
				}
			}
			return -1;
		}


		// ムービープレイヤー作成
		if (cmp_text.CompareTo("MoviePlayer") == 0)
		{
			// 名前
			string name = m_script.popString();

			if (name == null)
			{
				return -1;
			}

			// The GameObject is destroyed again if setValue refuses the name, so the failed
			// command leaves no unreferenced object.
			GameObject moviePlayer = new GameObject("MoviePlayer");
			if (!this.setValue(name, new ScriptorVariableMovie(moviePlayer)))
			{
				GameObject.Destroy(moviePlayer);
				return -1;
			}

			return 1;
		}

        // 0 tells the caller that no command here matched cmp_text.
        return 0;
	}


	protected override int execValueCommand(string cmp_text)
	{
		int ret = base.execValueCommand(cmp_text);
		if (ret != 0)
		{
			return ret;
		}

		if (cmp_text.CompareTo("MsgWindow") == 0)
		{
			// A MsgWindow creation failure maps to -1 and a success to 1.
			if (!createScriptValue(typeof(ScriptorVariableMsgWindow)))
			{
				return -1;
			}

			return 1;
		}

		return 0;
	}
}
