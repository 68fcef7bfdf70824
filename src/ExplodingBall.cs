using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blows the ball up 0.1 s after it touches ground or after four bounces.
/// </summary>
public class ExplodingBall : MonoBehaviour {
    public GameObject explosion;

    void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "StonesGrass") {
            StartCoroutine(Wait());
        }
    }

    void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "StonesGrass") {
            StartCoroutine(Wait());
        }
    }

    // Update is called once per frame
    void Update () {
        // This check repeats every frame once reached; Wait lets only the first call through.
        if(gameObject.GetComponent<Ball>().bouncinessCount >= 4) {
            StartCoroutine(Wait());
        }
	}

    IEnumerator Wait() {
        // One explosion a ball: the first call turns the behaviour off, and later calls from
        // Update or a contact end here.
        if(!enabled) yield break;
        enabled = false;
        yield return new WaitForSeconds(0.1f);
        Instantiate(explosion, gameObject.transform.position, gameObject.transform.rotation);
        gameObject.GetComponent<Ball>().DestroyBall();
    }
}
