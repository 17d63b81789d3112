/*
 * Draws the mission level header: the 1-based level number, the basic and premium rewards with the
 * player's tier marked, and a progress ring whose material alpha and lens position follow a value
 * from 0 to 1. The two Set methods read the before-match or current level from MissionSystem, and
 * AnimateProgress moves the ring between two values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionLevelInfo : MonoBehaviour 
{

    #region Public
    public TextMesh txt_level;
    public MeshRenderer rend_progress;
    public Transform progress_lens;
    public TextMesh txt_reward;
    public TextMesh txt_reward_premium;

    public GameObject goRewardSelected;
    public GameObject goRewardPremiumSelected;
    #endregion

    #region Private
    float newProgress;
    /// <summary>
    /// AnimateProgress adds 0.3 per second to t, so a run lasts about 3.3 seconds.
    /// </summary>
    const float SPEED = 0.3f;
    #endregion

    public void SetToBeforeMatch()
    {
        txt_level.text = (MissionSystem.levelBeforeMatch + 1) + string.Empty;
        SetReward(MissionSystem.GetLevel(MissionSystem.levelBeforeMatch));
        SetProgress(MissionSystem.progressBeforeMatch);
    }

    public void SetToAfterMatch()
    {
        txt_level.text = (User.MissionLevel + 1) + string.Empty;
        SetReward(MissionSystem.GetActualLevel());
        SetProgress(MissionSystem.GetActualLevelProgress());
    }

    void SetReward(MissionSystem.Level level)
    {
        string txt = string.Empty;

        // Skill points are added only when above zero, giving the cash text followed by " + 2 SP".
        txt += "$" + Util.FormatCash(level.cashReward);
        if (level.skillPointReward > 0)
            txt += " + " + level.skillPointReward + " SP";

        txt_reward.SetText(txt, true);

        txt = string.Empty;

        txt += "$" + Util.FormatCash(level.cashRewardPremium);
        if (level.skillPointRewardPremium > 0)
            txt += " + " + level.skillPointRewardPremium + " SP";

        txt_reward_premium.SetText(txt, true);

        goRewardSelected.SetActive(!User.HasPremiumIAP);
        goRewardPremiumSelected.SetActive(User.HasPremiumIAP);
    }

    public IEnumerator AnimateProgress(float from, float to)
    {
        float t = 0;
        while ( t < 1 )
        {
            t += SPEED * Time.deltaTime;
            var p = Util.Sinerp(from, to, t);

            SetProgress(p);

            yield return 0;
        }
    }

    void SetProgress(float progress)
    {
        // The alpha is 1 minus progress, so progress 0.25 gives 0.75.
        rend_progress.material.SetFloat("_Alpha", 1f - progress);

        float radius = 92;
        // The lens turns from the top on a circle of radius 92 around a point 20 left of and 12
        // below the ring. At progress 0.25 the offset is (-92, 0), so the lens lands 112 left and
        // 12 below.
        Vector3 offset = Quaternion.Euler(0, 0, 360 * progress) * Vector3.up * radius;

        var progressPosition = rend_progress.transform.localPosition;
        progressPosition.x -= 20;
        progressPosition.y -= 12;

        var lensOffset = progress_lens.localPosition;
        lensOffset.x = progressPosition.x + offset.x;
        lensOffset.y = progressPosition.y + offset.y;
        progress_lens.localPosition = lensOffset;
    }
}
