/*
 * Keeps the top bar's cash, bike count, level, level bar and skill-point badge current, refreshing
 * them every half second. Taps on the options, shop and skills buttons start a coroutine on GUI2D
 * that plays a sound and shine, waits for CloseAll, then opens the matching screen. A shared
 * one-second timestamp ignores further taps meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopBarGUI : GUI_Base {
	
	[Space(20)]
    public	Transform	btn_moreCash;
	public	TextMesh	lbl_moreCash;
	
	public	Transform	btn_options;
	public	Transform	btn_missions;
	public	Transform	btn_skills;
	
	public	GameObject	go_skillsBadge;
	public	TextMesh	lbl_skillsBadge;
	
	[Space(10)]
	public	TextMesh	txt_bikeCount;
	public	TextMesh	txt_cash;
	
	[Space(10)]
	public	TextMesh	lbl_levelTitle;
	public	TextMesh	txt_level;
	public	Progressbar	pb_level;
	
	/// <summary>
	/// Static, so the one-second tap lock is shared by every TopBarGUI instance.
	/// </summary>
	private static	float	lastTapTime;
	public  static	GUI2D.eID	activeGUIID;
	
	/// <summary>
	/// Static, so a new top bar continues from the last value any instance showed. A value of 0
	/// means none yet, and the next refresh then snaps instead of animating.
	/// </summary>
	private static float lastSavedLevelProgress = 0;
	/// <summary>
	/// Starts at 0, so the first Update refreshes immediately.
	/// </summary>
	private	float tt = 0;
	
	private	void	RefreshGUI () {
		tt -= Time.deltaTime;
		if (tt > 0) return;
		tt = 0.5f;	// update stats 2 times a sec only
		
		txt_cash.SetText("$" + Util.FormatCash(User.Cash), true);
		txt_bikeCount.SetText(string.Format(Localization.Localize("TOPBAR_own_bike"), User.GetBikesOwned(), User.GetBikesMax()), true);
		// Shows MissionLevel + 1, so a stored 0 reads as 1.
		txt_level.SetText((User.MissionLevel + 1) + "", true);

        // update level bar:  instead of jumping from full to empty we smoothly interpolate from last progress value
        // if the last progress value is lower than the current one
        // otherwise we just set it
        float targetLevelBarValue = MissionSystem.GetActualLevelProgress();
        // Example: last 0.4 and target 0.7 animates at speed 1.
        if (lastSavedLevelProgress > 0 && lastSavedLevelProgress < targetLevelBarValue)
        {
            pb_level.SetProgress(lastSavedLevelProgress, targetLevelBarValue, 1.0f);
        }
        else
        {
            pb_level.SetProgress(targetLevelBarValue);
        }        
        lastSavedLevelProgress = targetLevelBarValue;

		go_skillsBadge.SetActive(SkillTreeManager.skillPointsAvailable > 0);
		lbl_skillsBadge.SetText(SkillTreeManager.skillPointsAvailable + "", true);
		
	}
	
	public	void	RefreshLocalization () {
		lbl_moreCash.GetComponent<GUI_TextMesh>().Start();
		lbl_levelTitle.GetComponent<GUI_TextMesh>().Start();
	}
	
    protected override void Update() {
		base.Update();
		
		RefreshGUI();
		
        // The timestamp is set when a tap is accepted, before the coroutine checks anything, so
        // even a tap that opens nothing blocks the buttons for a second.
        if (Time.time - lastTapTime < 1.0f)
        {
            return;
        }

    	// The coroutines run on GUI2D rather than on this component.
    	if (GUI2D.Instance.tappedObject != null) {
			if (GUI2D.Instance.tappedObject == btn_skills) {
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonSkillsIE());
			} else if (GUI2D.Instance.tappedObject == btn_moreCash) {
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonMoreCashIE());
			} else if (GUI2D.Instance.tappedObject == btn_options) {
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonOptionsIE());
			} else if (GUI2D.Instance.tappedObject == btn_missions) {
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonMissionsIE());
			}
		}
    }
	
	/// <summary>
	/// Does nothing, not even the sound, if an OptionsGUI is already in GUI2D's guis list.
	/// Otherwise OpenGUI runs only after the CloseAll coroutine has finished.
	/// </summary>
	private	IEnumerator OnButtonOptionsIE () {
		if (GUI2D.Instance.guis.Exists(g => g is OptionsGUI)) {
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_options);
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));
		GUI2D.Instance.OpenGUI(GUI2D.eID.options, activeGUIID);
	}
	
	private	IEnumerator OnButtonMoreCashIE () {
		// Same sequence as the options button, guarded by ShopGUI.
		if (GUI2D.Instance.guis.Exists(g => g is ShopGUI)) {
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_moreCash);
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));
		GUI2D.Instance.OpenGUI(GUI2D.eID.shop, activeGUIID);
	}
	
	private	IEnumerator OnButtonSkillsIE () {
		if (GUI2D.Instance.guis.Exists(g => g is SkillTreeGUI)) {
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_skills);
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));
		GUI2D.Instance.OpenGUI(GUI2D.eID.skilltree, activeGUIID);
	}
	
	private	IEnumerator OnButtonMissionsIE () {
		yield break;
	}
	
}
