// Stand-in for the Unity engine: Animator with its controller, states, parameters and clip time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		// The clip its states play; with no clip known, a 1 s clip named after the controller.
		internal AnimationClip m_Clip;

		public RuntimeAnimatorController() { }

		internal AnimationClip Clip
		{
			get
			{
				if (m_Clip == null) m_Clip = new AnimationClip { name = name };
				return m_Clip;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		float m_Length = 1f;
		float m_FrameRate = 60f;

		public AnimationClip() { }

		public float length { get { return m_Length; } internal set { m_Length = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
	}

	public struct AnimationInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public sealed class Animator : Behaviour
	{
		RuntimeAnimatorController m_Controller;
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();   // a copy made by Instantiate starts with none
		string m_State;
		float m_Time;             // seconds of clip played since the state started
		float m_Speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; m_State = null; m_Time = 0f; }
		}

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		// NegativeInfinity keeps the time of a state already playing, as in Unity; a null name is the current state.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (stateName == null) stateName = m_State;
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (stateName != m_State) m_Time = 0f;
			}
			else
			{
				m_Time = normalizedTime * ClipLength;
			}
			m_State = stateName;
		}

		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = m_Controller != null ? m_Time / ClipLength : 0f };
		}

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			if (m_Controller == null) return new AnimationInfo[0];
			return new[] { new AnimationInfo { clip = m_Controller.Clip } };
		}

		float ClipLength
		{
			get
			{
				float l = m_Controller != null ? m_Controller.Clip.length : 1f;
				return l > 0f ? l : 1f;
			}
		}

		void Update()
		{
			if (m_Controller != null) m_Time += Time.deltaTime * m_Speed;
		}
	}
}
