// Stand-in for the Unity engine: the legacy Animation component, its states and clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float length;
		public float normalizedTime;
		public float speed = 1;
		public float weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public float time { get { return normalizedTime * length; } set { normalizedTime = length > 0 ? value / length : 0; } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, length = clip.length, wrapMode = clip.wrapMode });
			if (this.clip is null) this.clip = clip;
		}

		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip is null ? false : Play(clip.name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState st = this[name];
			if (st == null && !(clip is null) && clip.name == name) { AddClip(clip, name); st = this[name]; }
			if (st == null) return false;
			foreach (AnimationState s in states)
				if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) StopState(s);
			if (!st.enabled) st.normalizedTime = 0;
			st.enabled = true;
			st.weight = 1;
			return true;
		}
		public bool Play(PlayMode mode) { return clip is null ? false : Play(clip.name, mode); }
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// fadeLength is ignored and the switch happens at once, as with Play, whereas Unity blends
		/// the two states over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Stop() { foreach (AnimationState s in states) StopState(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }
		/// <summary>
		/// Does nothing in this stub. Unity applies the states' current times to the object at
		/// once, so a pose set through normalizedTime shows straight away.
		/// </summary>
		public void Sample() { }
		static void StopState(AnimationState s) { s.enabled = false; s.weight = 0; s.normalizedTime = 0; }

		bool Loops(AnimationState s)
		{
			WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
			return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.normalizedTime += s.length > 0 ? dt * s.speed / s.length : 1;
				WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (w == WrapMode.ClampForever && s.normalizedTime > 1) s.normalizedTime = 1;
				else if (!Loops(s) && s.normalizedTime >= 1) { s.normalizedTime = 1; s.enabled = false; }
			}
		}

		internal override void CopyFrom(Component src, Cloner c)
		{
			base.CopyFrom(src, c);
			Animation a = (Animation)src;
			clip = a.clip; wrapMode = a.wrapMode; playAutomatically = a.playAutomatically;
			foreach (AnimationState s in a.states) states.Add(s.Copy());
		}
	}
}
