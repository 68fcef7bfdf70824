/*
 * Scoring target for balls. On a trigger or collision with an object tagged ball, it may play a
 * sound and reports the ball, this target, the label delay and the colour to the level controller.
 * It can then spawn the ball's explosion and destroy the ball. acceptBalls lists the ball types
 * this target takes, and FlyingBall reads it to pick which balls to spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointsColliderScript : MonoBehaviour
{

	public bool useExplosionSprite = false;
    public bool destroyBall = true;
    public float wrongBallModificator = 0.5f;
    public float correctBallModificator = 1f;
    public float labelWaitTime = 0;

    public List<Ball.Type> acceptBalls;

    public Color labelColor = Color.white;
    protected AudioSource soundEnter;
    protected AudioSource soundPoint;

    // Use this for initialization
    void Start() {
        // AudioSources are taken by position: the first is the entry sound, the second the point
        // sound. Only soundPoint is played in this class.
        if(GetComponent<AudioSource>()!=null)
        {
        soundEnter = gameObject.GetComponents<AudioSource>()[0];
        soundPoint = gameObject.GetComponents<AudioSource>()[1];
        }
    }

    /// <summary>
    /// Virtual, so a subclass can replace this handling.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider colider)
    {
        if (colider.gameObject.tag.Equals( "ball"))
        {
            isBallEnter = true;
            ballEnterType = colider.gameObject.GetComponent<Ball>().ballType;

             if (soundPoint != null&&  GameController.Instance.UserDataManager.SoundEffects )
            {

                soundPoint.Play();
            }

            // Points are reported before DestroyBall is called, so the controller receives the
            // ball while it still exists.
            GameController.Instance.LevelController.OnPointsChange(colider.GetComponent<Ball>(), this, labelWaitTime, labelColor);

            if (destroyBall)
            {
                if (useExplosionSprite)
                {
                    colider.gameObject.GetComponent<Ball>().InstantiateExplosion();
                }
                colider.GetComponent<Ball>().DestroyBall();
            }
        }
    }

    /// <summary>
    /// Set only by the trigger path and never cleared in this class, so it stays true after the
    /// first ball enters.
    /// </summary>
    public bool isBallEnter;
    public Ball.Type ballEnterType;


    /// <summary>
    /// Same steps as the trigger path, except isBallEnter and ballEnterType are left unchanged.
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag.Equals("ball") )
        {
             if (soundPoint != null && GameController.Instance.UserDataManager.SoundEffects)
            {

                soundPoint.Play();
            }

            GameController.Instance.LevelController.OnPointsChange(collision.gameObject.GetComponent<Ball>(), this, labelWaitTime, labelColor);

            if (destroyBall)
            {
                if (useExplosionSprite)
                {
                
                    collision.gameObject.GetComponent<Ball>().InstantiateExplosion();
                }
                collision.gameObject.GetComponent<Ball>().DestroyBall();
            }
        }
    }
}
