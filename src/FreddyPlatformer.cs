/*
 * Moves a physics-driven character through Start, Ascending and Descending states. LocalUpdate
 * runs from outside each frame and handles input first. In Start, a mouse release makes the first
 * jump; after that, presses push the character left or right depending on which half of the screen
 * they land on. Each jump stops collisions between layers 8 and 9. They stay off until the rise
 * has lasted over half a second and vertical speed falls below -5, which sets Descending. Touching
 * an object tagged "Segment" jumps again.
 */
using UnityEngine;

public class FreddyPlatformer : MonoBehaviour 
{
	private enum State
	{
		Start,
		Ascending,
		Descending
	}
	
	private State currentState;
	
	private Animator animator;
	
	//this is to filter descending after intial jump
	private float timer;
	
	private float moveForce = 50000f;
	private float jumpForce = 100000f;
	private float maxSpeed = 1500f;
	
	// Use this for initialization
	void Start ()
	{
		animator = GetComponentInChildren<Animator>();
	}
	
	public void LocalUpdate()
	{
		HandleInput();
		
		if(currentState == State.Ascending)
		{
			timer += Time.deltaTime;
			
			if(timer > 0.5f)
			{
				if(rigidbody.velocity.y < -5f)
				{
					ChangeState(State.Descending);
					timer = 0f;
					
					IgnorePlatforms(false);
				}
			}
		}
	}
	
	void HandleInput()
	{
		if(currentState == State.Start)
		{
			if(Input.GetMouseButtonUp(0))
			{
				Jump();
				ChangeState(State.Ascending);
				GameController.Instance.PlatformerLevelController.OnInitialJump();
			}
			
			return;
		}
		
		
		Vector3 direction = Vector3.zero;
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.x < Screen.width/2)
			{
				direction = Vector3.left;
			}
			else
			{
				direction = Vector3.right;
			}
		}
				
		
		if(direction != Vector3.zero)
		{
			// direction.x is ±1, so the product is the speed toward the pressed side. Pushing
			// against the current motion gives a negative product and is allowed.
			if(direction.x*rigidbody.velocity.x < maxSpeed)
			{
				rigidbody.AddForce(direction*moveForce);
			}
			
			if(Mathf.Abs(rigidbody.velocity.x) > maxSpeed)
			{
				rigidbody.velocity = new Vector3(Mathf.Sign(rigidbody.velocity.x)*maxSpeed, rigidbody.velocity.y, rigidbody.velocity.z);
			}
		}
	}
	
	public void Jump()
	{
		IgnorePlatforms(true);		
		rigidbody.AddForce(Vector3.up*jumpForce);
		
		// Callers change state only after Jump returns, so this check still sees Start on the
		// first jump.
		if(currentState == State.Start)
		{
			animator.SetBool("JumpFirst", true);
		}
		else
		{
			animator.SetTrigger("Jump");
		}
	}
	
	void ChangeState(State newState)
	{
		currentState = newState;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag.Equals("Segment"))
		{
			Jump();
			ChangeState(State.Ascending);
		}
	}
	
	void IgnorePlatforms(bool state)
	{
		Physics.IgnoreLayerCollision(8, 9, state);
	}
}
