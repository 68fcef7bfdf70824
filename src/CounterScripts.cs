/*
 * Shows pointsCount on a text sprite and rewrites the text every frame, so changes appear on the
 * next frame.
 */
using UnityEngine;

public class CounterScripts : MonoBehaviour {
	public OTTextSprite textSprite;

	public int pointsCount;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
		textSprite.text =pointsCount.ToString();
	}

}
