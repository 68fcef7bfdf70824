/*
 * Attaches a component whose Start and Update do nothing.
 */
using UnityEngine;

public class Background : MonoBehaviour {

	void Start()
	{
	}

	void Update()
	{
	}

} // Class ends here
