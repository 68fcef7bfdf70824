/*
 * A bonus nut that pays points to the first ball touching it. On a hit it plays a sound, reports
 * the bonus to the level controller, shrinks itself and its wings, and spawns an explosion copy.
 * Once the shrink and sound finish, it destroys itself. Until then it retriggers an idle animation
 * at a random interval per nut.
 */
using UnityEngine;

public class NutScript : MonoBehaviour
{
    public GameObject explodeAnimation;
    float timer = 0;
    float timeToStartAnim = 0;

    bool alreadyCollided = false;
    AudioSource audioSource;
    AudioSource soundPoint;
    public GameObject NutGO, WingLeftGO, WingRightGO;
    Ball ball;


    public int bonusPoint = 50;
    public float labelWaitTime = 0.5f;
    public Color labelColor = Color.white;

    public bool destroyBall = true;

    void Start()
    {
        // Needs at least two AudioSources: the first is the hit sound, the second the clip played
        // on removal.
        audioSource = GetComponents<AudioSource>()[0];
        soundPoint = GetComponents<AudioSource>()[1];

        // Drawn once, so each nut keeps its own fixed period between 0 and 1.1 s.
        timeToStartAnim = Random.Range(0f, 1.1f);
    }

    void Update()
    {
        // Waits for the 0.3 s shrink to reach exactly zero and for the hit sound to end.
        // PlayClipAtPoint lets the point clip outlive this object.
        if (NutGO.transform.localScale.x == 0 && !audioSource.isPlaying)
        {
            Debug.Log("CDestroy");
            if (GameController.Instance.UserDataManager.SoundEffects)
                AudioSource.PlayClipAtPoint(soundPoint.clip, Vector3.zero);

            Destroy(gameObject);
        }

        timer += Time.deltaTime;

        if (timer >= timeToStartAnim)
        {
            gameObject.GetComponent<Animator>().SetTrigger("StartAnim");
            timer = 0;
        }
    }


    void OnTriggerEnter(Collider colider)
    {

        if (colider.gameObject.tag.Equals("ball") && !alreadyCollided)
        {
            ball = colider.gameObject.GetComponent<Ball>();
            
            // Only the first ball scores: one arriving during the 0.3 s shrink passes.
            alreadyCollided = true;
            if (audioSource && GameController.Instance.UserDataManager.SoundEffects)
            {
                audioSource.Play();
            }

            GameController.Instance.LevelController.OnBonus(bonusPoint, ball, NutGO.transform.position, labelWaitTime, labelColor);

            if(destroyBall)
                colider.gameObject.GetComponent<Ball>().DestroyBall();

            //Nut Animation
            iTween.ScaleTo(NutGO, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
            iTween.ScaleTo(WingLeftGO, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
            iTween.ScaleTo(WingRightGO, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));

            // The copy is placed at the template's position, not the nut's, and switched on
            // because it copies the template's active state.
            GameObject go = (GameObject)Instantiate(explodeAnimation, explodeAnimation.transform.position, Quaternion.Euler(Vector3.zero));
            go.SetActive(true);
            Debug.Log("Collider Enter");
        }
    }
}
