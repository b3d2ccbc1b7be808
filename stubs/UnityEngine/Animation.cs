// Stand-in for the Unity engine: Animation, AnimationClip, AnimationState (no playback: a played state runs for its clip's length on game time).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal Animation m_Owner;
		internal bool m_Playing;
		float m_Time, m_Start;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public bool enabled { get { return m_Playing; } set { m_Playing = value; if (value) m_Start = Time.time - m_Time / Spd; } }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		float Spd { get { return speed != 0f ? speed : 1f; } }
		public float time
		{
			get { return m_Playing ? (Time.time - m_Start) * speed : m_Time; }
			set { m_Time = value; m_Start = Time.time - value / Spd; }
		}
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
		internal bool Running
		{
			get
			{
				if (m_Playing && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && (speed >= 0f ? time >= length : time <= 0f))
				{
					m_Playing = false; m_Time = 0f;
				}
				return m_Playing;
			}
		}
		internal void Start() { m_Playing = true; weight = 1f; time = speed >= 0f ? 0f : length; }
		internal void Halt() { m_Playing = false; m_Time = 0f; weight = 0f; }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> m_StateList = new List<AnimationState>();
		AnimationClip m_Clip;

		// A copy made by Instantiate gets its own states on first use.
		List<AnimationState> m_States
		{
			get
			{
				if (m_StateList.Count > 0 && (object)m_StateList[0].m_Owner != this)
					m_StateList = m_StateList.ConvertAll(s => new AnimationState { m_Owner = this, name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer });
				return m_StateList;
			}
		}

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Running) return true; return false; } }
		public AnimationState this[string name] { get { return GetState(name); } }

		AnimationState GetState(string name) { foreach (AnimationState s in m_States) if (s.name == name) return s; return null; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = GetState(newName);
			if (s == null) m_States.Add(s = new AnimationState { m_Owner = this, name = newName });
			s.clip = clip;
			s.wrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
		}
		public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s != null ? s.clip : null; }
		public int GetClipCount() { return m_States.Count; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = GetState(animation);
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Halt();
			s.Start();
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// fadeLength is ignored, here and in the overload below: the state starts at once and the
		/// others it stops halt at once, where Unity blends them over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { foreach (AnimationState s in m_States) s.Halt(); }
		public void Stop(string name) { AnimationState s = GetState(name); if (s != null) s.Halt(); }
		public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.Running; }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		/// <summary>
		/// Does nothing here, while Unity applies the current state of each animation to the object
		/// at once.
		/// </summary>
		public void Sample() { }
	}
}
