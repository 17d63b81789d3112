/*
 * Shows and pays the reward for reaching a new mission level. Init fills the labels from the level
 * below User.MissionLevel and at once credits lives, cash and skill points, basic or premium by
 * User.HasPremiumIAP, then saves. Continue or escape moves on through GUI2D's next navigation. A
 * share pays a bonus through the callback stored in Game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionLevelUpGUI : GUI_Base 
{
    #region Public
    [Space(20)]
    public Transform rewardRefill;
    public Transform rewardCash;
    public Transform rewardBike;
    public Transform rewardSkillpoints;

    [Space(10)]
    public TextMesh txt_level;
    public TextMesh txt_cashRewardFB;

    [Header("Basic Reward")]
    public GameObject goBasicRewardSelected;
    public TextMesh txt_energyReward;
    public TextMesh txt_cashReward;
    public TextMesh txt_skillPointReward;
    
    [Header("Premium Reward")]
    public GameObject goPremiumRewardSelected;
    public TextMesh txt_cashRewardPremium;
    public TextMesh txt_skillPointRewardPremium;

    [Space(10)]
    public Transform btnContinue;
    public Transform btnFacebook;
    #endregion

    #region Private
    /// <summary>
    /// Set by Init and read again by OnShared for the share bonus, so Init must run first.
    /// </summary>
    MissionSystem.Level missionLevel;
    #endregion

    /// <summary>
    /// Each call credits the reward again, so it must run once per level-up. With User.MissionLevel
    /// at 4, the rewards are those of level 3 and the header reads 5.
    /// </summary>
    public void Init()
    {
        int missionLevelProgress = User.MissionLevel;
        missionLevel = MissionSystem.GetLevel(missionLevelProgress - 1);
        BikeData bikeUnlockedOnLevel = User.GetBikeUnlockedOnLevel(missionLevelProgress);

        txt_level.text = (missionLevelProgress + 1) + string.Empty;

        txt_energyReward.SetText("+3", true);

        txt_cashReward.SetText("$" + Util.FormatCash(missionLevel.cashReward), true);
        // Half the basic cash with integer division, so 1501 shows +$750.
        txt_cashRewardFB.SetText("+$" + Util.FormatCash(missionLevel.cashReward / 2), true);
        txt_skillPointReward.SetText("+" + missionLevel.skillPointReward, true);

        txt_cashRewardPremium.SetText("$" + Util.FormatCash(missionLevel.cashRewardPremium), true);
        txt_skillPointRewardPremium.SetText("+" + missionLevel.skillPointRewardPremium, true);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Level_Up);

        if ( User.HasPremiumIAP )
        {
            goPremiumRewardSelected.SetActive(true);
            goBasicRewardSelected.SetActive(false);

            // Premium players get their lives fully recharged instead of the three lives that the
            // basic "+3" label shows.
            User.FullRechargeLives();
            User.EarnCash(missionLevel.cashRewardPremium);
            SkillTreeManager.skillPointsAvailable += missionLevel.skillPointRewardPremium;
        }
        else
        {
            goPremiumRewardSelected.SetActive(false);
            goBasicRewardSelected.SetActive(true);
            User.AddLives(3, false);
            User.EarnCash(missionLevel.cashReward);
            SkillTreeManager.skillPointsAvailable += missionLevel.skillPointReward;
        }

        User.SaveData();
    }

    void OnShared(eSocialAdapter adapter)
    {
        // Sharing pays half the basic cash reward, with integer division, whatever tier the player
        // has, as the FB label shows.
        User.EarnCash(missionLevel.cashReward / 2);
        GUI2D.Instance.HandleNavigationNext(this);
    }

    protected override void Update()
    {
        base.Update();

        // Separate ifs check the two buttons, and a tap can match at most one of them.
        if ( GUI2D.Instance.tappedObject != null )
        {
            if ( GUI2D.Instance.tappedObject == btnContinue )
            {
                GUI2D.Instance.StartCoroutine( OnButtonCloseIE() );
            }
            if ( GUI2D.Instance.tappedObject == btnFacebook )
            {
                GUI2D.Instance.StartCoroutine( OnButtonFacebookIE() );
            }
        }
    }

    public override IEnumerator Show()
    {
        gameObject.SetActive(false);

        var pos = transform.position;
        pos.y = 10000;
        transform.position = pos;

        OnEscapePressed = 
            delegate
            {
                return OnButtonCloseIE();
            };

        yield return GUI2D.Instance.StartCoroutine( base.Show() );
    }

    IEnumerator OnButtonCloseIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        
        GUI2D.Instance.HandleNavigationNext(this);

        yield break;
    }

    /// <summary>
    /// Hides the button so that a share starts once per screen, and stores OnShared in
    /// Game.LastShareAction for the result. The picture is chosen at random from Game.links, and
    /// the text uses the displayed level.
    /// </summary>
    IEnumerator OnButtonFacebookIE()
    {
        btnFacebook.gameObject.SetActive(false);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("contentUrl", "http://download.example/applink.htm");
        args.Add("contentTitle", "Highway Traffic Rider");
        args.Add("contentDescription", "I've just reached Lvl " + txt_level.text);
        args.Add("photoUrl", Game.links[Random.Range(0, Game.links.Count)]);

        Game.LastShareAction = OnShared;

        PluginManager.social.Share(eSocialAdapter.Facebook, args);

        yield break;
    }
}
