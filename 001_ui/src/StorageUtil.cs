/*
 * Gives the persistent data folder as the install location and reports the free bytes on its
 * drive.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 端末ストレージの場所と空き容量
/// </summary>
public static class StorageUtil
{
	/// <summary> アプリの永続データ領域 </summary>
	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary> パッチ・CPK・セーブデータのインストール先(永続データ領域) </summary>
	public static string installTargetPath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary> インストール先のドライブの空き容量(バイト)。取得できなければ -1 </summary>
	public static long GetAvailableSize()
	{
		try
		{
			string path = Path.GetFullPath(installTargetPath);
			// DriveInfo needs a root, so the full path is cut down to its root before the query.
			return new DriveInfo(Path.GetPathRoot(path)).AvailableFreeSpace;
		}
		catch (System.Exception)
		{
			// Any failure gives -1, so callers must treat a negative size as unknown.
			return -1;
		}
	}
}
