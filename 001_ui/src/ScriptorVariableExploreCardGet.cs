/*
 * Puts a card-get presentation on a GameObject under script control. The constructor finds or adds
 * an Explore_CardGet component, links the CardIcon10_00 on the same object, and hides the object.
 * Script commands then flow Set (store card id and refresh the icon), Show (activate and play the
 * card get), then Close.
 */
using UnityEngine;

public class ScriptorVariableExploreCardGet : ScriptorVariableGameObject {

    /// <summary>
    /// Used by Set and Show when Set ran without a number, or was never called.
    /// </summary>
    int m_card_id = 10000001;

    Explore.Explore_CardGet m_cardget = null;

    public ScriptorVariableExploreCardGet(GameObject v = null, bool independence = true)
        : base(null, false) {

        setGameObject(v);
        m_independence = independence;

        // When the object is invalid, construction stops here and m_cardget stays null. Set, Show
        // and Close each check isValid first, so they never reach it.
        if (!isValid())
            return;

        // コンポーネントの取得
        m_cardget = m_val.GetComponent<Explore.Explore_CardGet>();

        // 無ければ追加
        if (m_cardget == null)
        {
            m_cardget = (Explore.Explore_CardGet)m_val.AddComponent<Explore.Explore_CardGet>();
        }

        // データセット
        m_cardget.CardIcon = m_val.GetComponent<ui.common.CardIcon10_00>();

        // 非アクティブにする
        m_val.SetActive( false );

        return;
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE getType() {
        return TYPE.EXPLORE_CARDGET;
    }

    // コマンドの実行
    public override bool execCommand(ScriptorBase scriptor, string cmd) {
        if (cmd.CompareTo("Set") == 0) {
            if (!isValid()) {
                return false;
            }
            // With no number on the stack, the previous id is kept but the icon is still refreshed
            // from it.
            var param = scriptor.popScriptValue<ScriptorVariableNumber>();
            if (param != null) {
                m_card_id = param.getInt();
            }

            // データセット
            m_cardget.CardIcon.setDataFromID( m_card_id );

            return true;
        }
        else if (cmd.CompareTo("Show") == 0) {
            if (!isValid()) {
                return false;
            }

            m_val.SetActive( true );
            m_cardget.CardGet( m_card_id, null );

            return true;
        }
        else if (cmd.CompareTo("Close") == 0) {
            if (!isValid()) {
                return false;
            }

            m_cardget.CardClose();
            return true;
        }

        // Any other command name goes to the GameObject base handling.
        return base.execCommand(scriptor, cmd);
    }

}
