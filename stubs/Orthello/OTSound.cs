// Stand-in for Orthello's OTSound: what OTSounds drives. Created by clip name it joins
// OTSounds.instance.sounds and answers _boolMessage from its delay, repeat count and duration.
using UnityEngine;

public class OTSound
{
	public enum MessageType { HasDelay, Wait, Play, Playing, Repeat, Expired, Destroy }

	public int tick;
	public bool isPlaying { get; private set; }
	readonly OTSoundClip clip;
	float delay, duration, playTime, lifeTime;
	int repeats;

	public OTSound(string name)
	{
		OTSounds.instance.lookup.TryGetValue(name.ToLower(), out clip);
		OTSounds.instance.sounds.Add(this);
	}

	public OTSound Delay(float seconds) { delay = seconds; return this; }
	public OTSound Repeat(int times) { repeats = times; return this; }
	public OTSound Duration(float seconds) { duration = seconds; return this; }

	public bool ready => clip != null && clip.ready;

	public bool _boolMessage(MessageType message, float value = 0)
	{
		switch (message)
		{
		case MessageType.HasDelay: return delay > 0;
		case MessageType.Wait: delay -= value; return true;
		case MessageType.Play:
			isPlaying = true;
			playTime = 0;
			AudioSource.PlayClipAtPoint(clip.clip, Vector3.zero);
			return true;
		case MessageType.Playing:
			playTime += value;
			lifeTime += value;
			if (playTime >= clip.clip.length) isPlaying = false;
			return isPlaying;
		case MessageType.Repeat:
			if (repeats <= 0) return false;
			repeats--;
			return _boolMessage(MessageType.Play);
		case MessageType.Expired: return duration > 0 && lifeTime >= duration;
		case MessageType.Destroy: return OTSounds.instance.sounds.Remove(this);
		}
		return false;
	}
}
