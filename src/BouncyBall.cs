using UnityEngine;

public class BouncyBall : MonoBehaviour {
    void OnCollisionEnter(Collision collision) {
        // Each contact doubles the ball's speed, so several quick bounces grow it very fast.
        gameObject.rigidbody.velocity *= 2;
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
