/*
 * Puts an item-get presentation under script control. The constructor finds or adds
 * Explore_ItemGet, links the ItemIcon10_00 on the same object, and hides it. Set stores an item
 * id, plays a pickup sound chosen from that id, and updates the icon. Num sets the displayed
 * count. Show activates the object and runs the item-get with the stored id, and Close ends it.
 */
using UnityEngine;

public class ScriptorVariableExploreItemGet : ScriptorVariableGameObject
{
    /// <summary>
    /// Ids that are drawn by picture id instead of being looked up as item data.
    /// </summary>
    enum TREASURE_PICT_ID : int {
        GOLD = 10030,
        COIN = 10050,
    }

    /// <summary>
    /// Both keep their last value between commands, so Show uses whatever Set last stored.
    /// </summary>
    int m_item_id    = 0;
    int m_item_num   = 0;

    Explore.Explore_ItemGet	m_itemget = null;

    public ScriptorVariableExploreItemGet(GameObject v = null, bool independence = true)
        : base(null, false) {

        setGameObject(v);
        m_independence = independence;

        if (!isValid())
        {
            return;
        }

        // コンポーネントの取得
        m_itemget = m_val.GetComponent<Explore.Explore_ItemGet>();

        // 無ければ追加
        if (m_itemget == null)
        {
            m_itemget = m_val.AddComponent<Explore.Explore_ItemGet>();
        }

        // データセット
        m_itemget.ItemIcon = m_val.GetComponent<ui.common.ItemIcon10_00>();

        // 非アクティブにする
        m_val.SetActive( false );

        return;
    }

    // 種別の取得
    public override ScriptorVariableBase.TYPE getType() { return TYPE.EXPLORE_ITEMGET; }

    // コマンドの実行
    public override bool	execCommand( ScriptorBase scriptor, string cmd )
	{
		if ( cmd.CompareTo( "Set" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}
			// With no number on the stack, the previous id is reused for both the sound and the
			// icon.
			var param = scriptor.popScriptValue< ScriptorVariableNumber >();
            if( param != null )
            {
                m_item_id = param.getInt();
            }

            // Picks the sound. GOLD gets its own effect; every other id, COIN included, is looked
            // up in item data. A missing item or any type other than EVENT_POINT gets the generic
            // item sound. Example: 10030 plays GOLD_GET00.
            switch ( ( TREASURE_PICT_ID )m_item_id ) {
            case TREASURE_PICT_ID.GOLD: Sound.onShotSE( Sound.SE_ID.GOLD_GET00, 1.0f ); break;
            default: {
                    var item = TSingleton<ItemDataContainer>.instance.getItemCsvData( m_item_id );
                    if ( item == null ) {
                        Sound.onShotSE( Sound.SE_ID.ITEM_GET00, 1.0f );
                        break;
                    }
                    switch ( item.item_type ) {
                    case ITEM_TYPE.EVENT_POINT: Sound.onShotSE( Sound.SE_ID.EVENT_POINT_GET00, 1.0f ); break;
                    default: Sound.onShotSE( Sound.SE_ID.ITEM_GET00, 1.0f ); break;
                    }
                    break;
                 }
            }

            // データセット
            switch ( ( TREASURE_PICT_ID )m_item_id ) {
            case TREASURE_PICT_ID.GOLD: m_itemget.ItemIcon.setImageFromPictID( m_item_id ); break;
            case TREASURE_PICT_ID.COIN: m_itemget.ItemIcon.setImageFromPictID( ( int )TREASURE_PICT_ID.COIN ); break;
            default: m_itemget.ItemIcon.setDataFromID( m_item_id ); break;
            }

            return true;
		}
		else if ( cmd.CompareTo( "Num" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}

			// With no number on the stack, the previous count is applied again.
			var param = scriptor.popScriptValue< ScriptorVariableNumber >();
            if( param != null )
            {
                m_item_num = param.getInt();
            }

            // データセット
            m_itemget.ItemIcon.setNum( m_item_num ); 
        }
        if ( cmd.CompareTo( "Show" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}

			m_val.SetActive( true );
            // Passes the stored id and a null second argument.
            m_itemget.ItemGet( m_item_id, null );

			return true;
		}
		else if ( cmd.CompareTo( "Close" ) == 0 )
		{
			if ( !isValid() )
			{
				 return false;
			}

            m_itemget.ItemClose();
            return true;
		}

		return base.execCommand( scriptor, cmd );
	}
}
