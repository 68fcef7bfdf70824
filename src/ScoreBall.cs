/*
 * Medal ball on the summary screen. Show scales the container up, plays the shared bonus sound if
 * effects are on, and starts the particles. Update then advances the particles by hand until
 * duration plus start lifetime of real time has passed.
 */
using UnityEngine;

public class ScoreBall : MonoBehaviour {

	public bool isVisible;
	public ParticleSystem particles;
	public GameObject ballContainer;
	private bool isPlayingParticles;
	private float particlesPlayTime;
	private float particlesTimer;

	/// <summary>
	/// Static, so the clip is loaded once and shared by every ScoreBall.
	/// </summary>
	private static AudioClip bonusClip;

	public void Start() {
		 

		if(!bonusClip) {
			bonusClip = Resources.Load("Effects/Bonus") as AudioClip;
			Debug.Log("Load BONUS");
		}
	}

	public void Show() {
		iTween.ScaleTo(ballContainer, iTween.Hash("ignoretimescale", true, "x", 1, "y", 1, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		isPlayingParticles = true;
		particlesPlayTime = particles.duration + particles.startLifetime;
		particlesTimer = Time.realtimeSinceStartup;

		isVisible = true;

        if (GameController.Instance.UserDataManager.SoundEffects && bonusClip) {
			AudioSource.PlayClipAtPoint(bonusClip, Vector2.zero);
			Debug.Log("Play BONUS");
		}
	}

	public void Update() {
		if(isPlayingParticles) {
			if(Time.realtimeSinceStartup > particlesTimer + particlesPlayTime) {
				isPlayingParticles = false;
			}

			// Simulate with restart false adds time to the current state; the last advance happens
			// on the same frame the play time runs out.
			particles.Simulate(Utilities.realDeltaTime, false, false);
		}
	}

}
