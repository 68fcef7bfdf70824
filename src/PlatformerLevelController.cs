/*
 * Drives a vertically scrolling platformer scene through a state machine stepped from GameUpdate.
 * Awake registers with GameController, fades in, sets strong downward gravity and starts
 * background cycling at B1. The Start state waits 0.5 s and then moves to Waiting, where only the
 * character updates. OnInitialJump switches to Normal. In Normal the camera follows or creeps
 * upward, backgrounds are recycled and platforms are generated.
 */
using UnityEngine;

public class PlatformerLevelController : MonoBehaviour, IController {
    public enum State {
        Start,
        Waiting,
        Normal,
        Paused,
        Ending,
        Summary,
        Tutorial
    }

    public FreddyPlatformer freddyPlatformer;
    public Camera mainCamera;
    public GameObject backgroundB1;
    public GameObject backgroundB2;
    public GameObject backgroundB3;

    private State currentState;
    private float timer;
    private readonly float timeStartState = 0.5f;

    private PlatformGenerator platformGenerator;

    private void Awake() {
        GameController.Instance.ReportController(this);
        GameController.Instance.BlackScreenObject.FadeOutTo(0, 1, null, null);
        // Physics.gravity is a global setting, so this affects every rigidbody in the scene, not
        // just the character.
        Physics.gravity = new Vector3(0, -1000, 0);
        lowestBackground = backgroundB1;
        platformGenerator = GetComponent<PlatformGenerator>();
    }

    /// <summary>
    /// Called by other code rather than by Unity. The timer is never reset, so it counts only the
    /// one stay in Start.
    /// </summary>
    public void GameUpdate() {
        HandleInput();

        if(currentState == State.Start) {
            timer += Time.deltaTime;
            if(timer > timeStartState) {
                ChangeState(State.Waiting);
            }
        } else if (currentState == State.Waiting) {
            freddyPlatformer.LocalUpdate();
        } else if (currentState == State.Normal) {
            freddyPlatformer.LocalUpdate();
            // The camera never moves down. If the character plus 100 is above the camera, the
            // camera snaps there; otherwise it rises 100 units per second. E.g., character y 500,
            // camera y 550: 600 > 550, so the camera goes to 600.
            if (freddyPlatformer.transform.localPosition.y + cameraThresholdOffset > mainCamera.transform.localPosition.y) {
                mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, freddyPlatformer.transform.localPosition.y + cameraThresholdOffset, mainCamera.transform.localPosition.z);
            } else {
                mainCamera.transform.Translate(cameraSpeed * Time.deltaTime);
            }
            UpdateBackground();
            platformGenerator.GeneratePlatforms();
        }
    }

    public void HandleInput() {

    }

    private void ChangeState(State newState) {
        currentState = newState;
    }

    private readonly float cameraThresholdOffset = 100.0f;

    private readonly Vector3 cameraSpeed = new Vector3(0, 100, 0);

    public void OnInitialJump() {
        ChangeState(State.Normal);
    }

    private GameObject lowestBackground;
    /// <summary>
    /// Three backgrounds leapfrog each other. Once the camera is more than 1366 above the lowest
    /// one, that one moves up 4098 (three times 1366), and the next becomes lowest, in the order
    /// B1, B2, B3, B1. At most one background moves per frame.
    /// </summary>
    private void UpdateBackground() {
        var actualY = mainCamera.transform.localPosition.y;
        if(actualY - 1366 > lowestBackground.transform.localPosition.y) {
            lowestBackground.transform.Translate(new Vector3(0, 4098f, 0));
            if(lowestBackground == backgroundB1) {
                lowestBackground = backgroundB2;
            } else if(lowestBackground == backgroundB2) {
                lowestBackground = backgroundB3;
            } else if(lowestBackground == backgroundB3) {
                lowestBackground = backgroundB1;
            }
        }
    }
}
