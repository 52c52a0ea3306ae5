/*
 * Names the tutorial kinds for fusion, deck editing, team battle and explore screens.
 */
namespace tutorial
{
	public enum TutorialKind
	{
		ExpFusion,
		ExpFusion_BaseSelect,
		ExpFusion_MaterialSelect,
		EvoFusion,
		DeckEdit,
		TeamBt_SingleStageSelect,
		TeamBt_SingleFloorSelect,
		TeamBt_SingleDeckSelect,
		TeamBt_SinglePartnerSelect,
		TeamBt_MultiHost,
		TeamBt_MultiDeckSelect,
		TeamBt_MultiMember,
		Explore,
		/// <summary>
		/// Its value, 13, equals the number of kinds above it.
		/// </summary>
		sizeof_TutorialKind
	}
}
