/*
 * Drives an NPC message window from script. The constructor only looks up an existing
 * Explore_NPCMsgWindow and does not add one. Set, SetText and SetVoice store the speaker's icon
 * and name, the text and the voice id. Show or ShowWait then hand these to the window, so the
 * setters must run first. isWait holds the script while the window has a message, and forwards a
 * press to the window's onClick when the window is idle.
 */
using System;
using UnityEngine;
using Explore;

public class ScriptorVariableExploreTalk : ScriptorVariableGameObject {

    string									m_image		= string.Empty;
    string									m_name		= string.Empty;
    string									m_text		= string.Empty;

    int m_card_id									= 0;
    /// <summary>
    /// Sent to the window as -1 until SetVoice stores a value.
    /// </summary>
    int m_voice_id									= -1;

    private Explore_NPCMsgWindow m_npc_window = null;

    // コンストラクタ
    public	ScriptorVariableExploreTalk(GameObject v = null, bool independence = true)
        : base(null, false) {
        setGameObject(v);
        m_independence = independence;

        if (!isValid()) {
            return;
        }

        // コンポーネントのチェック
        m_npc_window = m_val.GetComponent<Explore_NPCMsgWindow>();
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE	getType() {
        return TYPE.EXPLORE_TALK;
    }

    // コマンドの実行
    public override bool	execCommand(ScriptorBase scriptor, string cmd) {
        if (cmd.CompareTo("Set") == 0) {
            if (!isValid()) {
                return false;
            }
            // Each setter fails with false when the expected value type is not on the stack.
            var param = scriptor.popScriptValue<ScriptorVariableInt>();
            if (param == null) {
                return false;
            }
            m_card_id = param.getInt();

            // カード情報から画像・名前を取得する
            var cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(m_card_id);
            // For an unknown card id, m_card_id is already updated but the image and name keep
            // their earlier values.
            if (cardCsvData == null) {
                return false;
            }
            m_image = TextureMgr.getCardIconName(cardCsvData, 20, false);
            m_name = cardCsvData.name;

            return true;
        }
        else if (cmd.CompareTo("SetText") == 0) {
            if (!isValid()) {
                return false;
            }
            var param = scriptor.popScriptValue<ScriptorVariableString>();
            if (param == null) {
                return false;
            }

            m_text = param.getString();

            return true;
        }
        else if (cmd.CompareTo("SetVoice") == 0) {
            if (!isValid()) {
                return false;
            }
            var param = scriptor.popScriptValue<ScriptorVariableInt>();
            if (param == null) {
                return false;
            }

            m_voice_id = param.getInt();

            return true;
        }
        else if (cmd.CompareTo("SetWait") == 0) {
            if (!isValid()) {
                return false;
            }
            var param = scriptor.popScriptValue<ScriptorVariableInt>();
            if (param == null) {
                return false;
            }

            // The popped value's getBool result becomes the window's wait setting.
            m_npc_window.SetWait(param.getBool());

            return true;
        }
        else if (cmd.CompareTo("Show") == 0) {
            if (!isValid()) {
                return false;
            }

            m_npc_window.setMessage(m_image, m_name, m_voice_id, m_text);
            // Show also registers the window's own onClick as the message callback; ShowWait
            // leaves the callback untouched.
            m_npc_window.SetMessageCallback(m_npc_window.onClick);

            return true;
        }
        else if (cmd.CompareTo("ShowWait") == 0) {
            if (!isValid()) {
                return false;
            }

            m_npc_window.setMessage(m_image, m_name, m_voice_id, m_text);

            return true;
        }
        else if (cmd.CompareTo("Close") == 0) {
            if (!isValid()) {
                return false;
            }

            m_npc_window.close();

            return true;
        }
        else if (cmd.CompareTo("Destroy") == 0) {
            // Unlike the other commands, Destroy releases without checking isValid.
            release();

            return true;
        }

        return base.execCommand(scriptor, cmd);
    }

    // ウェイト
    public override bool	isWait() {
        // Results are: waiting if the base waits; waiting with no window at all; released once the
        // window's message is empty; otherwise still waiting.
        if (base.isWait()) {
            return true;
        }

        // 演出用UIが登録されていなければ処理を抜ける
        if (m_npc_window == null)
            return true;

        // メッセージが登録されていなければ処理を抜ける
        if (m_npc_window.isMsgEmpty())
            return false;

        // クリックでメッセージコール
        if( m_npc_window.isStateIdle && InputMgr.instance.isPress() ) {
            // Called from isWait, so an idle window advances each time a press is seen while the
            // script is polling.
            m_npc_window.onClick();
        }

        return true;
    }
}
