// Stand-in for the Unity engine: AudioSource and AudioClip (no sound; play time is kept).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_Length = 1f;   // a placeholder clip lasts 1 s

		public AudioClip() { }

		public float length { get { return m_Length; } internal set { m_Length = value; } }
	}

	public sealed class AudioSource : Behaviour
	{
		float m_Volume = 1f, m_Pitch = 1f, m_PanLevel = 1f;
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get; set; }
		public float pan { get; set; }
		public float panLevel { get { return m_PanLevel; } set { m_PanLevel = value; } }
		public float time { get; set; }
		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			time = 0f;
			m_Playing = clip != null;
		}

		void End()
		{
			m_Playing = false;
			time = 0f;
		}

		// Sound runs on real time, not the game's scaled time.
		void Update()
		{
			if (!m_Playing) return;
			if (clip == null) { End(); return; }
			time += Time.unscaledDeltaTime * m_Pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else End();
		}
	}
}
