// Stand-in for the browser file-system sync plugin (FS, flushes the in-memory file system to persistent storage); a native file system is already persistent, so every sync completes at once.
using System;

public static class FS
{
	static int s_last_id;

	/// <summary>Starts a sync and returns its id; the callback gets the result.</summary>
	public static int Syncfs(Action<bool> callback)
	{
		int id = ++s_last_id;
		if (callback != null) callback(true);
		return id;
	}

	public static bool IsComplete(int id) { return id <= s_last_id; }

	public static bool IsAllComplete() { return true; }

	/// <summary>Progress text shown while a sync runs; format gets the number of syncs issued.</summary>
	public static string GetProcessText(string format) { return string.Format(format ?? string.Empty, s_last_id); }
}
