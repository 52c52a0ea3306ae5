/*
 * Turns this object to a target rotation, either at once or by interpolating over a given number
 * of seconds. ChangeRotate records the start and end rotations and sets the mode to rotate. Update
 * then calls the function registered for that mode each frame until UpdateRotate reaches the end
 * and sets the mode back to none. Awake stores the initial facing so that ChangeRotateFront can
 * return to it.
 */
using System;
using UnityEngine;

/// <summary>
/// モデル手動回転の強制制御コンポーネント
/// </summary>
public class ModelRotateControl : MonoBehaviour {

    /// <summary>
    /// Indexed by UPDATE_TYPE value; only rotate, at index 0, gets a function, and Update skips the
    /// lookup for none.
    /// </summary>
    Action[]	m_updateFunctions;

    UPDATE_TYPE	update_type	= UPDATE_TYPE.none;

    Quaternion	forward_front = Quaternion.identity;
    Quaternion	forward_start = Quaternion.identity;
    Quaternion	forward_end	  = Quaternion.identity;
    float		rotate_sec	= 0.0f;
    float		update_time	= 0.0f;

    /// <summary>
    /// アップデート間数を取得する
    /// </summary>
    Action[] m_update_functions
    {
        get
        {
            if( m_updateFunctions == null )
            {
                m_updateFunctions = new Action[1];

                for( int i=0; i<1; i++ )
                {
                    m_updateFunctions[i]	= null;
                }
            }
            
            return m_updateFunctions;
        }
    }

    void Awake()
    {
        // Captured once, so ChangeRotateFront returns to the facing the object had when it woke,
        // not to a later rotation.
        forward_front	= Quaternion.LookRotation( this.transform.forward );
    }

    // Use this for initialization
    void Start ()
    {
        if( m_update_functions != null )
        {
            m_updateFunctions[ (int)UPDATE_TYPE.rotate ]	= UpdateRotate;
        }
    }

    // Update is called once per frame
    void Update () {

        if( m_updateFunctions != null )
        {
            if( update_type != UPDATE_TYPE.none )
            {
                if( m_updateFunctions[ (int)update_type ] != null )
                {
                    m_updateFunctions[ (int)update_type ]();
                }
            }
        }

    }

    void UpdateRotate()
    {
        update_time	+= Time.deltaTime;
        // 目的地点に到達した場合
        if( rotate_sec <= 0
        ||  rotate_sec <= update_time )
        {
            this.transform.rotation	= forward_end;
            ChangeUpdate( UPDATE_TYPE.none );
        }
        else
        {
            // This is the fraction of the duration elapsed: with rotate_sec at 0.5 and 0.25
            // seconds accumulated, t is 0.5 and the rotation is halfway between start and end.
            float t	= update_time / rotate_sec;
            this.transform.rotation = Quaternion.Lerp( forward_start, forward_end, t );
        }
    }

    void ChangeUpdate( UPDATE_TYPE type )
    {
        update_type	    = type;
    }


    public void ChangeRotate( Quaternion angle, float move_sec )
    {
        // A zero or negative duration snaps straight to the angle and cancels any rotation in
        // progress.
        if( move_sec <= 0 )
        {
            this.transform.rotation	= angle;
            ChangeUpdate( UPDATE_TYPE.none );
            return;
        }

        forward_start		= Quaternion.LookRotation( this.transform.forward );
        forward_end			= angle;
        rotate_sec			= move_sec;
        update_time			= 0;

        ChangeUpdate( UPDATE_TYPE.rotate );
    }

    public void ChangeRotateFront( float move_sec )
    {
        ChangeRotate( forward_front, move_sec );
    }

    enum UPDATE_TYPE
    {
        rotate,
        none,           // 何もしない

    }
}
