using UnityEngine;

/// <summary>
/// Holds no behaviour, so it only marks the objects it is attached to.
/// </summary>
public class TentacleSprite : MonoBehaviour 
{


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
