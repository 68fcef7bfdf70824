 /*
  * Removes the explosion object 0.75 seconds after it appears, by adding up frame time in
  * FixedUpdate.
  */
 using UnityEngine;

public class BallExplosion : MonoBehaviour {
	
	private Animator animator;
	private float elapsedTime = 0;
	private float timeDestroy = .75f;	
	
	void Start () {
	}
	
	void FixedUpdate()
	{
		elapsedTime +=Time.deltaTime;
			if(elapsedTime>=timeDestroy)
		{
			Destroy(gameObject);
		}
	}

}
