/*
 * Numbers what is selected; NONE is 0, the default value of the type.
 */
namespace battle {
/*
 * SELECT_KIND
 */
public enum SELECT_KIND : int
{
	NONE,
	HANDSLOT,
	BURST_SKILL,
};
}
