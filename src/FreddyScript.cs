/*
 * Drives Freddy, who eats balls entering his trigger: the tongue stretches toward the ball, pulls
 * it in, then destroys it. Non-bonus balls turn a gauge arrow and redden a glass overlay, and
 * reaching maxEatingBall starts a timed death. All per-frame work is in LocalUpdate, which runs
 * only when another script calls it. The animator's "Alive" and "Eat" bools carry the state shared
 * between it and OnTriggerEnter.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreddyScript : MonoBehaviour
{
    public Animator animator;
    public bool alive = true;
    /// <summary>
    /// Seconds per tongue step. At most one step passes per frame, so low frame rates stretch the
    /// animation.
    /// </summary>
    float timeFrame = 0.016f;
    public bool isFunyDie = false;
    public bool playAnimationDead = false;
    public bool underWater = false;
    public bool isFreeEating = false;
    /// <summary>
    /// Number of tongue steps in one eat. Start sets it to 10 again.
    /// </summary>
    int time2Tongue = 10;
    float tongueScalePPixel = 0.0029f;
    public List<GameObject> tongue;
    int arrowAngleStep = 20;

    float elapsedTimeFrame = 0;
    int elapsedTimeTongue = 0;

    float tongueLength = 0;

    OTSprite eatingBall;

    bool isEating = false;

    public GameObject arrow;

    public GameObject redGlass;
    SpriteRenderer redGlassSprite;
    public int maxEatingBall = 10;
    int countEatingBall = 0;


    float currentTime2Die = 0;
    float time2Die = 4.8f;

    float elapsedTimeToChew = 0;
    bool startCountChewing = false;


    public event System.Action<Ball.Type> OnBonusEaten;
 

    // Use this for initialization
    void Start()
    {
        // Integer division, so 200 / 10 gives 20 degrees per ball. A maxEatingBall of 0 throws.
        arrowAngleStep = 200 / maxEatingBall;
        time2Tongue = 10;

        // An Animator on this object takes precedence over the one set in the inspector.
        if (gameObject.GetComponent<Animator>())
        {
           
            animator = gameObject.GetComponent<Animator>();
        }

        animator.SetBool("UnderWater",underWater);
        animator.SetBool("isFunnyDie", isFunyDie);
        redGlassSprite = redGlass.GetComponent<SpriteRenderer>();
        redGlassSprite.material.color = new Color(1, 1, 1, 0);
    }

    public void LocalUpdate()
    {

        // Death waits for the current eat to finish, and fires once because it clears "Alive".
        if (countEatingBall >= maxEatingBall && animator.GetBool("Eat") == false && animator.GetBool("Alive"))
        {
            animator.SetBool("Alive", false);
            GameController.Instance.LevelController.pipeMachine.isStop = true;
        }

        if (animator.GetBool("Alive") == false)
        {
            currentTime2Die += Time.deltaTime;
            // alive turns false 4.8 s after "Alive" was cleared. The second AudioSource starts in
            // the window from 4.8/2.2 ≈ 2.18 s to 2.4 s.
            if (currentTime2Die >= time2Die)
            {
                alive = false;
                currentTime2Die = 0;
            }
            else if (currentTime2Die >= time2Die/2.2f && currentTime2Die <= time2Die/2 && 
                GetComponents<AudioSource>()[1].isPlaying == false && GameController.Instance.UserDataManager.SoundEffects)
                GetComponents<AudioSource>()[1].Play();
        }

        if (isEating && animator.GetBool("Alive"))
        {
            // Runs for steps 0 to time2Tongue. Once the count passes that, the else branch ends
            // the eat.
            if (animator.GetBool("Eat") && elapsedTimeTongue <= time2Tongue)
            {
                elapsedTimeFrame += Time.deltaTime;

                
                if (elapsedTimeFrame >= timeFrame)
                {
                    elapsedTimeTongue++;
                    elapsedTimeFrame = 0;
                    UpdateEatingsBall(eatingBall, elapsedTimeTongue);
                }

                UpdateTongue(tongue[1], elapsedTimeTongue);
            }
            else
            {
                elapsedTimeTongue = 0;
                TongueZeroParametres();
                // eatingBall was set in OnTriggerEnter when this eat began.
                eatingBall.GetComponent<Ball>().DestroyBall();
                isEating = false;
                animator.SetBool("Eat", false);
            }
        }

        if (startCountChewing)
        {
            elapsedTimeToChew += Time.deltaTime;
            if (elapsedTimeToChew >= 10f)
            {
                // Chewing turned the collider off. It comes back 10 s later so Freddy can eat
                // again.
                gameObject.GetComponent<Collider>().enabled = true;
                elapsedTimeToChew = 0;
                startCountChewing = false;
            }
        }
    }

    void OnTriggerEnter(Collider colider)
    {

        if (colider.gameObject.tag == "ball")
        {
            // A ball arriving while "Eat" is set is ignored and not marked eaten.
            if (animator.GetBool("Alive") && animator.GetBool("Eat") == false)
            {
                
                Ball ball = colider.gameObject.GetComponent<Ball>();
                ball.eated = true;
                if (ball.IsBonus() == false)
                {
                    countEatingBall++;
                    iTween.RotateAdd(arrow, new Vector3(0.001f, 0.001f, -arrowAngleStep),1f);
                    // Alpha is count / 5, so the glass is fully opaque from the fifth ball on.
                    redGlassSprite.material.color = new Color(1, 1, 1, countEatingBall / 5f);
                    animator.SetInteger("CountEatingBall", countEatingBall);
                }
                else
                {
                    // Bonus balls raise the event instead and add nothing to the count.
                    OnBonusEaten(ball.ballType);
                }             

                isEating = true;
                
                // The tongue aims at a point offset down and left by the ball's bounds size.
                Vector2 position = new Vector2(colider.transform.position.x - colider.bounds.size.x, colider.transform.position.y - colider.bounds.size.y);
                InitializeTongueAnimation(position);

                if (animator)
                {                   
                    animator.SetBool("Eat", true);                   
                }

                InitializeEatingBall(ref colider);

                if(GameController.Instance.UserDataManager.SoundEffects)
                    this.GetComponents<AudioSource>()[0].Play();
            }
        }
    }

    void InitializeTongueAnimation(Vector2 positionBall)
    {
        tongue[1].SetActive(true);

        Vector2 tonguePosition = new Vector2(tongue[1].transform.position.x, tongue[1].transform.position.y);

        tongue[1].transform.localEulerAngles = new Vector3(0, 0, Utilities.RotateAngle(tonguePosition, positionBall));

        // World distance from the tongue to the target. UpdateTongue scales the tongue out of this
        // value.
        tongueLength = Mathf.Abs((tonguePosition - positionBall).magnitude);
    }

    void InitializeEatingBall(ref Collider ball)
    {
        eatingBall = (OTSprite)ball.gameObject.GetComponent("OTSprite");
        eatingBall.depth = -300;
        eatingBall.physics = OTObject.Physics.Trigger;
    }

    void TongueZeroParametres()
    {
        tongue[1].SetActive(false);
        tongue[1].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        tongue[1].transform.localEulerAngles = new Vector3(0.001f, 0.001f, 0.001f);
    }

    void UpdateEatingsBall(OTSprite ball, int elapsedTimeTongue)
    {
        // The ball moves only in the second half. With time2Tongue at 10, from step 5 on it moves
        // 1/6 of the way to the tongue and shrinks by 5 per axis each step.
        if (elapsedTimeTongue >= time2Tongue / 2)
        {
            ball.position = Vector2.Lerp(eatingBall.position, new Vector2(tongue[1].transform.position.x, tongue[1].transform.position.y), 1.0f/6f);
            ball.size -= new Vector2(5f, 5f);
        }
    }

    void UpdateTongue(GameObject tongue, int elapsedTimeTongue)
    {
        // With time2Tongue at 10, this gives 6 steps out.
        var stapsCount = time2Tongue / 2 + 1;

        // Makes the tongue stretch out, then retract. Steps 0–5 give 0–5, step 6 gives 6 (6 % 6 is
        // 0), and steps 7 to 11 give 5, 4, 3, 2, 1.
        int time = elapsedTimeTongue - (elapsedTimeTongue / stapsCount) * (elapsedTimeTongue % stapsCount) * 2;
        // At time 6 this equals the full tongueLength. Multiplying by tongueScalePPixel turns it
        // into the x local scale.
        float tongueScale = tongueLength / stapsCount * time;
        float tongueScaleP = tongueScale * tongueScalePPixel;

        tongue.transform.localScale = new Vector3(tongueScaleP, 1, 1);
    }

    public void ResetEatingBalls()
    {
        if (countEatingBall > 0)
        {
            // The arrow turns to the angle of the count left once three balls come off.
            iTween.RotateTo(arrow, new Vector3(0.001f, 0.001f, 0.001f - arrowAngleStep * (countEatingBall > 3 ? countEatingBall - 3 : 0)), 1f);
            Debug.Log("ResetArrowRotate");
        }
        // Example: 7 eaten balls with a 20-degree step leave 4, with the arrow at -80 degrees and
        // glass alpha at 0.8.
        countEatingBall-=3;
        if (countEatingBall < 0)
            countEatingBall = 0;
        animator.SetInteger("CountEatingBall", countEatingBall);

        redGlassSprite.material.color = new Color(1, 1, 1, countEatingBall / 5f);
    }

    public void Chewing()
    {
        // The collider stays off for 10 s, counted in LocalUpdate.
        gameObject.GetComponent<Collider>().enabled = false;
        animator.SetTrigger("Chew");
        startCountChewing = true;
    }

    public void ScratchAnimate()
    {
        animator.SetBool("Scratch", true);
    }

    public void Jump(bool isJump)
    {
        // The crash machine sets this true on a crush and false when a ball enters its trigger.
        animator.SetBool("Jump", isJump);
    }
}
