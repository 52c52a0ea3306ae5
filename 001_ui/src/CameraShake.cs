/*
 * Tilts the camera's view by a random, fading amount for a set time, and only for the frames it
 * renders. ChangeShake stores the strength and duration and selects the shake slot, and Update
 * counts the timer down. OnPreCull runs MovePosition, which saves the pose, tilts the view and
 * arms ReturnPosition so that OnPostRender restores the pose once. Between frames the transform
 * keeps its normal pose, and when the timer runs out MovePosition switches the slot to none.
 */
using UnityEngine;
using System;

public class CameraShake : MonoBehaviour {
	
	private enum PRECULL_TYPE
	{
		shake,
		
		none
	};
	
	private Action[]		m_preCullFunctions;
	private Action[] m_preCullFunctions_p
	{
		get
		{
			if( m_preCullFunctions == null )
			{
				// The table is sized by the none member, so none works as an out-of-range off
				// value and only the shake slot exists.
				m_preCullFunctions = new Action[(int)PRECULL_TYPE.none];
				for( int i = 0 ; i < (int)PRECULL_TYPE.none ; ++i )
				{
					m_preCullFunctions[i] = null;
				}
			}
			return m_preCullFunctions;
		}
	}

	PRECULL_TYPE						preCullType			= PRECULL_TYPE.none;

	Action								post_render_call	= null;

	float								update_time			= 0;
	float								convergence_time	= 0;
	Vector3								backup_position		= Vector3.zero;
	Quaternion							backup_rotation		= Quaternion.identity;

	float								shake_dist			= 0.2f;
	
	// Use this for initialization
	void Start () {
		if( m_preCullFunctions_p != null )
		{
			m_preCullFunctions[(int)PRECULL_TYPE.shake] = MovePosition;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// 減らしてこ
		if( update_time > 0 )
		{
			update_time -= Time.deltaTime;
		}
	}

	// シェイク切り替え処理
	public void ChangeShake( float shake_distance, float time )
	{
		shake_dist			= shake_distance;
		update_time			= time;
		// The last half of the time fades the strength linearly: for a time of 1 and a distance of
		// 0.2, with 0.25 left the offset is 0.2 × 0.25 / 0.5 = 0.1.
		convergence_time	= time * 0.5f;
		ChangePreCull( PRECULL_TYPE.shake );
	}
	
	void ChangePreCull( PRECULL_TYPE next_type )
	{
		preCullType = next_type;
	}

	void OnPreCull()
	{
		if (m_preCullFunctions != null && preCullType < PRECULL_TYPE.none)
		{
			if (m_preCullFunctions[(int)preCullType] != null)
			{
				m_preCullFunctions[(int)preCullType]();
			}
		}
	}
	void OnPostRender()
	{
		if( post_render_call != null )
		{
			post_render_call();
			post_render_call = null;
		}
	}

	void MovePosition ()
	{
		if( update_time <= 0 )
		{
			ChangePreCull( PRECULL_TYPE.none );
			return;
		}

		// シェイク
		backup_position		= transform.position;
		backup_rotation		= transform.rotation;

		float dist = shake_dist;
		if( convergence_time > 0 && convergence_time > update_time )
		{
			dist *= (update_time / convergence_time );
		}

		Vector3 forward		= transform.forward;
		Vector3 upward		= transform.up;

		Quaternion rotation	= Quaternion.AngleAxis( UnityEngine.Random.Range( 0.0f, 360.0f ), forward );
		// This adds an offset of length dist, at a random angle around forward, to the unit
		// forward vector. A dist of 0.2 tilts the view by about 11 degrees.
		Vector3 updirection	= forward + rotation * upward * dist;

		transform.rotation	= Quaternion.LookRotation( updirection );
		post_render_call	= ReturnPosition;
	}

	void ReturnPosition()
	{
		transform.position	= backup_position;
		transform.rotation	= backup_rotation;
	}
}
