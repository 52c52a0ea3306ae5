/*
 * Holds one user's battle values: id, current and maximum hp, three stat ints, job and arthur
 * types, initial cost, costume id, seven avatar part ids and hold_max, all as plain value fields.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * JOB_TYPE
 * ARTHUR_TYPE
 * UserData
 */
public struct UserData
{
	public		int	userid;
	public		int	hp;
	public		int	hp_max;
	public		int	atkp;
	public		int	intp;
	public		int	mndp;
	public		JOB_TYPE	job_type;
	public		ARTHUR_TYPE	arthur_type;
	public		int	cost_initial;
	public		int	costume_id;
	public		int	avatar_parts0_id;
	public		int	avatar_parts1_id;
	public		int	avatar_parts2_id;
	public		int	avatar_parts3_id;
	public		int	avatar_parts4_id;
	public		int	avatar_parts5_id;
	public		int	avatar_parts6_id;
	public		int	hold_max;
};
}
