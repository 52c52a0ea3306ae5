/*
 * Shows an on-screen count of a gained amount, driven by script commands. The constructor picks up
 * a NumberTipSpriteLong and a UISprite from the object's hierarchy, then hides the object. Set
 * writes the number and makes the display visible. Type chooses the icon sprite from a reward
 * type. Show plays the display animation, and Close simply hides the object.
 */
using UnityEngine;

public class ScriptorVariableExploreGetItemNum : ScriptorVariableGameObject
{
    ui.common.NumberTipSpriteLong m_number_ctrl;
    UISprite m_type_sprite;

    public ScriptorVariableExploreGetItemNum(GameObject v = null, bool independence = true)
        : base(null, false) {

        setGameObject(v);
        m_independence = independence;

        if (!isValid())
        {
            return;
        }

        m_number_ctrl = m_val.GetComponentInChildren<ui.common.NumberTipSpriteLong>();
        // GetComponentInChildren also searches the object itself and returns the first match, so
        // this is whichever UISprite is found first.
        m_type_sprite = m_val.GetComponentInChildren<UISprite>();

        m_val.SetActive( false );

        return;
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE getType() { return TYPE.EXPLORE_ITEMGETNUM; }

    // コマンドの実行
    public override bool	execCommand( ScriptorBase scriptor, string cmd )
    {
        if ( cmd.CompareTo( "Set" ) == 0 )
        {
            if ( !isValid() )
            {
                return false;
            }
            var param = scriptor.popScriptValue< ScriptorVariableNumber >();
            // The object is only activated when both a number and the counter exist, yet Set
            // reports success either way.
            if( param != null && m_number_ctrl != null )
            {
                m_val.SetActive( true );
                m_number_ctrl.num = param.getInt();
            }

            return true;
        }
        else if ( cmd.CompareTo( "Type" ) == 0 )
        {
            if ( !isValid() )
            {
                return false;
            }
            var param = scriptor.popScriptValue< ScriptorVariableNumber >();
            if ( param != null && m_type_sprite != null )
            {
                // Only EXP and BP change the sprite; any other reward value leaves the current
                // sprite as it is.
                switch( ( REWARD_TYPE )param.getInt() ) {
                case REWARD_TYPE.EXP: m_type_sprite.spriteName = "Explore_GetType02"; break;
                case REWARD_TYPE.BP: m_type_sprite.spriteName = "Explore_GetType03"; break;
                }
            }

            return true;
        }
        else if ( cmd.CompareTo( "Show" ) == 0 )
        {
            if ( !isValid() )
            {
                return false;
            }

            m_val.SetActive( true );
            // Requires an Animation component on the root object holding this clip name.
            m_val.GetComponent<Animation>().Play( "Explore_GetItemNum_Disp_00" );
            return true;
        }
        else if ( cmd.CompareTo( "Close" ) == 0 )
        {
            if ( !isValid() )
            {
                return false;
            }

            // Close plays no animation; it just deactivates the object.
            m_val.SetActive( false );

            return true;
        }

        return base.execCommand( scriptor, cmd );
    }
}
