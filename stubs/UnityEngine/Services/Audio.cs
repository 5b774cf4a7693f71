// Stand-in for the engine's audio types (AudioClip, AudioSource, and UnityEngine.Audio's
// AudioMixerGroup): holders of what is set on them; nothing is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
