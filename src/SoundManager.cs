using UnityEngine;
using System.Collections.Generic;
using System.Collections;
/// <summary>
/// Manager for controlling sound effects on the scene.
/// </summary>
public class SoundManager : MonoBehaviour {
	private static SoundManager _instance = null;
	private Dictionary<string, AudioClip> clips;
	private AudioSource[] sources;
	private int roundRobinCounter;
	private readonly int MAX_AUDIO_SOURCES = 10;
	private readonly string MUSIC_TAG = "Music";
	private readonly string FX_TAG = "SoundFx";

	/// <summary>
	/// Gets the one and only instance of this singleton script.
	/// </summary>
	public static SoundManager Instance {
		get {
			if (!_instance) {
				GameObject container = new GameObject();
				_instance = container.AddComponent (typeof(SoundManager)) as SoundManager;
				container.name = "SoundManager (Singleton)";
			}
			return _instance;
		}
	}

	/// <summary>
	/// Awake this instance. Instantiates the singleton and keeps it alive on scene changes.
	/// </summary>
	void Awake () {
		if (_instance == null) {
			//If I am the first instance, make me the Singleton
			_instance = this;
		} else {
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if (this != Instance)
				Destroy(this.gameObject);
		}
		DontDestroyOnLoad(this.gameObject);
		clips = new Dictionary<string, AudioClip> ();

		sources = new AudioSource[MAX_AUDIO_SOURCES];
	}
	/// <summary>
	/// Use this method to preload sound clips.
	/// </summary>
	/// <param name="clipName">Clip name.</param>
	/// <returns>AudioClip</returns>
	public AudioClip PreLoad (string clipName) {
		return LoadClip (clipName);
	}
	/// <summary>
	/// Loads a sound clip and saves it in memory to be used later if needed.
	/// </summary>
	/// <returns>AudioClip.</returns>
	/// <param name="clipName">Clip name.</param>
	private AudioClip LoadClip (string clipName) {
		if (clipName == string.Empty) {
            return null;
        }
		if (clips.ContainsKey (clipName)) {
			return clips [clipName];
		}
		AudioClip clip = Resources.Load<AudioClip> ("SFX/" + clipName);
		if (clip == null) {
			Debug.LogError (clipName + " clip not found!");
			return null;
		}
		clips.Add (clipName, clip);
		return clip;
	}

	public void PlayFxRandomPitched (string clipName) {
		PlayFxRandomPitched (clipName, 1);
	}
	public void PlayFxRandomPitched (string clipName, float volume) {
		PlayFxPitched (clipName, volume, Random.Range (0.9f, 1.1f));
	}
	public void PlayFxPitched (string clipName, float volume, float pitch) {
		AudioSource source = GetSource ();
		source.name = clipName;
		source.volume = volume;
		source.clip = LoadClip (clipName);
		source.loop = false;
		source.pitch = pitch;
		source.Play ();
		source.tag = FX_TAG;
	}

	/// <summary>
	/// Plays a unique clip, using an audio source that is taken from a pool (round robin).
	/// </summary>
	/// <returns>The fx.</returns>
	/// <param name="clipName">Clip name.</param>
	/// <param name="volume">Volume.</param>
	public AudioSource PlayFx (string clipName) {
		return PlayFx (clipName, 1);
	}
	public AudioSource PlayFx (string clipName, float volume) {
		AudioSource source = GetSource ();
		source.name = clipName;
		source.clip = LoadClip (clipName);
		source.pitch = 1;
		source.loop = false;
		source.volume = volume;
		source.Play ();
		source.tag = FX_TAG;
		return source;
	}
	/// <summary>
	/// Plays the music clip, using an audio source that is taken from a pool (round robin).
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name="clipName">Clip name.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public AudioSource PlayMusic (string clipName, float volume, bool loop) {
		AudioSource source = GetSource ();
		source.name = clipName;
		source.clip = LoadClip (clipName);
		source.pitch = 1;
		source.loop = loop;
		source.volume = volume;
		source.tag = MUSIC_TAG;
		source.Play ();
		return source;
	}
	/// <summary>
	/// Plays the loop, using an audio source that is taken from a pool (round robin).
	/// </summary>
	/// <returns>The loop.</returns>
	/// <param name="clipName">Clip name.</param>
	public AudioSource PlayLoop(string clipName) {
        return PlayLoop(clipName, 1);
	}
	public AudioSource PlayLoop (string clipName, float volume) {
		AudioSource source = GetSource ();
		source.name = clipName;
		source.clip = LoadClip (clipName);
		source.loop = true;
		source.pitch = 1;
		source.volume = volume;
		source.dopplerLevel = 0;
		source.Play ();
		return source;
	}
	public void Stop (AudioSource source) {
		if (source != null) {
			source.loop = false;
			source.Stop ();
		}
	}
	public AudioSource PlayLoopWithFadeIn (string clipName, float finalVolume, float time) {
		Debug.Log ("play loop with fade in. Final volume: " + finalVolume);
		AudioSource source = PlayLoop (clipName, 0);
		StartCoroutine (FadeIn (source, finalVolume, time));
		return source;
	}
	public void StopWithFadeOut (AudioSource source, float time) {
		Debug.Log ("stop with fade out");
		StartCoroutine (FadeOutAndStop (source, time));
	}
	public AudioSource GetSource () {
		roundRobinCounter = (roundRobinCounter + 1) % MAX_AUDIO_SOURCES;
		AudioSource source = sources [roundRobinCounter];
		if (source == null) {
			GameObject container = new GameObject ("AudioSource " + roundRobinCounter);
			container.transform.parent = transform;
			source = container.AddComponent<AudioSource> ();
			sources [roundRobinCounter] = source;
		} else {
			int count = 0;
			while (source.isPlaying) {
				Debug.Log ("Audio source in use, try next");
				roundRobinCounter = (roundRobinCounter + 1) % MAX_AUDIO_SOURCES;
				source = sources [roundRobinCounter];
				// Unity allows only 32 in current version, but as it can change, avoid using that number = no messages
				// Also possible that more clips are all playing loops
				if (++count > MAX_AUDIO_SOURCES) {
					Debug.LogWarning ("Max audio sources reached");
					break;
				}
			}
		}
		return source;
	}
	private IEnumerator FadeOutAndStop (AudioSource source, float duration) {
		float volume = source.volume;
		while (volume > 0) {
			volume -= (Time.deltaTime / duration);
			source.volume = volume;

			yield return 0;
		}
		Stop (source);
	}
	private IEnumerator FadeIn (AudioSource source, float finalVolume, float duration) {
		float volume = source.volume;
		while (volume < finalVolume) {
			volume += (Time.deltaTime / duration);
			source.volume = volume;
			yield return 0;
		}
		source.volume = finalVolume;
	}

	/// <summary>
	/// Stop all sounds (both fx and music).
	/// </summary>
	public void StopAll () {
		StopAllFx ();
		StopMusic ();
	}
	public void StopAllFx () {
		StopAllCoroutines ();
		foreach (AudioSource source in sources) {
			if (source != null && source.isPlaying && source.tag != MUSIC_TAG) {
				if (source.loop) {
					StopWithFadeOut (source, 1);
				} else {
					source.Stop ();
				}
			}
		}
	}
	public void StopMusic () {
		foreach (AudioSource source in sources) {
			if (source != null && source.isPlaying && source.tag == MUSIC_TAG) {
				source.tag = FX_TAG;
				StopWithFadeOut (source, 1);
			}
		}
	}


	/// <summary>
	/// Plays a unique clip.
	/// </summary>
	/// <returns>The fx.</returns>
	/// <param name="clip">AudioClip to play.</param>
	/// <param name="volume">Volume.</param>
	public AudioSource Play (AudioClip clip, float volume) {
		AudioSource source = GetSource ();
		source.name = clip.name;
		source.clip = clip;
		source.loop = false;
		source.pitch = 1;
		source.volume = volume;
		source.Play ();
		return source;
	}

	public AudioSource PlayLoop (AudioClip clip, float volume) {
		AudioSource source = GetSource ();
		source.name = clip.name;
		source.clip = clip;
		source.loop = true;
		source.pitch = 1;
		source.volume = volume;
		source.Play ();
		return source;
	}
}
/// <summary>
/// String values.
/// </summary>
public class StringValue : System.Attribute
{
    private readonly string _value;

    public StringValue(string value)
    {
        _value = value;
    }
    public string Value
    {
        get { return _value; }
    }
}
