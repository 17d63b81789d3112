/*
 * Base class for menu screens and popups. Start shows or hides the shared top bar and black
 * background through GUI2D, and records the resting positions of the animated parts. Show and Hide
 * set isShown and either play the popup Animation clip or slide the middle and bottom parts.
 * Update starts OnEscapePressed only when this GUI is last in GUI2D.guis and IsEscEnabled is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Base : MonoBehaviour 
{
	public bool needMissionGUI = false;
	public bool isPopup = true;
	public bool needBlackBG = true;
	public bool needTopBar = true;

	public Animation anim;
	public Transform animComponentTop;
	public Transform animComponentMiddle;
	public Transform animComponentBottom;

	/// <summary>
	/// Start fills these from the parts' resting positions. For example, a middle part at x=0 gets
	/// middleFrom 2000 and middleTo 0, and a bottom part at y=-300 gets bottomFrom -550.
	/// </summary>
	Vector3 topPos = Vector3.zero;
	Vector3 bottomPos = Vector3.zero;
	Vector3 middlePos = Vector3.zero;

	float topFrom;
	float topTo;
	float bottomFrom;
	float bottomTo;
	float middleFrom;
	float middleFrom2;
	float middleTo;

	public Transform btnInputEater;
	public MeshRenderer goBtnBlack;

	// isShown = GUI is entirely visible/functional (it's opened)
	[HideInInspector]
	public bool isShown = false;

	/// <summary>
	/// This flag is static, so every GUI shares it. AnimIn sets it to true and AnimOut sets it to
	/// false.
	/// </summary>
	public static bool isAnimating = false;
	[HideInInspector]
	public bool inputEnabled = true;

	/// <summary>
	/// Update calls this delegate with no null check, so subclasses assign it before Escape can
	/// reach them.
	/// </summary>
	public Game.dOnIEnumerator OnEscapePressed;

	public GUI2D.eID backToMenu;
	public GUI2D.eID continueToMenu;

	public void SetNavigation(GUI2D.eID backTo=GUI2D.eID.none, GUI2D.eID continueTo=GUI2D.eID.none) {


		Debug.Log("NAVIGATION - " + backTo + " " + continueTo);
		backToMenu = backTo;
		continueToMenu = continueTo;


	}

	protected virtual void Start() 
	{
		if (goBtnBlack != null) {
			// The black background is moved out to the parent and kept hidden, and Hide parents it
			// back under this GUI.
			goBtnBlack.transform.parent = transform.parent;
			goBtnBlack.transform.localPosition = new Vector3(0, 0, 1);
			goBtnBlack.gameObject.SetActive(false);
		}

		// When they don't need the top bar or background, popups leave them as they are, while
		// full screens hide them.
		if (this is TopBarGUI == false) {

			if (needTopBar) GUI2D.Instance.ShowTopBarGUI();
			else if (isPopup == false) GUI2D.Instance.HideTopBarGUI();

			if (needBlackBG) GUI2D.Instance.ShowBlackBgGUI();
			else if (isPopup == false) GUI2D.Instance.StartCoroutine(GUI2D.Instance.HideBlackBgGUI());
		}

		if (animComponentTop != null) {
			topPos = animComponentTop.localPosition;
			topFrom = topPos.y + 250;
			topTo = topPos.y;
		}

		if (animComponentMiddle != null) {
			middlePos = animComponentMiddle.localPosition;
			middleFrom = middlePos.x + 2000;
			middleFrom2 = middlePos.x + 2000;
			middleTo = middlePos.x;
		}

		if (animComponentBottom != null) {
			bottomPos = animComponentBottom.localPosition;
			bottomFrom = bottomPos.y - 250;
			bottomTo = bottomPos.y;
		}

	}

	protected virtual void Update() 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (GUI2D.Instance.guis != null) {
				if (GUI2D.Instance.guis.Count > 0
					&& GUI2D.Instance.guis[GUI2D.Instance.guis.Count-1] == this
					&& IsEscEnabled()) {
					GUI2D.Instance.StartCoroutine(OnEscapePressed());
				}
			}
		}
	}

	public virtual IEnumerator Show() {
		// A second Show on an already shown GUI does nothing.
		if (isShown) {
			Debug.Log("isShown!!!!!!");
			yield break;
		}

		Debug.Log("SHOW - " + gameObject.name);

		gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();

		isShown = true;

		if (isPopup) {
			yield return GUI2D.Instance.StartCoroutine(ShowPopup());
		} else {
			yield return GUI2D.Instance.StartCoroutine(AnimIn());
		}
	}

	IEnumerator ShowPopup() {
		Debug.Log("SHOW POPUP - " + gameObject.name);

		// The object is activated one frame after Show deactivated it.
		yield return 0;
		gameObject.SetActive(true);

		Vector3 pos = transform.localPosition;
		pos.y = 0;
		transform.localPosition = pos;

		if (anim != null) {
			anim.Play("GUI_Popup_Show");
			// The wait uses the length of the default clip, not necessarily the length of the clip
			// that is playing.
			yield return new WaitForSeconds(anim.clip.length);
		}
	}

	public IEnumerator Hide() {
		Debug.Log("HIDE - " + gameObject.name);

		// A GUI that was never shown is simply deactivated and skips the hide animation.
		if (isShown==false) {
			gameObject.SetActive(false);
			yield break;
		}

		// The object has to be active for the hide animation or slide to run.
		gameObject.SetActive(true);

		if (isPopup) {
			yield return GUI2D.Instance.StartCoroutine(HidePopup());
		} else {
			yield return GUI2D.Instance.StartCoroutine(AnimOut());
		}

		if (goBtnBlack != null) {
			goBtnBlack.transform.parent = transform;
		}

		gameObject.SetActive(false);

		isShown = false;
	}

	IEnumerator HidePopup() {
		Debug.Log("HIDE POPUP - " + gameObject.name);
		if (anim != null) {
			anim.Play("GUI_Popup_Hide");
			yield return new WaitForSeconds(anim.clip.length);
		}
	}

	public virtual IEnumerator AnimIn() {
		isAnimating = true;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);

		if (animComponentMiddle != null) {
			// The parts are parked far below first so they don't appear at their resting spot
			// before the first tween frame.
			animComponentMiddle.transform.localPosition = Vector3.down * 10000;
			animComponentMiddle.gameObject.SetActive(true);
		}
			

		if (animComponentBottom != null) {
			animComponentBottom.transform.localPosition = Vector3.down * 10000;
			animComponentBottom.gameObject.SetActive(true);
		}

		float t = 0;
		while (t<1) 
		{
			// At 3 per second the slide-in takes about a third of a second. AnimOut uses 4, which
			// is about a quarter second.
			t += Time.deltaTime * 3f;

			if (animComponentMiddle != null) {
				middlePos.x = Util.Sinerp(middleFrom, middleTo, Mathf.Clamp01(t));
				animComponentMiddle.localPosition = middlePos;
			}

			if (animComponentBottom != null) {
				bottomPos.y = Util.Sinerp(bottomFrom, bottomTo, Mathf.Clamp01(t));
				animComponentBottom.localPosition = bottomPos;
			}

			yield return 0;
		}



		// The end values are written directly so the parts settle exactly where Start recorded
		// them.
		if (animComponentMiddle != null) {
			middlePos.x = middleTo;
			animComponentMiddle.localPosition = middlePos;
		}

		if (animComponentBottom != null) {
			bottomPos.y = bottomTo;
			animComponentBottom.localPosition = bottomPos;
		}

	}

	public virtual IEnumerator AnimOut() {
		isAnimating = false;

		Debug.Log("ANIM OUT - " + gameObject.name);
		float t = 0;
		while (t<1) {
			t += Time.deltaTime * 4f;

			if (animComponentMiddle != null) {
				// The middle part slides back out to the same +2000 x offset it entered from.
				middlePos.x = Util.Sinerp(middleTo, middleFrom2, Mathf.Clamp01(t));
				animComponentMiddle.localPosition = middlePos;
			}

			if (animComponentBottom != null) {
				bottomPos.y = Util.Sinerp(bottomTo, bottomFrom, Mathf.Clamp01(t));
				animComponentBottom.localPosition = bottomPos;
			}

			yield return 0;
		}

		if (animComponentMiddle != null) {
			animComponentMiddle.gameObject.SetActive(false);
		}

		if (animComponentBottom != null) {
			animComponentBottom.gameObject.SetActive(false);
		}

	}

	public virtual void OnGUILayoutChanged()
	{

	}

	protected virtual void OnDestroy() {
	}

	protected virtual bool IsEscEnabled() {
		// Escape only works while the GUI is shown, and overrides can restrict it further.
		return isShown;
	}






}
