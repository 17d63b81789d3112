/*
 * Fills one skill card from SkillTreeManager on Awake and on each Refresh call: title, points
 * spent out of the maximum, a lock overlay and the current value. A skill with no entry in
 * skillPoints counts as 0 points.
 */
using UnityEngine;

public class SkillCard : MonoBehaviour
{
	public SkillTreeManager.Skill.eType type;

	public GameObject go;
	public Transform btn;
	public TextMesh txt_title;
	public TextMesh txt_value;

	public GameObject go_locked;
	public TextMesh txt_locked;
	public Progressbar progress;

	public TextMesh txt_progress;
	public MeshRenderer rend_icon;

	public void Awake()
	{
		Refresh();
	}

	public void Refresh()
	{
		SkillTreeManager.Skill mySkill = SkillTreeManager.Instance.GetSkill(type);
		txt_title.SetText(mySkill.title);

		// progress
		int myPoints = SkillTreeManager.skillPoints.ContainsKey(mySkill.type) ? SkillTreeManager.skillPoints[mySkill.type] : 0;
		int ptsMax = mySkill.MaxPoints;
		txt_progress.SetText(myPoints + " / " + ptsMax);
		progress.SetProgress((float)myPoints / (float)ptsMax);

		// parent unlocked
		int ptsNeeded = 0;
		if (mySkill.parent != SkillTreeManager.Skill.eType.none)
		{
			// Each parent needs pointsReq points. The overlay shows the larger shortfall, or 999
			// when a parent has no entry. With pointsReq 5 and 3 parent points it shows 2 more; 7
			// points gives -2, which the max with 0 turns into unlocked.
			int parentPointsLeft = SkillTreeManager.skillPoints.ContainsKey(mySkill.parent) ? mySkill.pointsReq - SkillTreeManager.skillPoints[mySkill.parent] : 999;
			ptsNeeded = Mathf.Max(ptsNeeded, parentPointsLeft);
		}
		if (mySkill.parent2 != SkillTreeManager.Skill.eType.none)
		{
			int parentPointsLeft = SkillTreeManager.skillPoints.ContainsKey(mySkill.parent2) ? mySkill.pointsReq - SkillTreeManager.skillPoints[mySkill.parent2] : 999;
			ptsNeeded = Mathf.Max(ptsNeeded, parentPointsLeft);
		}
		
		go_locked.SetActive(ptsNeeded != 0);
		if (ptsNeeded == 999)
		{
			txt_locked.SetText("Unlock the previous skill first.");
		}
		else
		{
			txt_locked.SetText(string.Format("Spend {0} more pts on the prev skill.", ptsNeeded));
		}

		if (ptsNeeded != 0)
		{
			txt_value.SetText(string.Empty);
		}
		else if (myPoints > 0)
		{
			float val = SkillTreeManager.Instance.GetVal(mySkill.type);
			if (mySkill.isPercentage) val *= 100f;
			txt_value.SetText(string.Format(mySkill.desc, val));
		}
		else
		{
			txt_value.SetText("-");
		}
	}
}
