/*
 * Plays music and sound effects through static methods backed by one hidden GameObject that
 * carries every AudioSource. Clips are loaded from Resources by path and cached per path. Each
 * sound path gets its own AudioSource, so paths play and stop independently, while music uses a
 * single separate source. Load must run before a path's source is used, and PlaySound and
 * PlayOneShot call it themselves. The enable flags block new playback and, when switched off, stop
 * what is already playing.
 */
using UnityEngine;

using System.Collections.Generic;

public class AudioManager : MonoBehaviour 
{
	static Dictionary<string, AudioClip> musicClips = new Dictionary<string, AudioClip>();
	static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

	static private GameObject _instance = null;
	static GameObject instance {
		get {
            if (null == _instance) {
				// Created on first use, and again after a scene change destroys it; Load then
				// replaces the sources destroyed with it.
				_instance = new GameObject("AudioManager", typeof(AudioManager));
            }
			return _instance;
		}
	}

	static bool _enableMusic = true;
	/// <summary>
	/// Turning music back on does not restart it; a later PlayMusic call is needed.
	/// </summary>
	public static bool enableMusic {
		get {
			return _enableMusic;
		}
		set {
			_enableMusic = value;
			
			if (false == value) {
				StopMusic();
			}
		}
	}
	
	static AudioSource _musicSource = null;
    static AudioSource musicSource {
        get {
            if (null == _musicSource) {
                _musicSource = instance.AddComponent<AudioSource>();
            }
            return _musicSource;
        }
    }

	/// <summary>
	/// Replaces the music source's clip and plays it from the start. A path is loaded from
	/// Resources only the first time it is seen.
	/// </summary>
	public static void PlayMusic(string szClip, bool bLoop = true)
	{
		if (false == enableMusic) {
			return;
		}
		
		if (false == musicClips.ContainsKey(szClip)) {
            musicClips[szClip] = Resources.Load(szClip) as AudioClip;
        }
		
        musicSource.loop = bLoop;
        musicSource.clip = musicClips[szClip];
        musicSource.Play();
	}
	
	public static void StopMusic()
	{
        if (musicSource.isPlaying) {
            musicSource.Stop();
        }
	}

	static bool _enableSound = true;
	/// <summary>
	/// Switching this off stops every per-path source but leaves music playing; music has its own
	/// flag.
	/// </summary>
	public static bool enableSound {
		get {
			return _enableSound;
		}
		set {
			_enableSound = value;
			if(false == _enableSound) {
				foreach (KeyValuePair<string, AudioSource> item in sources) {
					if (null != item.Value) item.Value.Stop();
				}
			}
		}
	}
	
	public static void Load(string szClip)
	{
		if (!clips.ContainsKey(szClip))
            clips[szClip] = Resources.Load(szClip) as AudioClip;
        // Unity makes a destroyed source compare equal to null, so such a source is recreated here
        // rather than reused.
        if (!sources.ContainsKey(szClip) || null == sources[szClip])
            sources[szClip] = instance.AddComponent<AudioSource>();
	}
	
	public static bool IsSoundPlaying(string szClip)
	{
		// Only Load adds to clips and sources, and it always adds to both, so a key present in
		// clips is also in sources; a source destroyed by a scene change plays nothing.
		if (!clips.ContainsKey(szClip))
            return false;
        
        return null != sources[szClip] && sources[szClip].isPlaying;
	}
	
	public static void PlaySound(string szClip, bool bLoop = false)
	{
		if (false == enableSound) {
			return;
		}
		
		Load(szClip);
		// Calling again for the same path restarts that path's source rather than playing a second
		// copy over it.
		sources[szClip].loop = bLoop;
        sources[szClip].clip = clips[szClip];
        sources[szClip].Play();
	}
	
	public static void PlayOneShot(string szClip, bool bSingleChannel = false)
	{
		if (false == enableSound) {
			return;
		}
		
		Load(szClip);
		// With bSingleChannel set, the call is dropped while this path's source is still playing.
		if(bSingleChannel)
		{
			if(sources[szClip].isPlaying)
			{
				return;
			}
		}
		
		sources[szClip].PlayOneShot(clips[szClip]);
	}
	
	public static void StopSound(string szClip)
	{		
		if (!sources.ContainsKey(szClip)) {
			return;
		}

		if (null == sources[szClip]) {
			return;
		}

		if (sources[szClip].isPlaying) {
			sources[szClip].Stop();
		}
	}
}
