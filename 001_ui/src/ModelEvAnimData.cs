/*
 * Holds an inspector-set list of entries, each a name and a skip_start_frame. It looks one up by
 * exact name (first match) or by index, and returns null when the list is unset, nothing matches
 * or the index is out of range.
 */
using UnityEngine;

public class ModelEvAnimData : MonoBehaviour {

    [SerializeField]
    EvAnimInfo[]	m_info_list;

    [System.Serializable]
    public class EvAnimInfo
    {
        public string   name = string.Empty;
        public float    skip_start_frame;
    }

    public EvAnimInfo GetInfo( string name )
    {
        if( m_info_list == null )
        {
            return null;
        }

        foreach( var info in m_info_list )
        {
            if( info.name == name )
            {
                return info;
            }
        }

        return null;
    }

    public EvAnimInfo GetInfo( int index )
    {
        if( m_info_list == null )
        {
            return null;
        }

        if( index < 0
        ||  m_info_list.Length <= index )
        {
            return null;
        }
        
        return m_info_list[index];
    }
}
