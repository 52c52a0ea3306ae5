/*
 * Plays the treasure box animations from script. The constructor picks up Explore_Treasure and
 * hides the object. Show plays Entry, and Open and Close stop the current animation before playing
 * their own. m_anim records the animation last requested, and AnimationCallback moves it forward
 * when an animation ends. isWait reads m_anim to decide whether the script must keep waiting.
 */
using UnityEngine;
using Explore;

public class ScriptorVariableExploreTreasure : ScriptorVariableGameObject {

    /// <summary>
    /// Shared between execCommand, AnimationCallback and isWait; it is set right after each
    /// ChangeAnimation call.
    /// </summary>
    EXPLORE_TREASURE_ANIM m_anim;

    Explore_Treasure m_treasure			= null;

    public ScriptorVariableExploreTreasure(GameObject v = null, bool independence = true)
        : base(null, false) {

        setGameObject(v);
        m_independence = independence;

        if (!isValid())
            return;

        m_treasure = m_val.GetComponent<Explore_Treasure>();
        m_val.SetActive( false );

        return;
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE getType() {
        return TYPE.EXPLORE_TREASURE;
    }

    // コマンドの実行
    public override bool execCommand(ScriptorBase scriptor, string cmd) {
        if (cmd.CompareTo("Show") == 0) {
            if (!isValid()) {
                return false;
            }

            m_val.SetActive( true );
            // The same callback is passed every time, so the end of each animation comes back to
            // AnimationCallback.
            m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Entry, this.AnimationCallback );
            m_anim = EXPLORE_TREASURE_ANIM.Entry;
            return true;
        }
        else if (cmd.CompareTo("Open") == 0) {
            if (!isValid()) {
                return false;
            }

            m_treasure.StopAnimation();
            m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Open, this.AnimationCallback );
            m_anim = EXPLORE_TREASURE_ANIM.Open;
            return true;
        }
        else if (cmd.CompareTo("Close") == 0) {
            if (!isValid()) {
                return false;
            }

            m_treasure.StopAnimation();
            m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Close, this.AnimationCallback );
            m_anim = EXPLORE_TREASURE_ANIM.Close;
            return true;
        }

        return base.execCommand(scriptor, cmd);
    }

    // ウェイト
    public override bool isWait() {
        if (base.isWait()) {
            return true;
        }

        // Wait, Open and Close release the script at once, so Open and Close do not block until
        // they finish. Entry and every other value keep it waiting. Example: Show sets Entry and
        // isWait returns true; once Entry ends the state becomes Wait and isWait returns false.
        switch ( m_anim )
        {
            case EXPLORE_TREASURE_ANIM.Wait:
            case EXPLORE_TREASURE_ANIM.Open:
            case EXPLORE_TREASURE_ANIM.Close:
                return false;
        }

        return true;
    }

    // アニメーション終了時処理
    public void AnimationCallback()
    {
        // Callbacks may arrive after the object has become invalid or when no treasure component
        // was found; both cases are ignored.
        if ( !isValid() )
            return;

        if ( m_treasure == null )
            return;

        switch ( m_anim )
        {
            case EXPLORE_TREASURE_ANIM.Entry:
                m_anim = EXPLORE_TREASURE_ANIM.Wait;
                // Wait is played with the same callback, but Wait has no case below, so its end
                // changes nothing.
                m_treasure.ChangeAnimation( m_anim, this.AnimationCallback );
                break;

            case EXPLORE_TREASURE_ANIM.Open:
            {
                m_treasure.StopAnimation();
                // After Open or Close the state stays on that animation, so isWait()
                // releases the script.
                m_anim = EXPLORE_TREASURE_ANIM.Open;

                break;
            }
            case EXPLORE_TREASURE_ANIM.Close:
            {
                // Close stops the animation and leaves the state on Close.
                m_treasure.StopAnimation();
                m_anim = EXPLORE_TREASURE_ANIM.Close;

                break;
            }
        }
    }

}
