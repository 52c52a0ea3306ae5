/// <summary>
/// Fills a PvP room member from parsed CSV fields in a fixed order: 27 values, including seven
/// parts ids, and ending with the initial arthur type and PvP rank. Each read advances idx, so
/// inserting or moving a field shifts every later one. A short list throws on indexing, and
/// non-numeric text throws from int.Parse. is_first_matching is true for any nonzero value, and
/// parts_ids needs room for seven entries.
/// </summary>
public class PvPRoomMemberInfo : RoomMemberInfo {
	//! PvP独自
	public ARTHUR_TYPE	init_arthur_type;
	public int			pvp_rank;

	public PvPRoomMemberInfo () {

	}

	protected override void setData () {
		int idx = 0;
		member_type		= (BATTLE5_MEMBER_TYPE)(int.Parse(m_str_list[idx++]));
		userid			= int.Parse(m_str_list[idx++]);
		lv				= int.Parse(m_str_list[idx++]);
		arthur_type		= int.Parse(m_str_list[idx++]);
		job_type		= int.Parse(m_str_list[idx++]);
		hp_max			= int.Parse(m_str_list[idx++]);
		atkp			= int.Parse(m_str_list[idx++]);
		intp			= int.Parse(m_str_list[idx++]);
		mndp			= int.Parse(m_str_list[idx++]);
		is_cpu			= int.Parse(m_str_list[idx++]);
		name			= m_str_list[idx++];
		leader_cardid	= int.Parse(m_str_list[idx++]);
		leader_fame		= int.Parse(m_str_list[idx++]);
		leader_lv		= int.Parse(m_str_list[idx++]);
		deck_rank		= (DECK_RANK)(int.Parse(m_str_list[idx++]));
		is_room_loading	= int.Parse(m_str_list[idx++]);
		is_first_matching	= ((int.Parse(m_str_list[idx++])) == 0) ? false : true;
		costume_id		= int.Parse(m_str_list[idx++]);
		parts_ids[0]	= int.Parse(m_str_list[idx++]);
		parts_ids[1]	= int.Parse(m_str_list[idx++]);
		parts_ids[2]	= int.Parse(m_str_list[idx++]);
		parts_ids[3]	= int.Parse(m_str_list[idx++]);
		parts_ids[4]	= int.Parse(m_str_list[idx++]);
		parts_ids[5]	= int.Parse(m_str_list[idx++]);
		parts_ids[6]	= int.Parse(m_str_list[idx++]);
		init_arthur_type = (ARTHUR_TYPE)(int.Parse(m_str_list[idx++]));
		pvp_rank		= int.Parse(m_str_list[idx++]);
	}
}
