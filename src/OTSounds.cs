/*
 * Drives sprite-engine sound playback. When play starts, Awake registers the component as the
 * shared instance, starts loading each clip and indexes the clips by lowercased name, keeping the
 * first clip of any duplicate name. Each frame, Update clamps volume to 0..1 and pushes it to the
 * global listener, or zero when muted. It then steps every ready OTSound through its lifecycle
 * with _boolMessage: a warm-up tick, a delay countdown, play, and destroy once it has finished
 * without repeating or has expired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OTSounds : MonoBehaviour
{
	public bool mute;
	
	static OTSounds _instance = null;
	public static OTSounds instance
	{
		get {
			return _instance;
		}
	}
	
	public OTSoundClip[] soundClips;
	public float volume = 1;
	
	public Dictionary<string, OTSoundClip> lookup = new Dictionary<string, OTSoundClip>();
	public List<OTSound> sounds = new List<OTSound>();
	
	void Awake()
	{
		_instance = this;
		
		if(Application.isPlaying) {
			if(soundClips != null) {
				for(int s = 0; s < soundClips.Length; s++) {
					soundClips[s].Load();
					
					if(!lookup.ContainsKey(soundClips[s].name.ToLower())) {
						lookup.Add(soundClips[s].name.ToLower(), soundClips[s]);
					}
				}
			}
		}
	}
	
	void Update()
	{
		if(volume < 0) {
			volume = 0;
		}
		if(volume > 1) {
			volume = 1;
		}
		
		if(Application.isPlaying) {
			float v = mute ? 0 : volume;
			if(v != AudioListener.volume) {
				AudioListener.volume = v;
			}
		}
	
		int i = 0;
		while(i<sounds.Count) {
			OTSound sound = sounds[i];
			
			if(!sound.ready) {
				i++;
				continue;			
			}
			
			switch(sound.tick) {
			// Tick 0 sends no message, and continue without i++ runs the same sound through the
			// switch again, so it reaches tick 1 and can start playing in the same frame.
			case 0:
				sound.tick++;
				continue;
			
			case 1:
				if(!sound._boolMessage(OTSound.MessageType.HasDelay)) {
					sound._boolMessage(OTSound.MessageType.Play);
				}
				break;
			}			
			sound.tick++;
			
			// The delay counts down by frame time, and the sound starts in the frame its delay
			// runs out.
			if(sound._boolMessage(OTSound.MessageType.HasDelay)) {
				sound._boolMessage(OTSound.MessageType.Wait, Time.deltaTime);
				if(!sound._boolMessage(OTSound.MessageType.HasDelay)) {
					sound._boolMessage(OTSound.MessageType.Play);
				}
				i++;
				continue;
			}
			
			sound._boolMessage(OTSound.MessageType.Playing, Time.deltaTime);
			if(!sound.isPlaying) {
				if(!sound._boolMessage(OTSound.MessageType.Repeat)) {
					sound._boolMessage(OTSound.MessageType.Destroy);
					continue;
				}
			} else if(sound._boolMessage(OTSound.MessageType.Expired)) {
				sound._boolMessage(OTSound.MessageType.Destroy);
				continue;
			}
			
			i++;
		}
	}
}

[Serializable]
public class OTSoundClip
{
	public string name;
	public AudioClip clip;
	
	/// <summary>
	/// An empty url means the clip was assigned directly and is ready at once; otherwise Load
	/// streams it from the url.
	/// </summary>
	public string url = string.Empty;
	
	public bool ready {
		get {
			if(url != string.Empty) {
				return clip.isReadyToPlay;
			}
			return true;
		}
	}
	
	public void Load()
	{
		if(url != string.Empty) {
			WWW www = new WWW(url);
			clip = www.GetAudioClip(false, true);
		}
	}
}
