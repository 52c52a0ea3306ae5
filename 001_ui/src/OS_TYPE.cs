/// <summary>
/// Lists three target platforms: IOS is 0, ANDROID 1 and WEBGL 2.
/// </summary>
public enum OS_TYPE
{
	IOS,
	ANDROID,
	WEBGL,
}
