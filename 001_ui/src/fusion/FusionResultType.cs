/*
 * Fusion result kinds start at 1, so 0 names no member.
 */
namespace fusion {
/*
 * FusionResultType
 */
public enum FusionResultType : int
{
	Exp = 1,
	Evolution,
	SphereExp,
	SphereEvolution,
	BuddyExp,
	BuddyEvolution,
};
}
