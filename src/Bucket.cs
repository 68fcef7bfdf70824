/*
 * Lowers a bucket as balls drop into it and lets it drift back up. Once it sinks to a fixed depth,
 * the level stops. After a wait, the bucket and Freddy are lifted and the mission is marked
 * complete. OnTriggerEnter only arms the descent and raises its speed, and FixedUpdate does all
 * movement and end checks each physics step.
 */
using UnityEngine;


public class Bucket : MonoBehaviour 
{
    public GameObject parent;
    public GameObject freddy;
    public GameObject levelController;
    public GameObject pipeMachine;

    public float timeToMoveUp;

    public float amountToMoveDown;
    public float amountToMoveUp;

    bool moveDown;

    bool allowMoveUp;
    bool allowMoveDown;

    Vector3 startPosition;

    float endPositionHeight;
    float elapsedTimeToMove;
    float elapsedTimeToWait;
    float timeToWait;

    int motionMultiplier;


    void OnTriggerEnter(Collider colider)
    {
        if (colider.gameObject.tag.Equals("ball"))
        {
            moveDown = true;
            colider.GetComponent<Ball>().DestroyBall();
            // Each ball in one descent window adds to the speed. Two balls before the window ends
            // make each step move 2 × amountToMoveDown.
            motionMultiplier++;

        }
    }

    void Start()
    {
        endPositionHeight = -200f;

        motionMultiplier = 0;
        elapsedTimeToMove = 0f;
        timeToWait = 2f;
        moveDown = false;
        allowMoveUp = true;
        allowMoveDown = true;
        startPosition = parent.transform.position;
    }

    void FixedUpdate()
    {
        
        if(moveDown && allowMoveDown)
        {
            elapsedTimeToMove += Time.deltaTime;
            // A later ball does not restart the window. It lasts timeToMoveUp seconds from the
            // first ball.
            if(elapsedTimeToMove <= timeToMoveUp)
            {
                parent.transform.Translate(Vector3.down*amountToMoveDown*motionMultiplier);
            }
            else
            {
                elapsedTimeToMove = 0;
                moveDown = false;
                motionMultiplier = 0;
            }
        }

        // The upward drift runs on the same step as the descent, so the bucket only sinks while
        // the downward move outweighs amountToMoveUp.
        if(parent.transform.position.y < startPosition.y && allowMoveUp )
        {
            parent.transform.Translate(Vector3.up * amountToMoveUp);
        }

        // Turning off both movement flags here starts the wait below.
        if(parent.transform.position.y <= endPositionHeight)
        {
            levelController.GetComponent<LevelController>().levelTime = 6f;
            allowMoveUp = false; 
            allowMoveDown = false;
            
            pipeMachine.GetComponent<PipeMachineScript>().isStop = true;
            freddy.GetComponent<BoxCollider>().enabled = false;
            parent.GetComponent<Animator>().SetBool("StopMotion", true);
        }

        if(allowMoveDown == false && allowMoveUp == false)
        {
            elapsedTimeToWait += Time.deltaTime;
            // elapsedTimeToWait is not reset, so once timeToWait passes, the lift and
            // MissionComplete repeat on every following step.
            if(elapsedTimeToWait >= timeToWait)
            {
                freddy.GetComponentInChildren<Animator>().SetTrigger("BucketJump");
                parent.transform.Translate(Vector3.up * amountToMoveDown * 2);
                freddy.transform.Translate(Vector3.up * amountToMoveDown * 2);
                levelController.GetComponent<LevelController>().MissionComplete = true;
            }
        }

    }
}
