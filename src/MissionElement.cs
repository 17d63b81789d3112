/*
 * A row of the mission list that shows one mission's title, progress bar, completion state and
 * skip button, before and after a match. SetToBeforeMatch or SetToAfterMatch must run first,
 * because they store the mission that SetProgress and Animate use to format values. Animate then
 * moves the bar from an old value to a new one.
 */
using UnityEngine;
using System.Collections;

public class MissionElement : MonoBehaviour {

	public GameObject goInProgress;
	public GameObject goCompleted;
	public TextMesh txt_title;
	public TextMesh txt_progress;
	public TextMesh txt_progress_max;
	public Transform btn_skip;
	public TextMesh txt_skip_price;
	
	public Progressbar pb_progress;
	public Transform pb_progress_lens;
	
	private const float SPEED = 1f;
	
	/// <summary>
	/// Set by both SetTo* methods; Animate and SetProgress read it without a null check.
	/// </summary>
	private MissionSystem.Mission mission;
	
	private int titleWidth = 500; // px width
	private int titleHeight = 60; // px height
	private float maxCharSize = 4.7f; // unityunits height
	
	public void SetToBeforeMatch(MissionSystem.Mission mission, int idx)
	{
		this.mission = mission;
		
		// Uses the pre-match snapshot from MissionSystem, so a mission that completes only during
		// this match still shows as in progress here.
		bool alreadyFinished = MissionSystem.IsMissionFinishedBeforeMatch(MissionSystem.levelBeforeMatch, idx);
		goInProgress.SetActive(!alreadyFinished);
		goCompleted.SetActive(alreadyFinished);
		
		txt_title.SetText(mission.ToString());
		
		// The skip button stays hidden before the match; SetToAfterMatch and Animate decide later
		// whether to show it.
		btn_skip.gameObject.SetActive(false);
		
		txt_skip_price.SetText("$" + Util.FormatCash(MissionSystem.GetSkipPrice(MissionSystem.levelBeforeMatch)));
		
		SetProgress(MissionSystem.missionParamsBeforeMatch[idx], mission.paramReach, false);
		
		Debug.Log ("BEFORE MATCH - " + mission.ToString() + " " + MissionSystem.missionParamsBeforeMatch[idx]);
	}
	
	/// <summary>
	/// isCompletedNow marks a completion that happened in this match. Only that case plays the
	/// effect; the skill-tree reward is paid by MissionSystem when the mission completes.
	/// </summary>
	public void SetToAfterMatch(MissionSystem.Mission mission, float progress, bool isCompleted, bool isCompletedNow)
	{
		this.mission = mission;
		
		Debug.Log ("SET AFTER - " + mission.ToString() + " " + (isCompleted && isCompletedNow));
		
		if(isCompleted && isCompletedNow)
		{
			PlayEffect();
		}
		
		goInProgress.SetActive(!isCompleted);
		goCompleted.SetActive(isCompleted);
		
		txt_title.SetText(mission.ToString());
		
		SetProgress(progress, mission.paramReach, false);
		
		txt_skip_price.SetText("$" + Util.FormatCash(MissionSystem.GetSkipPrice(User.MissionLevel)));
		
		// A nomission slot never gets a skip button.
		btn_skip.gameObject.SetActive(mission.type != MissionSystem.Mission.eType.nomission);
	}
	
	public void PlayEffect()
	{
		// Comparing this to null uses Unity's destroyed-object check, so a call on a destroyed row
		// does nothing.
		if(this == null || this.gameObject == null) return;
		
		Animation anim = this.GetComponent<Animation>();
		if(anim == null) return;
		
		anim.Play();
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Menu_Mission_Complete_01);
	}
	
	/// <summary>
	/// Runs on Time.deltaTime, so unlike GUIAnimation it follows Time.timeScale. With SPEED 1 the
	/// bar fills in about one second.
	/// </summary>
	public IEnumerator Animate(float progressFrom, float progressTo, float maxProgress)
	{
		if(Mathf.Approximately(progressFrom, progressTo))
		{
			// When there is no change to show, the skip button is offered only while the mission
			// is still short of its target.
			if(progressTo < maxProgress && btn_skip != null)
			{
				btn_skip.gameObject.SetActive(mission.type != MissionSystem.Mission.eType.nomission);
			}
			
			yield break;
		}
		
		// The skip button is hidden while the bar moves and shown again when it stops.
		btn_skip.gameObject.SetActive(false);
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Progress_01, 11);
		
		float t = 0f;
		while(t < 1f)
		{
			t += SPEED * Time.deltaTime;
			float p = Mathf.Lerp(progressFrom, progressTo, t);
			SetProgress(p, maxProgress, true);
			yield return 0;
		}
		
		btn_skip.gameObject.SetActive(mission.type != MissionSystem.Mission.eType.nomission);
	}
	
	private void SetProgress(float progress, float maxProgress, bool isAnimating)
	{
		txt_progress.SetText(mission.ToStringParam(progress));
		txt_progress_max.SetText(mission.ToStringParam(maxProgress));
		
		pb_progress.SetProgress(progress / maxProgress);
		
		Vector3 localPosTemp = pb_progress_lens.localPosition;
		if(progress > 0)
		{
			// The lens marker slides from -280 to 280 along the bar, then gets a 20-unit offset,
			// so at half progress it sits at x = 20.
			localPosTemp.x = Mathf.Lerp(-280f, 280f, progress / maxProgress);
		}
		else
		{
			// With no progress the lens moves to x = 10000, far past the bar, which takes it out
			// of view.
			localPosTemp.x = 10000f;
		}
		pb_progress_lens.localPosition = localPosTemp + Vector3.right * 20f;
	}
	
	public void DisableSkip()
	{
		btn_skip.gameObject.SetActive(false);
	}
}
