// Stand-in for the Android runtime-permission plugin (PermissionRequester); the host platform gates no permission, so every request is granted.
using System;

public static class PermissionRequester
{
	public enum PermissionName
	{
		GET_ACCOUNTS,
	}

	public static void requestPermission(PermissionName name, string rationale, bool is_alert_force, Action<bool> callback)
	{
		if (callback != null) callback(true);
	}
}
