/*
 * Pulls each rigidbody inside the trigger toward this object, with force growing linearly with its
 * distance.
 */
using UnityEngine;

public class GravityField : MonoBehaviour 
{

    void OnTriggerStay(Collider other)
    {
        if (other.attachedRigidbody)
        {
            var directon = -(other.attachedRigidbody.transform.position - transform.position);
            other.attachedRigidbody.AddForce(directon * 5f);
        }
    }
}
