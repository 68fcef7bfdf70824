/*
 * Moves each entering ball to the exit's position. It keeps the ball's speed but aims it along the
 * exit's right axis.
 */
using UnityEngine;

public class PipeTeleport : MonoBehaviour 
{
    public GameObject portalExit;
    public bool isExitOnly = false;

	void OnTriggerEnter(Collider colider)
    {
        if (colider.gameObject.tag.Equals("ball"))
        {
            colider.gameObject.transform.position = portalExit.gameObject.transform.position;
            colider.gameObject.rigidbody.velocity = portalExit.transform.right *  colider.gameObject.rigidbody.velocity.magnitude;
        }
    }

    // Update is called once per frame
    void Update () 
	{
        // Exit-only portals deactivate on their first Update, so they serve only as destinations.
        if (isExitOnly)
        {
            gameObject.SetActive(false);
        }
	}
}
