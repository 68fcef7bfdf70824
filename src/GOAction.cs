using UnityEngine;

public delegate void GameObjectDelegate(GameObject sender);

///Обработчик событий объекта. 
public class GOAction : MonoBehaviour 
{
    public GameObject animatorObject;
    Animator animator;
    public string triggerName = "Action";
    /// <summary>
    /// When true, balls hitting the object fire the trigger. When false, only a tap does.
    /// </summary>
    public bool isCollisionEnterOrTouch = true;
    bool isActive;
    

    public event GameObjectDelegate onClickButton;

	//Получаем аниматор из объекта animatorObject
	void Start()
	{
        animator = animatorObject.GetComponent<Animator>();
	}

    //Обработка столкновения объекта. Если isCollisionEnterOrTouch==1, то анимация воспроизводится всякй раз
    //при столкновении. При значении 0 анимация будет воспроизводится только при нажатии на экран пальца
    void OnCollisionEnter(Collision collision)
    {
        if (isCollisionEnterOrTouch  == true)
        {
            // The animator can be null when animatorObject has no Animator. Collisions are then
            // ignored.
            if (collision.gameObject.tag == "ball" && animator != null)
            {
                animator.SetTrigger(triggerName);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The same rule as for collisions, applied to trigger volumes.
        if(isCollisionEnterOrTouch == true)
        if (other.gameObject.tag == "ball" && animator != null)
        {
            animator.SetTrigger(triggerName);

        }
    }


    //Обработка нажатия на экран пальца(Срабатывает при нажатии на экран пальца)
    void OnMouseDown()
	{
        // isActive is set here and never read or cleared.
        if (isCollisionEnterOrTouch == false)
        { 
            isActive = true;
            if (animator)
            {
                animator.SetTrigger(triggerName);
          
            }
          }
    }

    void OnMouseUp()
    {
    }
}
