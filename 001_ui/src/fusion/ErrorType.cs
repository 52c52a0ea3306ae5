/*
 * Fusion error codes; None is 0, the default, and LessUnlockNum is 10.
 */
namespace fusion {
/*
 * ErrorType
 */
public enum ErrorType : int
{
	None,
	NoMoney,
	NoBase,
	NoMaterial,
	NoLvMax,
	MaterialNotCondition,
	MaterialLock,
	UseMaterial,
	SameEvolutionCard,
	LessTenType,
	LessUnlockNum,
};
}
