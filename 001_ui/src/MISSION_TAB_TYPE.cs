/// <summary>
/// The mission scene's tabs; the value is the tab's toggle index and NUM the number of tabs.
/// </summary>
public enum MISSION_TAB_TYPE
{
	DAILY,
	EVENT,
	NUM,
}
