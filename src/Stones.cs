/*
 * Counts hits by exploding balls, matched by name, including instances with "(Clone)" added. Each
 * hit shakes the stones. When the count reaches zero, the stones and bird fall. Two seconds later
 * the mission completes, the summary opens, and both objects are destroyed.
 */
using UnityEngine;
using System.Collections;

public class Stones : MonoBehaviour
{

    public GameObject stones;
    public GameObject bird;
    public int destroyCount = 3;

    public AudioSource shake;
    public AudioSource destroy;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "ExplodingBall" || collision.gameObject.name == "ExplodingBall(Clone)")
        {
            // Example with destroyCount 3: the first two collisions play the shake sound. The
            // third brings the count to 0 with no sound, and Update starts the fall.
            destroyCount--;

            stones.GetComponent<Animator>().SetTrigger("Shake");
            if (destroyCount >= 1)
            {
                if (GameController.Instance.UserDataManager.SoundEffects)
                {
                    shake.Play();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "ExplodingBall" || other.gameObject.name == "ExplodingBall(Clone)")
        {
            // Trigger hits count and shake like collisions but never play the shake sound.
            destroyCount--;
            stones.GetComponent<Animator>().SetTrigger("Shake");
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Fall, the sound and the wait start once: the behaviour then turns its Update off, and
        // the coroutine runs on.
        if (destroyCount <= 0)
        {
            stones.GetComponent<Animator>().SetTrigger("Fall");
            if (GameController.Instance.UserDataManager.SoundEffects)
                destroy.Play();
            bird.GetComponentInChildren<Animator>().SetTrigger("Fall");
            StartCoroutine(Wait());
            enabled = false;
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2f);
        GameController.Instance.LevelController.MissionComplete = true;
        GameController.Instance.LevelController.ChangeState(LevelController.State.Summary);
        // These run after ChangeState, so the summary state starts while the bird and stones still
        // exist.
        Destroy(bird);
        Destroy(stones);
    }
}
