// Stand-in for the CRIWARE library setup (CriWare, CriWareInitializer); the stand-in has no native heap to set up.
using System.IO;

public static class CriWareInitializer
{
	// The stand-in libraries need no setup, so they are ready from the start.
	public static bool IsInitialized()
	{
		return true;
	}
}

public static class CriWare
{
	// Packed files that ship with the application are looked up beside it, under StreamingAssets.
	public static string streamingAssetsPath
	{
		get { return UnityEngine.Application.streamingAssetsPath; }
	}

	// Native memory in use by each library; the stand-ins keep none.
	public static uint GetFsMemoryUsage() { return 0; }
	public static uint GetAtomMemoryUsage() { return 0; }
	public static uint GetManaMemoryUsage() { return 0; }
}
