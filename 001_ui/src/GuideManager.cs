/// <summary>
/// The guides' kinds: NONE is the guide shown when a scene's display ends (the first page of its quest guide,
/// SimpleSceneMgr's SetupGuide call).
/// </summary>
public class GuideManager
{
	public enum GUIDE_TYPE
	{
		NONE,
	}
}
