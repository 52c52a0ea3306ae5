/*
 * Groups four TranceGaugeReactionRateData tables, one each for damage, etc_damage, debuff and
 * covering, so a single value carries every reaction's rate table.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * TranceGaugeSetData
 *	API::TranceGaugeReactionRateData
 *	API::TranceGaugeReactionRateData
 *	API::TranceGaugeReactionRateData
 *	API::TranceGaugeReactionRateData
 */
public struct TranceGaugeSetData
{
	public		TranceGaugeReactionRateData	damage;
	public		TranceGaugeReactionRateData	etc_damage;
	public		TranceGaugeReactionRateData	debuff;
	public		TranceGaugeReactionRateData	covering;
};
}
