/*
 * Lets the player drag out a line sprite with the mouse. Button down shows the segment copy at the
 * pointer with its collider off. Dragging stretches it from the press point to the pointer and
 * turns it. Release switches the frame and enables the collider.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public OTSprite segment;

	private bool isPressed;
	private Vector2 firstPosition;	

	void Start(){
        // The instantiated copy replaces the inspector reference, so all later changes go to the
        // copy, not the assigned asset.
        segment = (OTSprite)Instantiate(segment);
        segment.pivot = OTObject.Pivot.Left;
        segment.frameIndex = 1;
        DisableSegment();
	}

	void Update () {
		TouchController();
	}

	void TouchController() {
		if (Input.GetMouseButtonDown(0)) { 
			//mouse down
			segment.visible = true;
            segment.frameIndex = 1;
			segment.position = OT.view.mouseWorldPosition;

			isPressed = true;
			firstPosition = OT.view.mouseWorldPosition;
            // The collider stays off for the whole drag; only the mouse-up branch turns it on.
            segment.collider.enabled = false;
        }

		if (isPressed) {
            // Width is the press-to-pointer distance. Rotation is only updated from 10 units up,
            // so very short drags keep the previous angle.
            segment.size = new Vector2(Mathf.Abs((firstPosition - OT.view.mouseWorldPosition).magnitude), segment.size.y);
            if(segment.size.x >= 10) {
                segment.rotation = RotateAngle(firstPosition, OT.view.mouseWorldPosition);
            }
		}

		if(Input.GetMouseButtonUp(0) && isPressed) {
			isPressed = false;
			//mouse up
            segment.frameIndex = 0;
            segment.collider.enabled = true;
		}
	}

	/// <summary>
	/// Returns degrees counterclockwise from +x. r is taken from firstPosition and the pointer,
	/// which are the same points TouchController passes in. E.g., (0,0) to (0,-10) with r 10 takes
	/// the last branch: PI + asin(1), which gives 270 degrees.
	/// </summary>
	public float RotateAngle(Vector2 Point1, Vector2 Point2) {
		float r = Mathf.Abs((firstPosition - OT.view.mouseWorldPosition).magnitude);
		float angle = 0;
		
		if (Point1.x < Point2.x) {
			if (Point1.y < Point2.y) {
				//0 <= angle <= PI/2
				angle = Mathf.Asin((Point2.y - Point1.y) / r);
			} else {
				// - PI/2 <= angle <= 0
				angle = 2 * Mathf.PI - Mathf.Asin((Point1.y - Point2.y) / r);
			}
		} else {
			if (Point1.y < Point2.y) {
				// PI/2 <= angle <= PI
				angle = Mathf.PI - Mathf.Asin((Point2.y - Point1.y) / r);
			} else {
				// PI <= angle <= 3PI/2
				angle = Mathf.PI + Mathf.Asin((Point1.y - Point2.y) / r);
			}
		}
		return (180 / Mathf.PI) * angle;
	}

    private void DisableSegment() {
        segment.visible = false;
        segment.collider.enabled = false;
    }
}
