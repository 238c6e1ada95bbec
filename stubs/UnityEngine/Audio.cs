// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): plain state, nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public bool loop;
		// Nothing really plays, so a source plays from Play until Stop.
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
	}
}
