using System;
using UnityEngine;

namespace rhyme
{
	/// <summary>
	/// An effect placed on a game object. It waits Wait seconds, has its textures loaded through
	/// rymFXManager.ResourceLoadDelegate, then plays for Duration seconds; a looping effect starts
	/// over until LoopEnd is set, and finishes the loop it is in before it ends.
	/// </summary>
	public class rymFX : MonoBehaviour
	{
		/// <summary>
		/// Handed to rymFXManager.ResourceLoadDelegate: the loader fills textures (one slot per
		/// name of fx.GetTextureNames()) and then calls fx.ResourceLoadComplete().
		/// </summary>
		public class ResourceLoadWork
		{
			public rymFX fx;
			public Texture[] textures;
		}

		protected enum STATE
		{
			Wait,		// 開始待ち.
			Load,		// リソース読み込み中.
			Play,		// 再生中.
			End,		// 終了.
		}

		/// <summary>Seconds before the effect starts.</summary>
		public float Wait;
		/// <summary>Length of one run of the effect, in seconds.</summary>
		public float Duration = 1.0f;
		/// <summary>Whether the effect starts over after each run.</summary>
		public bool Loop;
		/// <summary>Set to let a looping effect end after the run it is in.</summary>
		public bool LoopEnd;
		/// <summary>Counts time unscaled, so the effect keeps going while the game time is slowed or stopped.</summary>
		public bool UseRealTime;
		/// <summary>Colour the effect is drawn in.</summary>
		public Color BaseColor = Color.white;
		/// <summary>Textures the effect draws with.</summary>
		public string[] TextureNames = new string[0];

		protected STATE m_state = STATE.Wait;
		protected float m_time;
		protected Texture[] m_textures;

		public bool IsEnd()
		{
			return m_state == STATE.End;
		}

		public virtual string[] GetTextureNames()
		{
			return TextureNames;
		}

		/// <summary>Called by the resource loader once the work's textures are set.</summary>
		public void ResourceLoadComplete()
		{
			if (m_state != STATE.Load)
			{
				return;
			}
			m_state = STATE.Play;
			m_time = 0.0f;
		}

		protected virtual void Update()
		{
			float delta = UseRealTime ? Time.unscaledDeltaTime : Time.deltaTime;

			switch (m_state)
			{
			case STATE.Wait:
				Wait -= delta;
				if (Wait <= 0.0f)
				{
					Wait = 0.0f;
					StartLoad();
				}
				break;

			case STATE.Play:
				m_time += delta;
				while (m_time >= Duration && m_state == STATE.Play)
				{
					if (Loop && !LoopEnd && Duration > 0.0f)
					{
						m_time -= Duration;
					}
					else
					{
						OnEnd();
					}
				}
				break;
			}
		}

		protected virtual void StartLoad()
		{
			m_state = STATE.Load;

			var work = new ResourceLoadWork();
			work.fx = this;
			string[] names = GetTextureNames();
			work.textures = new Texture[names != null ? names.Length : 0];
			m_textures = work.textures;

			if (rymFXManager.ResourceLoadDelegate == null)
			{
				// Nobody loads resources: play with what there is.
				ResourceLoadComplete();
				return;
			}
			rymFXManager.ResourceLoadDelegate(work);
		}

		protected virtual void OnEnd()
		{
			m_state = STATE.End;
			rymFXManager.Log("rymFX : " + name + " end.");
		}
	}

	/// <summary>
	/// An effect whose data is a binary asset, fetched by name through rymFXManager when it
	/// starts. The data is kept as loaded; without it the effect ends at once.
	/// </summary>
	public class rymFXBinary : rymFX
	{
		/// <summary>Destroys the effect's game object once it has ended.</summary>
		public bool AutoDelete = true;

		private TextAsset m_binary;

		/// <summary>Name of the effect's binary data; an effect class is named after its data.</summary>
		public virtual string GetName()
		{
			return GetType().Name;
		}

		protected override void StartLoad()
		{
			m_binary = rymFXManager.GetBinaryData(GetName());
			if (m_binary == null)
			{
				rymFXManager.Log("rymFXBinary : no data " + GetName());
				OnEnd();
				return;
			}
			base.StartLoad();
		}

		protected override void OnEnd()
		{
			base.OnEnd();
			if (AutoDelete)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Settings shared by every effect: where binary data and textures come from, the bounds given
	/// to the meshes effects draw, and logging.
	/// </summary>
	public static class rymFXManager
	{
		/// <summary>Returns the binary data asset of the given name, or null.</summary>
		public static Func<string, TextAsset> GetBinaryDataDelegate;
		/// <summary>Loads the textures of an effect (see rymFX.ResourceLoadWork).</summary>
		public static Action<rymFX.ResourceLoadWork> ResourceLoadDelegate;
		/// <summary>Bounds set on effect meshes, so they are never culled inside them.</summary>
		public static Bounds MeshBounds;
		public static bool EnableLog;

		// Binary data already fetched, by name.
		private static readonly System.Collections.Generic.Dictionary<string, TextAsset> s_binaries = new System.Collections.Generic.Dictionary<string, TextAsset>();

		/// <summary>Drops the fetched data and every setting.</summary>
		public static void Clear()
		{
			s_binaries.Clear();
			GetBinaryDataDelegate = null;
			ResourceLoadDelegate = null;
			MeshBounds = new Bounds();
			EnableLog = false;
		}

		/// <summary>The binary data of the given name, fetched once through GetBinaryDataDelegate.</summary>
		public static TextAsset GetBinaryData(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			TextAsset data;
			if (s_binaries.TryGetValue(name, out data))
			{
				return data;
			}
			data = GetBinaryDataDelegate != null ? GetBinaryDataDelegate(name) : null;
			if (data != null)
			{
				s_binaries[name] = data;
			}
			return data;
		}

		internal static void Log(string message)
		{
			if (EnableLog)
			{
				Debug.Log(message);
			}
		}
	}
}
