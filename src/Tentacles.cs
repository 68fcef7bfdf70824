using UnityEngine;

public class Tentacles : MonoBehaviour {


    Animator animator;
    public bool isHide;
    public UIButton button;
    // Use this for initialization
    void Start()
    {
        button.onClickButton += button_onClickButton;
        animator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Each button press fires Hide. isHide is never read here.
    /// </summary>
    void button_onClickButton(GameObject sender)
    {
        animator.SetTrigger("Hide");
        Debug.Log("onMouseDown");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
