/*
 * At start, gives the drum's box collider a friction material built from the inspector values.
 * Each ball that hits the drum is pushed along the drum's local up axis.
 */
using UnityEngine;

public class DrumColliderScript : MonoBehaviour {

    public PhysicMaterialCombine frictionCombine;
    public float dynamicFriction = 0.7f;
    public float staticFriction = 0.7f;

    public int addForce = 20;

    public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Multiply;
    // Use this for initialization
    void Start()
    {
        var material = new PhysicMaterial("material");
        material.dynamicFriction = dynamicFriction;
        material.staticFriction = staticFriction;

        material.frictionCombine = frictionCombine;
        material.bounceCombine = bounceCombine;
        var boxCollider = (BoxCollider)gameObject.GetComponent("BoxCollider");
        boxCollider.material = material;

    }

    void OnCollisionEnter(Collision collision)
    {
        Vector3 normal = this.transform.up;
        if (collision.gameObject.tag == "ball")
        {
            // The push is given once, at contact, scaled by addForce.
            collision.gameObject.rigidbody.AddForce(normal * addForce, ForceMode.Force);
        }
    }
}
