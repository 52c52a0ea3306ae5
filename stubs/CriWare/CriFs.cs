// Stand-in for the CRI File System packed-file binder (CriFsBinder, CriFsBindRequest, CriFsRequest, CriFsUtility); reads no archive (a packed file of its data lists only its files' names, a blank cue sheet's with its seconds).
using System;
using System.Collections.Generic;
using System.IO;

public class CriFsRequest : IDisposable
{
	public bool isDone { get; protected set; }
	public string error { get; protected set; }

	public virtual void Dispose()
	{
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		// The bind completes at once: it succeeds when the packed file (or a folder of loose files) is there.
		if (binder == null || string.IsNullOrEmpty(path) || (!File.Exists(path) && !Directory.Exists(path)))
		{
			error = "CriFsBinder: cannot bind " + path;
		}
		else
		{
			bindId = CriFsBinder.Add(binder, path);
		}
		isDone = true;
	}
}

public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder binder, string path)
	{
		return new CriFsBindRequest(binder, path);
	}
}

public class CriFsBinder : IDisposable
{
	private static uint s_next_id = 1;
	private static readonly Dictionary<uint, CriFsBinder> s_owner = new Dictionary<uint, CriFsBinder>();

	// Bound paths by bind id, in bind order.
	private readonly SortedDictionary<uint, string> m_bound = new SortedDictionary<uint, string>();

	internal static uint Add(CriFsBinder binder, string path)
	{
		uint id = s_next_id++;
		binder.m_bound.Add(id, path);
		s_owner.Add(id, binder);
		return id;
	}

	public static void Unbind(uint bindId)
	{
		CriFsBinder binder;
		if (s_owner.TryGetValue(bindId, out binder))
		{
			binder.m_bound.Remove(bindId);
			s_owner.Remove(bindId);
		}
	}

	// Size of a file reachable through this binder, or -1. The stand-in cannot look inside a packed
	// file: folders bound as loose files are searched, and a packed file of the stand-in's data ("CPK" and the
	// names of its files, one a line) holds those names as blank (empty) files.
	public long GetFileSize(string path)
	{
		if (string.IsNullOrEmpty(path)) return -1;
		foreach (string bound in m_bound.Values)
		{
			if (!Directory.Exists(bound))
			{
				if (Listed(bound, path) != null) return 0;
				continue;
			}
			string full = Path.Combine(bound, path);
			if (File.Exists(full)) return new FileInfo(full).Length;
		}
		return -1;
	}

	// The words of a packed file's line that names the file ("name", or "name seconds": a blank cue sheet whose cues
	// last that long), or null.
	static string[] Listed(string packed, string path)
	{
		string[] lines = File.ReadAllLines(packed);
		for (int i = 1; i < lines.Length; i++) { string[] w = lines[i].Split(' '); if (w[0] == path) return w; }
		return null;
	}

	// The seconds the cues of a blank cue sheet listed with a length last (0: they end at once).
	internal float CueSeconds(string path)
	{
		foreach (string bound in m_bound.Values)
		{
			string[] w = Directory.Exists(bound) ? null : Listed(bound, path);
			if (w != null) return w.Length > 1 ? float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
		}
		return 0f;
	}

	public void Dispose()
	{
		foreach (uint id in m_bound.Keys) s_owner.Remove(id);
		m_bound.Clear();
	}
}
