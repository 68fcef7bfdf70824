/*
 * Moves a parent object upward each physics step until the player taps this object or it rises too
 * high. Start collects the ball types accepted by the level's available pipes and maps each one to
 * one of six prefab fields. A type accepted by two pipes therefore appears twice in the pool and
 * is twice as likely to be picked. On a tap, FixedUpdate spawns a random prefab from the pool at
 * this object's position and destroys the parent. Reaching y 585 instead spawns an explosion and
 * destroys the parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyingBall : MonoBehaviour {
    /// <summary>
    /// Distance added each FixedUpdate along the parent's local up axis; it is not scaled by time,
    /// so speed follows the physics step rate.
    /// </summary>
    public float amountToMove;
    public GameObject ballBlue;
    public GameObject ballGreen;
    public GameObject ballRed;
    public GameObject ballYellow;
    public GameObject ballOrange;
    public GameObject ballLiliac;
    public GameObject explosion;
    /// <summary>
    /// Prefab pool filled in Start, with one entry per accepted type per pipe; duplicates are kept
    /// on purpose for weighting.
    /// </summary>
    List<GameObject> balls;
    List<GameObject> availablePipes;

    List<Ball.Type> availableBalls;
    public GameObject parent;

    /// <summary>
    /// Set only by OnMouseDown, which needs a collider on this object; Start clears it.
    /// </summary>
    bool isTapped;
    GameObject randomBall;

    void OnMouseDown() {
        isTapped = true;
    }

    void Start () {
        isTapped = false;

        availablePipes = GameController.Instance.LevelController.availablePipes; // Список "труб" выбранного уровня

        availableBalls = new List<Ball.Type>();
        balls = new List<GameObject>();

        foreach (GameObject pipe in availablePipes) //Берем каждую "трубу"
        {
            foreach(Ball.Type ballType in pipe.GetComponent<PointsColliderScript>().acceptBalls) //Берем типы мячей, которые может принять труба
            {
                availableBalls.Add(ballType); //Добавляем в список мячей
            }
        }

        foreach(Ball.Type ball in availableBalls)
        {
            if (ball == Ball.Type.Blue)
                balls.Add(ballBlue);
            if (ball == Ball.Type.Green)
                balls.Add(ballGreen);
            if (ball == Ball.Type.Red)
                balls.Add(ballRed);
            if (ball == Ball.Type.Yellow)
                balls.Add(ballYellow);
            if (ball == Ball.Type.Orange)
                balls.Add(ballOrange);
            if (ball == Ball.Type.Violet)
                balls.Add(ballLiliac);
        }
    }
	
	void FixedUpdate () {
        if (!isTapped) { parent.transform.Translate(Vector3.up * amountToMove); }

        if (isTapped) {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count-1.
            randomBall = balls[Random.Range(0, balls.Count)];
            randomBall = (GameObject)Instantiate(randomBall, gameObject.transform.position, gameObject.transform.rotation);
            // The copy's sprite is enabled; the loop at the end keeps it off on the prefabs.
            randomBall.GetComponent<OTSprite>().enabled = true;
            Destroy(parent.gameObject);
        }

        // Destroy takes effect at the end of the frame, so this check still runs in the same step
        // as a tap; if both hold, a ball and an explosion are both spawned.
        if (transform.position.y >= 585) {
            Instantiate(explosion, gameObject.transform.position, gameObject.transform.rotation);
            Destroy(parent.gameObject);
        }

        foreach (GameObject ball in balls) {
            ball.GetComponent<OTSprite>().enabled = false;
        }
	}
}
