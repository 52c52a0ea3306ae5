/*
 * Holds, for one reaction type, ten int rates: five for normal and five for trance, each set split
 * across five cost bands running from one_under through two, three and four to five_over.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * TRANCE_GAUGE_REACTION_TYPE
 * TranceGaugeReactionRateData
 */
public struct TranceGaugeReactionRateData
{
	public		TRANCE_GAUGE_REACTION_TYPE	reaction_type;
	public		int	normal_cost_rate_one_under;
	public		int	normal_cost_rate_two;
	public		int	normal_cost_rate_three;
	public		int	normal_cost_rate_four;
	public		int	normal_cost_rate_five_over;
	public		int	trance_cost_rate_one_under;
	public		int	trance_cost_rate_two;
	public		int	trance_cost_rate_three;
	public		int	trance_cost_rate_four;
	public		int	trance_cost_rate_five_over;
};
}
