/*
 * Numbers fusion effect steps, Fusion at 0 through Ended at 7.
 */
namespace fusion {
/*
 * FusionEffectStep
 */
public enum FusionEffectStep : int
{
	Fusion,
	Success,
	LevelUp,
	FameMax,
	Result,
	ResultStatus,
	ShowCardDetail,
	Ended,
};
}
