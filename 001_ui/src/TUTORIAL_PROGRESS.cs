/// <summary>
/// Four progress steps valued 0 to 3 in order; sizeof equals 4.
/// </summary>
public enum TUTORIAL_PROGRESS
{
	GAME_START,
	SOUND_END,
	DOWNLOAD1_END,
	BATTLE_END,
	sizeof_TUTORIAL_PROGRESS
}
