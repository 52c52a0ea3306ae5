/*
 * Holds three int love-rate thresholds, one each for support skill levels one, two and three.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SupportSkillLvupPartitionData
 */
public struct SupportSkillLvupPartitionData
{
	public		int	lv_one_need_love_rate;
	public		int	lv_two_need_love_rate;
	public		int	lv_three_need_love_rate;
};
}
