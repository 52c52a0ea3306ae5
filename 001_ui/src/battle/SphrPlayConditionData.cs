/*
 * Pairs a play-condition kind with a single int parameter for it.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SphrPlayConditionData
 */
public struct SphrPlayConditionData
{
	public		SPHR_PLAY_CONDITION	cond;
	public		int	param;
};
}
