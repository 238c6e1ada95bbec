// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): plain state, nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		// Nothing really plays, so a source plays from Play until Stop or Pause.
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
	}
}
