// Stand-in for the CRI ADX2 sound middleware (CriAtom, CriAtomCueSheet, CriAtomExAcb, CriAtomExPlayer, CriAtomExPlayback, CriAtomSource, CriAtomEx); keeps state, plays nothing.
using System;
using System.Collections.Generic;
using System.IO;

public class CriAtomCueSheet
{
	internal CriAtomExAcb acb;

	// The stand-in reads nothing, so a cue sheet has finished loading as soon as it is added.
	public bool IsLoading
	{
		get { return false; }
	}
}

public class CriAtomExAcb
{
	private readonly string name;
	internal readonly float seconds;  // how long its (blank) cues last

	internal CriAtomExAcb(string name, float seconds)
	{
		this.name = name;
		this.seconds = seconds;
	}

	public override string ToString()
	{
		return "CriAtomExAcb(" + name + ")";
	}
}

public class CriAtom : UnityEngine.MonoBehaviour
{
	private static readonly Dictionary<string, CriAtomCueSheet> s_cue_sheets = new Dictionary<string, CriAtomCueSheet>();
	private static readonly Dictionary<string, float> s_category_volumes = new Dictionary<string, float>();

	// Registers a cue sheet by name (a name already added is replaced). The acb is found through the
	// binder when one is given, or else as a file path; when it is found nowhere the sheet has no acb.
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		CriAtomCueSheet sheet = new CriAtomCueSheet();
		bool found = (binder != null) ? (binder.GetFileSize(acbFile) != -1) : (!string.IsNullOrEmpty(acbFile) && File.Exists(acbFile));
		if (found)
		{
			sheet.acb = new CriAtomExAcb(name, binder != null ? binder.CueSeconds(acbFile) : 0f);
		}
		s_cue_sheets[name] = sheet;
		return sheet;
	}

	public static void RemoveCueSheet(string name)
	{
		if (name != null) s_cue_sheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomCueSheet sheet;
		if (cueSheetName != null && s_cue_sheets.TryGetValue(cueSheetName, out sheet)) return sheet.acb;
		return null;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		s_category_volumes[name] = volume;
	}
}

public static class CriAtomEx
{
	public enum ResumeMode
	{
		PausedPlayback,
	}
}

// One voice started by a player. A cue sounds nothing here: a voice that was started ends after its cue sheet's
// seconds (a blank sheet listed with none: on the next frame), or when it is stopped.
public class CriAtomExPlayback
{
	public enum Status
	{
		Playing,
		Removed,
	}

	private int m_start_frame;
	private float m_end;
	private bool m_removed;

	internal CriAtomExPlayback(float seconds)
	{
		m_start_frame = UnityEngine.Time.frameCount;
		m_end = UnityEngine.Time.unscaledTime + seconds;
	}

	public Status GetStatus()
	{
		if (m_removed || UnityEngine.Time.frameCount > m_start_frame && UnityEngine.Time.unscaledTime >= m_end) return Status.Removed;
		return Status.Playing;
	}

	public void Stop()
	{
		m_removed = true;
	}
}

public class CriAtomExPlayer : IDisposable
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error,
	}

	private CriAtomExAcb m_acb;
	private bool m_error;
	private bool m_paused;
	private CriAtomExPlayback m_playback;

	public void SetCue(CriAtomExAcb acb, int id)
	{
		m_acb = acb;
	}

	public void SetVoicePriority(int priority) { }

	public void SetVolume(float volume) { }

	public void UpdateAll() { }

	// Starting without a cue sheet fails; otherwise the voice runs its (empty) course.
	public CriAtomExPlayback Start()
	{
		m_paused = false;
		if (m_acb == null)
		{
			m_error = true;
			m_playback = null;
			return null;
		}
		m_error = false;
		m_playback = new CriAtomExPlayback(m_acb.seconds);
		return m_playback;
	}

	public Status GetStatus()
	{
		if (m_error) return Status.Error;
		if (m_playback == null) return Status.Stop;
		return (m_playback.GetStatus() == CriAtomExPlayback.Status.Playing) ? Status.Playing : Status.PlayEnd;
	}

	public void Stop()
	{
		if (m_playback != null) m_playback.Stop();
		m_playback = null;
		m_paused = false;
	}

	public void Pause()
	{
		m_paused = true;
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		m_paused = false;
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	public void Dispose()
	{
		Stop();
		m_acb = null;
	}
}

// A sound source placed on a game object: plays a cue by id (nothing is heard).
public class CriAtomSource : UnityEngine.MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error,
	}

	public float volume = 1.0f;

	private readonly CriAtomExPlayer m_player = new CriAtomExPlayer();

	public Status status
	{
		get
		{
			switch (m_player.GetStatus())
			{
			case CriAtomExPlayer.Status.Prep: return Status.Prep;
			case CriAtomExPlayer.Status.Playing: return Status.Playing;
			case CriAtomExPlayer.Status.PlayEnd: return Status.PlayEnd;
			case CriAtomExPlayer.Status.Error: return Status.Error;
			default: return Status.Stop;
			}
		}
	}

	// The source names no cue sheet (the project never sets one), so the cue cannot be found and
	// the play fails with Status.Error.
	public CriAtomExPlayback Play(int cueId)
	{
		m_player.SetCue(null, cueId);
		return m_player.Start();
	}
}
