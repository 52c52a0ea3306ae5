/*
 * Keeps one global scriptor, loaded from a fixed CSV path, plus a list of script runners, and
 * ticks them all each frame. initialize must run first: until it does, update returns at once.
 * initialize creates the global scriptor, starts it only if its CSV loaded, and seeds screen-size
 * variables into it. update then advances the global scriptor and walks the list, releasing and
 * removing entries that have become invalid, ended with auto-destroy on, or been flagged for
 * destroy. A pause bit in m_flags stops every update. skip and setInvalidSkip pass a skip state to
 * every listed scriptor. clear and notifyChangeScene release the list but keep the global
 * scriptor.
 */
using System.Collections.Generic;

public class ScriptorMgr : TSingleton<ScriptorMgr> {

	public enum FLAG {
		PAUSE			= 1		// ポーズ
	}

    static readonly string GLOBAL_SCRIPTOR_FILE_PATH = "script/global";

    bool            m_initialized = false;

    /// <summary>
    /// Created and owned by initialize and released only in release; setGlobalValues and update
    /// both use it.
    /// </summary>
    ScriptorBase    m_g_scriptor     = null;
    List<ScriptorBase> m_scriptor_list = new List<ScriptorBase>();

    /// <summary>
    /// Bit set built from FLAG values; PAUSE is the only bit the code sets or tests.
    /// </summary>
    int             m_flags = 0;

    /// <summary>
    /// While true, skip() returns at once, so skip requests from outside are ignored.
    /// </summary>
    bool            m_invalid_skip   = false;

    // コンストラクタ
    public ScriptorMgr() {
    }
    public ScriptorBase globalScriptor {
        get { return m_g_scriptor; }
    }
    // 初期化
    public bool initialize() {
        // Calling initialize again does nothing and reports success.
        if (m_initialized) {
            return true;
        }

        m_g_scriptor = new ScriptorBase();
        m_g_scriptor.setName(GLOBAL_SCRIPTOR_FILE_PATH);
        // When the CSV fails to load, the global scriptor is kept but not started, and initialize
        // still marks itself done and returns true.
        if (m_g_scriptor.loadCSV(GLOBAL_SCRIPTOR_FILE_PATH)) {
            m_g_scriptor.start(true);
        }

        // Has to follow the creation above, since setGlobalValues returns early while m_g_scriptor
        // is null.
        setGlobalValues();

        m_initialized = true;

        return true;
    }
    public void release() {
        if (m_g_scriptor != null) {
            m_g_scriptor.release();
            m_g_scriptor = null;
        }

        clear();

        // Removes the singleton instance after the global scriptor and all listed scriptors have
        // been released.
        TSingleton<ScriptorMgr>.delete();
    }

    // スクリプトシステム内部で使用するグローバル変数のセット
    public void    setGlobalValues() {
        if (m_g_scriptor == null) {
            return;
        }

        m_g_scriptor.setValue("G_SCREEN_W", new ScriptorVariableFloat(Global.SCREEN_W));
        m_g_scriptor.setValue("G_SCREEN_H", new ScriptorVariableFloat(Global.SCREEN_H));
        m_g_scriptor.setValue("G_UISCREEN_W", new ScriptorVariableFloat(Global.UISCREEN_W));
        m_g_scriptor.setValue("G_UISCREEN_H", new ScriptorVariableFloat(Global.UISCREEN_H));
    }

    // 更新
    public void    update(float time,float deltaTime) {
        if (!m_initialized) {
            return;
        }

        // Pause freezes the global scriptor as well as the list.
        if (isPause()) {
            return;
        }

        // Runs before the list, whether or not the global CSV loaded.
        m_g_scriptor.update(deltaTime);

        // i only advances when the entry is kept, because RemoveAt shifts the next entry into slot
        // i. Example: in [A, B, C], if A is removed, B moves to index 0 and is checked on the same
        // pass.
        var i = 0;
        while (i < m_scriptor_list.Count) {
            var scriptor = m_scriptor_list[i];

            // An invalid scriptor still waiting on an async load fails all three removal tests, so
            // it falls to the last branch, is updated and kept.
            if (!scriptor.isValid() && !scriptor.isWaitAsyncLoad()) {
                scriptor.release();
                m_scriptor_list.RemoveAt(i);
            }
            else if (scriptor.isValid() && scriptor.isEnd() && scriptor.isAutoDestroy()) {
                scriptor.release();
                m_scriptor_list.RemoveAt(i);
            }
            else if (scriptor.isValid() && scriptor.isDestroy()) {
                // Only the destroy path calls end() before release.
                scriptor.end();
                scriptor.release();

                m_scriptor_list.RemoveAt(i);
            }
            else {
                scriptor.update(deltaTime);
                ++i;
            }
        }
    }
    // 全スクリプトの解除
    public void    clear() {
        // Always takes the front entry, releasing and removing it until the list is empty.
        while (m_scriptor_list.Count > 0) {
            var scriptor = m_scriptor_list[0];

            scriptor.release();
            m_scriptor_list.RemoveAt(0);
        }
    }
    // スクリプタの作成
    public Scriptor		createScriptor(string fileName) {
        return createScriptor<Scriptor>(fileName);
    }
    /// <summary>
    /// The new scriptor is cleared, named after fileName, set to auto-destroy and registered, but
    /// nothing is loaded or started here. It will first be updated on the next update pass.
    /// </summary>
    public T		createScriptor<T>(string fileName) where T : ScriptorBase, new() {
        var scriptor = new T();
        scriptor.clear();
        scriptor.setName(fileName);
        scriptor.autoDestroy(true);
        m_scriptor_list.Add(scriptor);
        return scriptor;
    }
    // スクリプタのリリース
    public void		removeScriptor(ScriptorBase scriptor) {
        // Removes without calling release, so the caller then owns the scriptor's cleanup. An
        // object that is not in the list is ignored.
        m_scriptor_list.Remove(scriptor);
    }

    // ポーズの指定
    public void		pause(bool on) {
        if (on) {
            m_flags |= (int)FLAG.PAUSE;
        }
        else {
            // Clears only the PAUSE bit and leaves any other bits untouched.
            m_flags &= ~(int)FLAG.PAUSE;
        }
    }
    // スキップの指定
    public void		skip(bool on) {
        if (isInvalidSkip()) {
            return;
        }

        for (int i = 0; i < m_scriptor_list.Count; ++i) {
            var scriptor = m_scriptor_list[i];
            scriptor.skip(on);
            // A zero-time update applies the new skip state at once without advancing time.
            scriptor.update(0.0f);
        }
    }
    // スキップ無効の指定
    public void		setInvalidSkip(bool on) {
        // Setting the current value again is a no-op, so the loop below runs only when the value
        // changes.
        if (on == m_invalid_skip) {
            return;
        }
        m_invalid_skip = on;

        // Turning the block on also switches skip off on every current scriptor. Turning it off
        // restores nothing.
        if (isInvalidSkip()) {
            for (int i = 0; i < m_scriptor_list.Count; ++i) {
                var scriptor = m_scriptor_list[i];
                scriptor.skip(false);
            }
        }
    }
    // 状態の検査
    public bool		isPause() {
        return  ( ( m_flags & (int)FLAG.PAUSE ) != 0 ) ? true : false;
    }
    public bool		isInvalidSkip() {
        return  ( m_invalid_skip ) ? true : false;
    }
    // シーンが変わったら呼んでいただけないでしょうか
    public void		notifyChangeScene() {
        // Releases only the listed scriptors; the global scriptor survives scene changes.
        clear();
    }
}
