/*
 * A spinner that turns 200 degrees per second about z; Show and Hide only change its sprite's
 * alpha, so it keeps turning while invisible.
 */
using UnityEngine;

public class RefreshIcon : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void Show()
	{
		GetComponent<OTSprite>().alpha = 1f;
	}
	
	public void Hide()
	{
		GetComponent<OTSprite>().alpha = 0f;
	}	
	
	// Update is called once per frame
	void Update ()
	{
		float deltaZ = Time.deltaTime * -200f;
		transform.Rotate(new Vector3(0f, 0f, deltaZ));
	}
}
