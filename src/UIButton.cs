/*
 * Clickable sprite button: the enter, exit and input callbacks of buttonArea switch it between
 * Normal, Hover and Focus looks, and a mouse release after a press on the button raises
 * onClickButton. Looks come from named framesets on an animated sprite when present, otherwise
 * from toggling the three state GameObjects, otherwise from frame indices on bgSprite. After a
 * click the button locks for focusLockTime, optionally squashing its scale, and Update drops the
 * focus when the release happens outside the area.
 */
using UnityEngine;
using System.Collections;

public class UIButton : MonoBehaviour {
	/// <summary>
	/// Shared by all buttons and loaded by the first one to start.
	/// </summary>
	static AudioClip clickSound;
	
	
	public OTAnimatingSprite bgAnimSprite;
	public OTSprite bgSprite;
	public OTSprite buttonArea;
	public GameObject spriteNormal;
	public GameObject spriteHover;
	public GameObject spriteFocus;
	public OTTextSprite TextSprite;
	// if anim sprite
	public bool haveNormalAnim;
	public bool haveHoverAnim;
	public bool haveFocusAnim;
	// if sprite
	public int NormalFrameIndex;
	public int HoverFrameIndex;
	public int FocusFrameIndex;
	// button click effect toggle
	public bool scaleEffectEnabled;
	private enum ButtonState {
		Normal,
		Hover,
		Focus
	}
	public event GameObjectDelegate onClickButton;
    /// <summary>
    /// When false, enter, exit and input callbacks return early, so no click is raised.
    /// </summary>
    public bool isEnabled = true;
	
	private bool isFocused = false;
	private bool isFocusLocked = false;
	public float focusLockTime = .1f;
	public float scaleTime = .2f;
	public float scaleSize = .8f;
	private float focusTimer = 0;
	private Vector3 scaleOrigin = Vector3.zero;
	
	void Start () {
		if(clickSound == null)
			clickSound = Resources.Load("Effects/menu_buttons") as AudioClip;
		if(bgAnimSprite != null && bgAnimSprite.animation != null) {
			haveNormalAnim = (bgAnimSprite.animation.GetFrameset("Normal") != null);
			haveHoverAnim = (bgAnimSprite.animation.GetFrameset("Hover") != null);
			haveFocusAnim = (bgAnimSprite.animation.GetFrameset("Focus") != null);
		}
		ChangeBgState(ButtonState.Normal);
		if (buttonArea!=null)
		{
			buttonArea.onMouseEnterOT = OnMouseEnterOT;
			buttonArea.onMouseExitOT = OnMouseExitOT;
			buttonArea.onInput = _OnInput;
			// The click sound plays through onClickButton, only for buttons with a buttonArea and
			// only when sound effects are on.
			onClickButton += UIButton_onClickButton;
		}
	}
	
	/// <summary>
	/// Clears focus and reapplies the normal look, so changed frame indices take effect.
	/// </summary>
	public void Reload() {
		isFocused = false;
		ChangeBgState(ButtonState.Normal);
	}
	
	/// <summary>
	/// For each state an animated frameset wins if it exists, then the state's GameObject is shown
	/// alone, then the frame index of bgSprite is set; with none of the three sources nothing
	/// changes.
	/// </summary>
	void ChangeBgState(ButtonState newState) {
		if(bgAnimSprite == null && bgSprite == null && spriteNormal == null) {
			return;
		}
		switch(newState) {
			case ButtonState.Normal:
				if(bgAnimSprite != null && haveNormalAnim) {
					bgAnimSprite.PlayLoop("Normal");
				}
				else if(bgSprite != null || spriteNormal) {
					if(spriteNormal)
					{
						if(spriteNormal)
							spriteNormal.SetActive(true);
						if(spriteHover)
							spriteHover.SetActive(false);
						if(spriteFocus)
							spriteFocus.SetActive(false);
					}
					else bgSprite.frameIndex = NormalFrameIndex;
				}
			break;
			case ButtonState.Hover:
				if(bgAnimSprite != null && haveHoverAnim) {
					bgAnimSprite.PlayLoop("Hover");
				}
				else if(bgSprite != null || spriteHover) {
					if(spriteHover)
					{
						if(spriteNormal)
							spriteNormal.SetActive(false);
						if(spriteHover)
							spriteHover.SetActive(true);
						if(spriteFocus)
							spriteFocus.SetActive(false);
					}
					else bgSprite.frameIndex = HoverFrameIndex;
				}
			break;
			case ButtonState.Focus:
				if(bgAnimSprite != null && haveFocusAnim) {
					bgAnimSprite.PlayLoop("Focus");
				}
				else if(bgSprite != null || spriteFocus) {
					if(spriteFocus)
					{
						if(spriteNormal)
							spriteNormal.SetActive(false);
						if(spriteHover)
							spriteHover.SetActive(false);
						if(spriteFocus)
							spriteFocus.SetActive(true);
					}
					else bgSprite.frameIndex = FocusFrameIndex;
				}
			break;
			}
	}
	
	void UIButton_onClickButton(GameObject sender)
	{
		OTDebug.Message("clicked "+name);
		if (GameController.Instance.UserDataManager.SoundEffects)
		if (clickSound)
			AudioSource.PlayClipAtPoint(clickSound, Vector2.zero);
	}
	
	
	public void OnMouseEnterOT(OTObject owner) {
		if(!isEnabled || isFocusLocked)		return;
		// Hover shows only when nothing is pressed or touched; returning to a button still being
		// pressed shows Focus again.
		if(!isFocused && !Input.GetMouseButton(0) && Input.touchCount == 0) {
            ChangeBgState(ButtonState.Hover);
        }
        else if(isFocused) {
            ChangeBgState(ButtonState.Focus);
        }
	}
	
	public void OnMouseExitOT(OTObject owner) {
        if(!isEnabled || isFocusLocked)		return;
		// The look stays as it is only when the mouse is held down without this button having been
		// pressed.
		if(isFocused || (!isFocused && !Input.GetMouseButton(0))) {
			ChangeBgState(ButtonState.Normal);
		}
	}
	
	public void _OnInput(OTObject owner) {
		if(!isEnabled || isFocusLocked)		return;
		
		if(Input.GetMouseButtonDown(0)) {
			isFocused = true;
			ChangeBgState(ButtonState.Focus);
		}
		
		// A release counts as a click only after a press on this button. With focusLockTime 0 the
		// look returns to Hover for mouse or Normal for touch at once; otherwise the button locks.
		if(isFocused && Input.GetMouseButtonUp(0)) {
			isFocused = false;
			if(focusLockTime == 0) {
				if(Input.touchCount==0) {
					ChangeBgState(ButtonState.Hover);
				} else {
					ChangeBgState(ButtonState.Normal);
				}
			} else {
				// The unscaled size is captured on the first locked click, with zero marking it
				// unset. With scaleTime 0.2 and scaleSize 0.8 the button shrinks to 80% in 0.1 s
				// and grows back over the next 0.1 s.
				if(scaleOrigin==Vector3.zero)
					scaleOrigin = transform.localScale;
				if(scaleEffectEnabled){
					iTween.ScaleTo(gameObject, iTween.Hash("x", scaleOrigin.x, "y", scaleOrigin.y , "delay", scaleTime/2, "time", scaleTime/2,"easetype",iTween.EaseType.linear));
					iTween.ScaleTo(gameObject, iTween.Hash("x", scaleOrigin.x*scaleSize, "y", scaleOrigin.y*scaleSize , "time", scaleTime/2,"easetype",iTween.EaseType.linear));
				}
				isFocusLocked = true;
				StartCoroutine(Unlock(focusLockTime));
			}
			if(onClickButton != null)
				onClickButton(gameObject);
		}
	}
	
	private IEnumerator Unlock(float waitTime) {
		// Counts real time, so the lock also expires when Time.timeScale is 0.
		focusTimer = Time.realtimeSinceStartup + waitTime;
		while(Time.realtimeSinceStartup < focusTimer) {
			yield return 0;
		}
		isFocusLocked = false;
		ChangeBgState(ButtonState.Normal);
	}
	
	void Update () {
		// A release outside the button area clears focus without raising a click.
		if(isFocused && Input.GetMouseButtonUp(0) && !OT.Over(buttonArea)) {
			isFocused = false;
			ChangeBgState(ButtonState.Normal);
		}
	}
	
}
