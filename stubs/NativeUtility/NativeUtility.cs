// Stand-in for the native utility plugin (NativeUtility); the host has no other mobile apps to look up, so none is installed.
public static class NativeUtility
{
	/// <summary>Whether the app with this bundle / package id is installed on the device.</summary>
	public static bool CheckInstalled(string bundle_id)
	{
		return false;
	}
}
