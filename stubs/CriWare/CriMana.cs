// Stand-in for the CRI Sofdec2 movie middleware (CriMana.Player, CriManaMovieController); keeps the player's state, shows and plays nothing.
namespace CriMana
{
	public class Player
	{
		public enum Status
		{
			Stop,
			Ready,
			Playing,
			PlayEnd,
			Error,
		}

		public enum SetMode
		{
			New,
		}

		private Status m_status = Status.Stop;
		private bool m_file_found;
		private bool m_paused;
		private float m_played;
		private float m_last_time;

		// A movie has no frames to show here: one that is playing runs as a blank movie of BlankSeconds would, its time
		// going on while it is not paused, and has ended after it.
		private const float BlankSeconds = 3f;
		public Status status
		{
			get
			{
				if (m_status == Status.Playing)
				{
					if (!m_paused) m_played += UnityEngine.Time.time - m_last_time;
					m_last_time = UnityEngine.Time.time;
					if (m_played >= BlankSeconds) m_status = Status.PlayEnd;
				}
				return m_status;
			}
		}

		// The movie file is looked for through the binder (loose files only) or as a path.
		public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode)
		{
			m_file_found = (binder != null) ? (binder.GetFileSize(moviePath) != -1) : System.IO.File.Exists(moviePath);
			return true;
		}

		public void SetSpeed(float speed) { }

		public void SetVolume(float volume) { }

		public void Prepare()
		{
			m_status = m_file_found ? Status.Ready : Status.Error;
		}

		public void Start()
		{
			if (m_status == Status.Stop) Prepare();
			if (m_status != Status.Ready) return;
			m_status = Status.Playing;
			m_played = 0f;
			m_last_time = UnityEngine.Time.time;
		}

		public void Stop()
		{
			m_status = Status.Stop;
			m_paused = false;
		}

		public void Pause(bool sw)
		{
			m_paused = sw;
		}

		public bool IsPaused()
		{
			return m_paused;
		}
	}
}

public class CriManaMovieController : UnityEngine.MonoBehaviour
{
	public bool playOnStart;
	public bool loop;
	public UnityEngine.Renderer target;

	private readonly CriMana.Player m_player = new CriMana.Player();
	private UnityEngine.Material m_material;

	public CriMana.Player player
	{
		get { return m_player; }
	}

	// The material the movie frames would be drawn with; made on first use.
	public UnityEngine.Material material
	{
		get
		{
			if (m_material == null) m_material = new UnityEngine.Material(UnityEngine.Shader.Find("CriMana/Movie"));
			return m_material;
		}
	}

	public void Play()
	{
		m_player.Start();
	}

	public void Stop()
	{
		m_player.Stop();
	}
}
