/*
 * Caches every transform under this object by name, so nodes can be fetched without walking the
 * hierarchy. The cache is built in Start and rebuilt through nodeList whenever it is empty or any
 * cached transform has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モデルノードリスト
/// 検索速度を向上させるためのスクリプター
/// </summary>
public class ModelNodeList : MonoBehaviour
{
    Dictionary<string,Transform>    m_nodeList	= new Dictionary<string, Transform>();


    public Dictionary<string,Transform> nodeList
    {
        get
        {
            if( !isValidNodeList() )
            {
                SetNodeList();
            }
            return m_nodeList;
        }
    }

    public void	SetNodeList()
    {
        m_nodeList.Clear();

        Transform[]	trans = this.transform.GetComponentsInChildren<Transform>();

        foreach( Transform t in trans )
        {
            // When names repeat, the first transform returned by GetComponentsInChildren is kept,
            // starting with this object itself.
            if( !m_nodeList.ContainsKey( t.name ) )
            {
                m_nodeList.Add( t.name, t );
            }
        }
    }

    void	Awake()
    {
        m_nodeList.Clear();
    }
    void	Start()
    {
        SetNodeList();
    }

    public Transform GetNodeTransform( string name )
    {
        if( string.IsNullOrEmpty( name ) )
        {
            return null;
        }

        if( !nodeList.ContainsKey( name ) )
        {
            return null;
        }

        return m_nodeList[ name ];
    }

    public Transform GetNodeTransformContains( string name )
    {
        if( string.IsNullOrEmpty( name ) )
        {
            return null;
        }

        // Returns the first key, in dictionary enumeration order, that contains name as a
        // substring, so which match wins is not defined when several keys match.
        foreach( var key in nodeList.Keys )
        {
            if( key.Contains( name ) )
            {
                return m_nodeList[key];
            }
        }

        return null;
    }

    private bool	isValidNodeList()
    {
        if( m_nodeList.Count <= 0 )
        {
            return false;
        }

        foreach( string key in m_nodeList.Keys )
        {
            // A destroyed transform compares equal to null in Unity, so removing any cached node
            // triggers a full rebuild on the next access.
            if( m_nodeList[key] == null )
            {
                return false;
            }
        }

        return true;
    }

}
