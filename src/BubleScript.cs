/*
 * Moves a rising bubble: each time its upward speed falls to 50 or less it gets a random push, and
 * it is destroyed once it passes y 800 or goes beyond x ±430.
 */
using UnityEngine;

public class BubleScript : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		if( gameObject.rigidbody2D.velocity.y<= 50)
		{
			ChangePhisics();
		}
		
		if(transform.position.y>=800 || transform.position.x>=430 || transform.position.x <=-430)
		{
			Destroy(gameObject);
		}
	}

	private void ChangePhisics()
	{
		// With int arguments the push ranges from -50 to 49 sideways and from 100 to 999 upward.
		gameObject.rigidbody2D.AddForce(new Vector2(Random.Range(-50,50),Random.Range(100,1000)));
	}
}
