/*
 * Chalk line the player draws for balls to bounce on, moved by LocalUpdate through Hidden, Draw,
 * Active and Deactivating. StartDrawing anchors it at the pointer. While drawing, it stretches to
 * the pointer, is clamped to maxSize, rotates, and starts or stops a scratch sound depending on
 * growth in each 0.1 s window. EndDrawing enables the collider. The line hides after
 * timeActiveSegment, or timeDeactivatingSegment after a ball hits it.
 */
using UnityEngine;

public class Segment : MonoBehaviour {

    public enum State {
        Start,
        Hidden,
        Draw,
        Active,
        Deactivating
    }

    public OTSprite sprite;
    float timer;
    bool activateSegment = false;

    /// <summary>
    /// Length cap in world units; Start replaces a value of zero or below with 400.
    /// </summary>
    public float maxSize = 653f;

    public State currentState;

    public float timeActiveSegment = 2f;
    public float timeDeactivatingSegment = 0.2f;

    public PhysicMaterialCombine frictionCombine;
    public float dynamicFriction = 0.7f;
    public float staticFriction = 0.7f;
    /// <summary>
    /// Multiply combines this bounciness with the other collider's material.
    /// </summary>
    public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Multiply;
    public float bounciness = 0.8f;

    private Vector2 firstPosition;

    private AudioSource audioChalkStart;
    private AudioSource audioChalkEnd;
    private AudioSource audioCollision;

    /// <summary>
    /// The scratch sound is judged every timeDraw seconds from growth since the last check, which
    /// is stored in tempSizeX.
    /// </summary>
    private float elapsedTimeDraw = 0.0f;
    private float timeDraw = 0.1f;
    private float tempSizeX;

    // Use this for initialization
    void Start () {
        // AudioSources are taken by position: chalk start, chalk scratch, then collision.
        if(gameObject.GetComponents<AudioSource>()[0]!=null)
        {
        audioChalkStart = gameObject.GetComponents<AudioSource>()[0];
        }
        if (gameObject.GetComponents<AudioSource>()[1] != null)
        {
            audioChalkEnd = gameObject.GetComponents<AudioSource>()[1];
        }
        if (gameObject.GetComponents<AudioSource>()[2] != null)
        {
            audioCollision = gameObject.GetComponents<AudioSource>()[2];
        }

        if(maxSize <= 0) {
            maxSize = 400;
        }

        // Each segment gets its own new material built from its public fields.
        PhysicMaterial newSegmentMProperties = new PhysicMaterial("material");
        newSegmentMProperties.dynamicFriction = dynamicFriction;
        newSegmentMProperties.staticFriction = staticFriction;
        newSegmentMProperties.bounciness = bounciness;
        newSegmentMProperties.frictionCombine = frictionCombine;
        newSegmentMProperties.bounceCombine = bounceCombine;
        (gameObject.GetComponent("BoxCollider") as BoxCollider).material = newSegmentMProperties;

        // Hide does nothing if the serialized state is already Hidden. With the default state
        // Start, this call hides the sprite and its collider.
        Hide();
	}

    public void StartDrawing() {
        if(audioChalkStart!=null && GameController.Instance.UserDataManager.SoundEffects)
        {
            audioChalkStart.Play();
        }

        currentState = Segment.State.Draw;
        sprite.visible = true;
        // The collider stays off while drawing; only EndDrawing turns it back on.
        sprite.collider.enabled = false;
        sprite.frameIndex = 0;
        sprite.position = OT.view.mouseWorldPosition;

        firstPosition = OT.view.mouseWorldPosition;
    }

    public void EndDrawing() {
        currentState = Segment.State.Active;
        // The timer restarts so the active time counts from release.
        timer = 0;
        sprite.frameIndex = 1;
        sprite.collider.enabled = true;
    }

    public void Deactivate() {
        // Repeated hits while already deactivating do not restart the short countdown.
        if(currentState != Segment.State.Deactivating) {
            timer = 0;
            currentState = Segment.State.Deactivating;
        }
    }

    public void Hide() {
        if(currentState != Segment.State.Hidden) {
            currentState = Segment.State.Hidden;
            sprite.visible = false;
            sprite.collider.enabled = false;
        }
    }

    public void LocalUpdate() {
        if(currentState == State.Active) {
        timer +=  Time.deltaTime;
        if(timer >= timeActiveSegment) {
            Hide();
        }
        
        } else if(currentState == State.Deactivating) {
            timer +=  Time.deltaTime;
            if(timer >= timeDeactivatingSegment) {
                Hide();
            }
        } else if(currentState == State.Draw) {
            elapsedTimeDraw += Time.deltaTime;
            float currentSegmentSize = Mathf.Abs((firstPosition - OT.view.mouseWorldPosition).magnitude);

            if(elapsedTimeDraw >= timeDraw) {
                elapsedTimeDraw = 0;
                // E.g., a size of 120 at the last check and 140 now gives diff 20, which is at
                // least 5 and starts the scratch sound. A size of 142 at the next check gives 2
                // and stops it.
                float diff = Mathf.Abs((tempSizeX - currentSegmentSize));
                tempSizeX = currentSegmentSize;

                if(diff >= 5) {
                    if(audioChalkEnd!=null && GameController.Instance.UserDataManager.SoundEffects && !audioChalkEnd.isPlaying) {
                        audioChalkEnd.Play();
                    }
                } else {
                    if(audioChalkEnd != null && audioChalkEnd.isPlaying) {
                        audioChalkEnd.Stop();
                    }
                }
            }

            sprite.size = new Vector2(currentSegmentSize, sprite.size.y);

            // Texture scale follows length up to 653 units and then stays at 1, so short lines
            // show part of the texture instead of squeezing all of it.
            float textureScale = currentSegmentSize / 653;
            if(textureScale > 1.0f) {
                textureScale = 1.0f;
            }
            sprite.material.mainTextureScale = new Vector2(textureScale, 1);

            // The clamp comes after the texture scale, so the scale is worked out from the
            // unclamped length.
            if(sprite.size.x >= maxSize) {
                sprite.size = new Vector2(maxSize, sprite.size.y);
            }
            if(sprite.size.x >= 10) {
                sprite.rotation = Utilities.RotateAngle(firstPosition, new Vector2(OT.view.mouseWorldPosition.x, OT.view.mouseWorldPosition.y));
            }
            
        }

        // Outside Draw, every call stops a scratch sound left playing from drawing.
        if(currentState != State.Draw) {
            if(audioChalkEnd != null) {
                if(audioChalkEnd.isPlaying) {
                    audioChalkEnd.Stop();
                }
            }
        }

    }

    void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag.Equals("ball")) {
            Deactivate();
            if(audioCollision != null && GameController.Instance.UserDataManager.SoundEffects) {
                // Volume is impact speed divided by 500, so 250 gives 0.5; AudioSource volume is
                // limited to 0..1.
                audioCollision.volume = Mathf.Abs(collision.gameObject.rigidbody.velocity.magnitude/500);
                audioCollision.Play();
            }
        }
    }

}
