/*
 * Plays clips loaded from Resources/Sounds. Each one-shot gets a temporary child AudioSource, an
 * unnamed loop uses the shared loopSoundSource, and a named loop gets its own child, kept in
 * loopObjectsList under its postfix. A loop requested with a delay is stored, and Update starts it
 * on the shared source once the delay runs out. A clip is accepted only if a clip of the same name
 * was loaded, and the muted flag is copied to each new source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour {

	public static SoundPlayer Instance;

	public AudioSource oneShotSoundsSource;
	public AudioSource loopSoundSource;

	/// <summary>
	/// MuteSounds mutes only these sources plus the named loop objects.
	/// </summary>
	public AudioSource[] sources;

	float delayedLoopPlay;
	AudioClip delayedLoopClip;
	AudioClip delayedClip; 
	/// <summary>
	/// Set while a delayed loop is pending; Update counts down only while it is true.
	/// </summary>
	bool canStop = false;
	bool muted;

	Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject>();

	void Awake () {
		Instance = this;
		GetAllSounds();
	}

	void Start () {

	}

    void Update () {
		if (delayedLoopPlay > 0f && canStop) {
			// Counts down in scaled time, so the wait stops while timeScale is zero; a delay of 2
			// fires about 2 s later.
			delayedLoopPlay -= Time.deltaTime; 
			if (delayedLoopPlay <= 0f) {
				delayedLoopPlay = 0f;
				PlayLoopSound(delayedLoopClip, 0f, string.Empty);
			}
		}
	}

	void GetAllSounds()
	{
		Object[] allSounds = Resources.LoadAll ("Sounds");
		if (allSounds.Length > 0) {
			foreach (Object asset in allSounds) {
				// Every asset under Sounds must be an AudioClip with a unique name, or the cast or
				// the Add throws.
				AudioClip clip = (AudioClip)asset;
				sounds.Add (clip.name, clip);
			}
		} else {
			Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
		}
	}

	public void PlaySound(AudioClip clip, float volume = 1)
	{
		if (clip) {
			if (sounds.ContainsKey(clip.name)) {
				// Plays the clip passed in, not the stored one; the dictionary only decides which
				// names are allowed.
				CreateOneShotObject(clip, clip.name, volume);
			} else {
				Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
			}
		} else {
			Debug.LogWarning ("Audioclip not attached to script");
		}
	}

	void CreateOneShotObject(AudioClip clip, string postfix, float volume = 1)
	{
		GameObject newObject = new GameObject ();
		newObject.transform.parent = transform;
		AudioSource audioSrc = newObject.AddComponent<AudioSource> ();
		newObject.name = "OneShotObject_" + postfix;

		audioSrc.volume = volume;
		audioSrc.mute = muted;
		audioSrc.PlayOneShot(clip);
		// A 2.5 s clip has its object removed at 3.5 s.
		Destroy (newObject, clip.length + 1f);
	}

	public void PlayLoopSound(AudioClip clip, float delay = 0f, string postfix = "")
	{
		if (clip) {
			if (sounds.ContainsKey(clip.name)) {
				if (delay == 0f) {
					if (postfix == string.Empty) {
						// A loop already playing on the shared source is kept, even if a different
						// clip was requested.
						if (!loopSoundSource.isPlaying) {
							loopSoundSource.clip = sounds[clip.name];
							loopSoundSource.loop = true;
							loopSoundSource.Play ();
						}
					} else {
						CreateLoopObject (clip, postfix);
					}
				} else {
					delayedLoopPlay = delay;
					delayedLoopClip = clip;
					canStop = true;
				}
			} else {
				Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
			}
		} else {
			Debug.LogWarning ("Audioclip not attached to script");
		}
	}

	void CreateLoopObject(AudioClip clip, string postfix)
	{
		GameObject newObject = new GameObject ();
		newObject.transform.parent = transform;
		AudioSource audioSrc = newObject.AddComponent<AudioSource> ();
		newObject.name = "LoopSoundObject_" + postfix;

		audioSrc.clip = sounds [clip.name];
		audioSrc.loop = true;
		audioSrc.mute = muted;
		audioSrc.Play ();

		// Adding a postfix that is already present throws, so stop that loop first.
		loopObjectsList.Add (postfix, newObject);
	}

	public void StopLoopSound(string postfix = "")
	{
		if (postfix == string.Empty) {
			loopSoundSource.Stop ();
			loopSoundSource.loop = false;
			loopSoundSource.clip = null;
			// Also cancels a pending delayed loop.
			StopDelayedSound ();
		} else if (loopObjectsList.ContainsKey (postfix)) {
			Destroy (loopObjectsList [postfix].gameObject);
			loopObjectsList.Remove (postfix);
		}
	}

	void StopDelayedSound()
	{
		if (canStop) {
			canStop = false;
			delayedLoopPlay = 0f;
			delayedLoopClip =  null;
		}
	}

	public void MuteSounds(bool mute)
	{
		// Kept for the one-shot and named loop sources made later; the running loops follow now.
		muted = mute;
		foreach (AudioSource source in sources) {
			source.mute = mute;
		}
		foreach (GameObject loopObj in loopObjectsList.Values) {
			loopObj.GetComponent<AudioSource> ().mute = mute;
		}
	}

	public void SetLoopPitch(float value)
	{
		loopSoundSource.pitch = value;
	}

	public void SetLoopVolume(float value)
	{
		loopSoundSource.volume = value;
		if (loopObjectsList.Count > 0) {
			foreach (var loopObj in loopObjectsList.Values) {
				loopObj.GetComponent<AudioSource> ().volume = value;
			}
		}
	}
}
