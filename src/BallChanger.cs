/*
 * Replaces a ball that enters the trigger with a special object. Update draws a new random number
 * every frame, and OnTriggerEnter uses the latest draw to pick which prefab spawns at the exit
 * before it destroys the original ball. Most special objects launch along the exit's right
 * direction at the incoming ball's speed.
 */
using UnityEngine;

public class BallChanger : MonoBehaviour {
	public GameObject changerExit;
	public GameObject flyingBall;
	
	public GameObject bubbleGum;
	public GameObject explodingBall;
	public GameObject bouncyBall;
	
	public Vector3 vectorToMove;
	
	private float instansiateRandom;
	/// <summary>
	/// Random.Range with int arguments leaves out the upper limit, so the default 101 gives 1 to
	/// 100. The four bands 1-10, 11-20, 21-30 and 31-100 cover that whole range, so at the default
	/// limit every ball that enters is replaced.
	/// </summary>
	public int randomLimit = 101;
	
	void OnTriggerEnter(Collider colider)
	{
		if(colider.gameObject.tag.Equals("ball"))
		{
		if(instansiateRandom >=1 && instansiateRandom <=10)
		{
			// The flying ball spawns offset by vectorToMove and is given no velocity.
			Instantiate(flyingBall, changerExit.transform.position +vectorToMove , Quaternion.EulerAngles(0,0,0));
			colider.GetComponent<Ball>().DestroyBall();
		}
		
        if(instansiateRandom >=11 && instansiateRandom <=20)
        {
			GameObject bubbleGumInstance = (GameObject)Instantiate(bubbleGum, changerExit.transform.position,Quaternion.EulerAngles(0,0,0) ) ;
			bubbleGumInstance.rigidbody.velocity = changerExit.transform.right * colider.rigidbody.velocity.magnitude ;
			colider.GetComponent<Ball>().DestroyBall();

			}

        if (instansiateRandom >= 21 && instansiateRandom <= 30)
        {
			GameObject bouncyBallInstance= (GameObject)Instantiate(bouncyBall, changerExit.transform.position,Quaternion.EulerAngles(0,0,0) );
			bouncyBallInstance.rigidbody.velocity = changerExit.transform.right * colider.rigidbody.velocity.magnitude ;
			colider.GetComponent<Ball>().DestroyBall();
			
        }
		
		if(instansiateRandom >=31 && instansiateRandom <=100)
        {
			GameObject explodingBallInstance =(GameObject) Instantiate(explodingBall, changerExit.transform.position,Quaternion.EulerAngles(0,0,0) ) ;
			explodingBallInstance.rigidbody.velocity = changerExit.transform.right * colider.rigidbody.velocity.magnitude ;
			colider.GetComponent<Ball>().DestroyBall();

			}

		}
	}

	/// <summary>
	/// Turns off the sprite components on the three referenced special objects at start.
	/// </summary>
	void Start () {
		bubbleGum.GetComponent<OTSprite>().enabled =false;
		explodingBall.GetComponent<OTSprite>().enabled =false;
		bouncyBall.GetComponent<OTSprite>().enabled =false;
			
	}
	
	void Update () {
		instansiateRandom = Random.Range(1, randomLimit);
	}
}
