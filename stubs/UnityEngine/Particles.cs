// Stand-in for the Unity engine: ParticleSystem play state (no particles are made).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		float m_Duration = 5f, m_StartLifetime = 5f, m_EmissionRate = 10f;
		bool m_Loop = true, m_EnableEmission = true, m_Playing;
		float m_Time, m_LastEmit;

		public float duration { get { return m_Duration; } internal set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startRotation { get; set; }
		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			m_Playing = true;
			m_Time = 0f;
			m_LastEmit = 0f;
		}

		public void Stop() { m_Playing = false; }

		// It emits while enabled and (looping or within its duration); once it stops emitting it plays on
		// until its last particle's lifetime is over.
		void Update()
		{
			if (!m_Playing) return;
			m_Time += Time.deltaTime;
			if (m_EnableEmission && (m_Loop || m_Time < m_Duration)) m_LastEmit = m_Time;
			else if (m_Time - m_LastEmit >= m_StartLifetime) m_Playing = false;
		}
	}
}
