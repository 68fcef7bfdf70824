/*
 * Runs a crash machine fed by green balls. When the linked collider reports a green ball, it is
 * held; a button press crushes it and advances a window index. Each ball then entering this
 * trigger lights the current window. A ball leaving once the last window is lit completes the
 * mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipeGreenCrashMachineScript : MonoBehaviour {


    public Animation animationComponent;

    public PointsColliderScript destrBall;
    public UIButton button;

    public List<GameObject> window;

    public GameObject ball;
    bool ballInside = false;
    /// <summary>
    /// Starts at -1 and moves up on each button crush. A ball entering the trigger before the first
    /// crush lights no window.
    /// </summary>
    int curentCountBall = -1;

    

    // Use this for initialization
    void Start()
    {        
        GameController.Instance.LevelController.MissionComplete = false;
        button.onClickButton += button_onClickButton;

    }

    void button_onClickButton(GameObject sender)
    {
        if (ballInside)
        {
            animationComponent.Play("CrashMachine_002");
            ballInside = false;
            // This clear and the one in Update consume the report, so each ball is handled once.
            destrBall.isBallEnter = false;
            curentCountBall++;
            GameController.Instance.LevelController.freddy.Jump(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Further reports are ignored while a ball is held. A non-green report leaves isBallEnter
        // set.
        if (destrBall.isBallEnter && !ballInside && destrBall.ballEnterType == Ball.Type.Green)
        {
            if (GameController.Instance.UserDataManager.SoundEffects)
            {
                // This animation plays only when sound effects are on, but the ball is held either
                // way.
                animationComponent.Play("CrashMachine_001");
            }

            ballInside = true;
            destrBall.isBallEnter = false;

        }


    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("ball"))
        {
            Debug.Log("OnTriggerEnter");
            // Example with three windows: after the third crush the index is 2, so the next ball
            // lights the last window.
            if (curentCountBall >= 0)
                window[curentCountBall].GetComponent<SpriteRenderer>().enabled = true;
            if (GameController.Instance.UserDataManager.SoundEffects)
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
            GameController.Instance.LevelController.freddy.Jump(false);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag.Equals("ball"))
        {
            // The level ends on the first ball exit after the last window is lit.
            if (window[window.Count - 1].GetComponent<SpriteRenderer>().enabled == true)
            { 
                if (GameController.Instance.UserDataManager.SoundEffects)
                    gameObject.GetComponent<AudioSource>().Play();
                GameController.Instance.LevelController.MissionComplete = true;              
                GameController.Instance.LevelController.ChangeState(LevelController.State.Summary);
            }
        }
    }


}
