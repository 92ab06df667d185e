// Stand-in for the Unity engine: AudioSource and AudioClip (playback position only, no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { objName = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, stream); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool mute;
		double pos;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public int timeSamples { get { return (int)pos; } set { pos = value; } }
		public float time { get { return clip is null || clip.frequency == 0 ? 0 : (float)(pos / clip.frequency); } set { if (!(clip is null)) pos = value * clip.frequency; } }
		public void Play() { if (clip is null) return; pos = 0; playing = true; }
		public void Stop() { playing = false; pos = 0; }
		public void Pause() { playing = false; }
		/// <summary>
		/// Plays nothing in this stub, unlike Unity, which plays the clip once alongside the
		/// source's own clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		internal void Advance(float dt)
		{
			if (!playing || clip is null) return;
			pos += dt * clip.frequency;
			if (pos < clip.samples) return;
			if (loop && clip.samples > 0) pos %= clip.samples;
			else { pos = 0; playing = false; }
		}

		internal override void CopyFrom(Component src, Cloner c)
		{
			base.CopyFrom(src, c);
			AudioSource s = (AudioSource)src;
			clip = s.clip; volume = s.volume; pitch = s.pitch; loop = s.loop; playOnAwake = s.playOnAwake; mute = s.mute;
		}
	}
}
