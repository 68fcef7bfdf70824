/*
 * Sets ballInside to true when the first ball enters the trigger. Nothing here clears it, and
 * subclasses can override the handler.
 */
using UnityEngine;

public class PipeGreenColiderDetecting : MonoBehaviour 
{


    public bool ballInside;
    protected virtual void OnTriggerEnter(Collider collision)
    { 
        if (collision.gameObject.tag.Equals("ball"))
        {
            Debug.Log("OnCollisionEnter");
            if (!ballInside)
            {
                ballInside = true;

            }
        }
    }
}
