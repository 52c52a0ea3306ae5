/// <summary>
/// The kind of battle, handed to the native battle at init and passed as the battle scene's page. The values follow
/// the code's own numbers: the switches over the mode list EXPLORE, STORY, TEAMBATTLE, PVP, PVP_ONLINE, TEAMRACE in
/// that order and the team race passes 5 (TeamRaceMgr.goToBattleScene). A solo quest battle (TeamBattleSoloStart) is
/// the EXPLORE battle (BattleSoloFunction reads msoloStart, BattleDirectionExtendSolo sends TeamBattleSoloEnd) and the
/// NORMAL battle that the web plug-in computes when it is solo-online. A room's battle (TEAMBATTLE_MULTI) is the
/// TEAMBATTLE battle of the switches, played through the battle server. NONE is the unset mode.
/// </summary>
public enum BATTLE5_MODE
{
	NONE = -1,
	EXPLORE = 0,
	NORMAL = EXPLORE,
	STORY = 1,
	TEAMBATTLE = 2,
	TEAMBATTLE_MULTI = TEAMBATTLE,
	PVP = 3,
	PVP_ONLINE = 4,
	TEAMRACE = 5,
	TUTORIAL = 6,
}
