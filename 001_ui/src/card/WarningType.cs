/*
 * Numbers card warning kinds from ExistSR at 0 to LimitCount at 11.
 */
namespace card {
/*
 * WarningType
 */
public enum WarningType : int
{
	ExistSR,
	ExistUR,
	ExistMR,
	ExistMMR,
	ExistSphereR,
	ExistSphereMR,
	Level,
	OverExp,
	ExpOverFame,
	EvoOverFame,
	UseDeck,
	LimitCount,
};
}
