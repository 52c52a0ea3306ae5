/*
 * Puts a sphere-get presentation under script control. The constructor finds or adds
 * Explore_SphereGet, links the Sphere10_00 icon on the same object, and hides the object. Set
 * stores a sphere id and refreshes the icon, Show activates the object and runs the sphere get
 * with that id, and Close ends it.
 */
using UnityEngine;

public class ScriptorVariableExploreSphereGet : ScriptorVariableGameObject {

    /// <summary>
    /// Used until Set supplies a number.
    /// </summary>
    int sphereId = 10000001;

    Explore.Explore_SphereGet sphereGet = null;

    public ScriptorVariableExploreSphereGet(GameObject v = null, bool independence = true)
	:	base(null, false) {

		setGameObject( v );
		m_independence	= independence;

		// On an invalid object, sphereGet stays null; every command checks isValid before touching
		// it.
		if (!isValid()) {
			return;
		}

        // コンポーネントの取得
        sphereGet = m_val.GetComponent<Explore.Explore_SphereGet>();

        // 無ければ追加
        if (sphereGet == null)
        {
            sphereGet = (Explore.Explore_SphereGet)m_val.AddComponent<Explore.Explore_SphereGet>();
        }

        // データセット
        sphereGet.SphereIcon = m_val.GetComponent<ui.common.Sphere10_00>();

        // 非アクティブにする
        m_val.SetActive(false);

        return;
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE getType() { return TYPE.EXPLORE_SPHEREGET; }

    // コマンドの実行
    public override bool	execCommand( ScriptorBase scriptor, string cmd )
	{
		if ( cmd.CompareTo( "Set" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}
			// With no number on the stack, the previous id is kept and the icon is refreshed from
			// it.
			var param = scriptor.popScriptValue< ScriptorVariableNumber >();
            if( param != null )
            {
                sphereId = param.getInt();
            }

            // データセット
            sphereGet.SphereIcon.setDataFromID(sphereId);

            return true;
		}
		else if ( cmd.CompareTo( "Show" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}

			m_val.SetActive( true );
			sphereGet.SphereGet( sphereId, null );

			return true;
		}
		else if ( cmd.CompareTo( "Close" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}

			sphereGet.SphereClose();
			return true;
		}

		// Unknown command names fall through to the GameObject base handling.
		return base.execCommand( scriptor, cmd );
	}

}
