/*
 * After a scene load, shrinks the logo to 0.46 scale over one second while fading its sprite by
 * fadeOutSpeed alpha per real second, and destroys the object once the alpha would fall below
 * 0.01.
 */
using UnityEngine;

public class MelriRaLogo : MonoBehaviour
{
	public OTSprite mtlogoSprite;
	private bool startFadeOut;
	public float fadeOutSpeed = 10f;
	
	void OnLevelWasLoaded(int level)
	{
		startFadeOut = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.46f, "y", 0.46f, "time", 1f, "easetype", iTween.EaseType.linear));
	}
	
	void Update()
	{
		if (startFadeOut) {
			float alpha = mtlogoSprite.alpha - fadeOutSpeed * Utilities.realDeltaTime;
			if (alpha < 0.01) {
				startFadeOut = false;
				Destroy(gameObject);
			} else {
				mtlogoSprite.alpha = alpha;
			}
		}
	}
}
