/*
 * Loops the scene's music from Resources/Music. Turning it off stops the music; turning it on starts
 * the last named clip again.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	private AudioSource audioSource;
	private string currentMusic;
	private bool musicEnabled = true;
	
	private void Awake()
	{
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.loop = true;
	}
	
	public bool Enabled
	{
		get { return musicEnabled; }
		set
		{
			musicEnabled = value;
			if(!musicEnabled)
			{
				audioSource.Stop();
			}
			else if(currentMusic != null)
			{
				StartMusic();
			}
		}
	}
	
	/// <summary>
	/// Does nothing when the named clip is already playing, so a scene change keeps the music going.
	/// </summary>
	public void Play(string musicName)
	{
		if(musicName == currentMusic && audioSource.isPlaying)
		{
			return;
		}
		currentMusic = musicName;
		if(musicEnabled)
		{
			StartMusic();
		}
	}
	
	private void StartMusic()
	{
		audioSource.clip = Resources.Load("Music/" + currentMusic) as AudioClip;
		audioSource.Play();
	}
}
