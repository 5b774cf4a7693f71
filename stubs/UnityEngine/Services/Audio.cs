// Stand-in for the engine's audio types (AudioClip, AudioSource, AudioListener, and
// UnityEngine.Audio's AudioMixerGroup): holders of their settings; nothing is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }

		public int samples { get; set; }

		public int channels { get; set; } = 1;

		public int frequency { get; set; } = 44100;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public float time { get; set; }

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
