/*
 * Runs the mission screen, which lists the missions of a mission level with its progress and shows
 * how a match changed them. The caller first uses Init(bool, int, id) to store whether to animate
 * and which buttons apply. Show then lays the rows out through the parameterless Init, shows the
 * panel and runs Actualize, which animates from MissionSystem's before-match values to the current
 * ones. When MissionSystem.needToHandleLevelUp is set, Actualize finishes the old level's rows and
 * hands over to the level-up screen. Update polls GUI2D's tapped object each frame, and a paid
 * skip reruns Actualize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionGUI : GUI_Base 
{

    #region Public

    [Space(20)]
    public MissionElement[] missions;
    public MissionLevelInfo levelInfo;

    [Space(20)]
    public Transform btn_next;
    public Transform btn_back;

    [Space(20)]
    public Transform goBottom;
    #endregion

    #region Private

    bool needAnim;
    /// <summary>
    /// Picks the buttons: 0 shows only back, 1 shows only next and only once Show has finished, and
    /// 2 shows both from the start.
    /// </summary>
    int type;

    #endregion

    /// <summary>
    /// Must run before Show, because the parameterless Init, Actualize and Show read needAnim and
    /// type. It also makes id the top bar's active screen, switches to menu music and stops ambient
    /// sound and, if a bike exists, its sound.
    /// </summary>
    public void Init(bool needAnim, int type, GUI2D.eID id)
    {
        TopBarGUI.activeGUIID = id;

        this.needAnim = needAnim;
        this.type = type;

        btn_back.gameObject.SetActive(type == 0 || type == 2);
        btn_next.gameObject.SetActive(type == 2);

        SoundManager.Instance.PlayMusic(true);
        SoundManager.Instance.StopAmbient();

        if (BikeController.Instance != null)
            BikeController.Instance.SoundStop(true);
    }

    protected override void Update()
    {
        base.Update();

        // Taps are matched in order, and a tap that is neither of the first two skip buttons reads
        // missions[2], so at least three rows are needed.
        if ( GUI2D.Instance.tappedObject != null )
        {
            if ( GUI2D.Instance.tappedObject == missions[0].btn_skip )
            {
                OnBtnSkip(0);
            }
            else if ( GUI2D.Instance.tappedObject == missions[1].btn_skip )
            {
                OnBtnSkip(1);
            }
            else if ( GUI2D.Instance.tappedObject == missions[2].btn_skip )
            {
                OnBtnSkip(2);
            }
            else if ( GUI2D.Instance.tappedObject == btn_next )
            {
                OnBtnNext();
            }
            else if ( GUI2D.Instance.tappedObject == btn_back )
            {
                StartCoroutine(OnBtnClose());
            }
        }
    }

    /// <summary>
    /// With needAnim, rows and level info show the before-match level and values so that Actualize
    /// can animate forward. Without it they show the current state at once, and the bottom panel
    /// slides in now.
    /// </summary>
    public void Init()
    {
        // Parks the bottom panel far below, so that AnimateBottom, which only runs while y is
        // negative, can slide it in later.
        var goBottomPosition = goBottom.localPosition;
        goBottomPosition.y = -10000;
        goBottom.localPosition = goBottomPosition;

        if (needAnim)
        {
            levelInfo.SetToBeforeMatch();

            var level = MissionSystem.GetLevel(MissionSystem.levelBeforeMatch);
            for (int i = 0; i < missions.Length; ++i )
            {
                if ( i < level.missions.Count )
                {
                    missions[i].gameObject.SetActive( true );
                    missions[i].SetToBeforeMatch( level.missions[i], i );
                }
                else
                {
                    missions[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            levelInfo.SetToAfterMatch();

            var level = MissionSystem.GetActualLevel();
            for (int i = 0; i < missions.Length; ++i)
            {
                if (i < level.missions.Count)
                {
                    missions[i].gameObject.SetActive(true);
                    missions[i].SetToAfterMatch(level.missions[i],
                        MissionSystem.missionParams[i], MissionSystem.IsMissionFinished(i), false);
                }
                else
                {
                    missions[i].gameObject.SetActive(false);
                }
            }

            GUI2D.Instance.StartCoroutine(AnimateBottom());
        }
    }

    /// <summary>
    /// Moves goBottom from -300 to 0 with Util.Sinerp, as t grows by twice the frame time, so a run
    /// takes about half a second. A panel already at 0 or above is left alone, so a second start
    /// after the first has finished does nothing.
    /// </summary>
    IEnumerator AnimateBottom()
    {
        Vector3 p = goBottom.localPosition;
        if ( p.y >= 0 )
            yield break;

        float t = 0;
        while ( t < 1 )
        {
            t += Time.deltaTime * 2;
            p.y = Util.Sinerp(-300, -0, Mathf.Clamp01(t));

            // The coroutine runs on GUI2D and can outlive this screen, so the panel is only
            // written while it still exists.
            if ( goBottom != null )
                goBottom.localPosition = p;

            yield return 0;
        }
    }

    /// <summary>
    /// Waits half a second and plays one of two animations. It then always shows the current
    /// level's rows with their present values and slides in the bottom panel.
    /// </summary>
    IEnumerator Actualize()
    {
        yield return new WaitForSeconds(0.5f);

        // On a level-up, the ring runs from its before-match value to full while, one after
        // another, each old-level row not finished before the match animates to its target and is
        // then shown finished.
        if (MissionSystem.needToHandleLevelUp)
        {
            StartCoroutine(levelInfo.AnimateProgress(MissionSystem.progressBeforeMatch, 1));

            var level = MissionSystem.GetLevel(MissionSystem.levelBeforeMatch);
            for (int i = 0; i < missions.Length; ++i)
            {
                if (i < level.missions.Count)
                {
                    missions[i].gameObject.SetActive(true);

                    if ( !MissionSystem.IsMissionFinishedBeforeMatch(MissionSystem.levelBeforeMatch, i))
                    {
                        yield return StartCoroutine(
                            missions[i].Animate(
                                MissionSystem.missionParamsBeforeMatch[i],
                                level.missions[i].paramReach,
                                level.missions[i].paramReach ));

                        missions[i].SetToAfterMatch(level.missions[i], level.missions[i].paramReach, true, true);
                    }
                        
                }
                else
                {
                    missions[i].gameObject.SetActive(false);
                }
            }

            MissionSystem.needToHandleLevelUp = false;
            GUI2D.Instance.CloseGUI(this);
            // The level-up screen then leads on to the after-level-up results screen when this
            // screen was reached from results, and to the HUD otherwise.
            GUI2D.Instance.OpenGUI(GUI2D.eID.mission_levelup, 
                (continueToMenu == GUI2D.eID.results) ? GUI2D.eID.mission_results_afterLevelUp : GUI2D.eID.hud, 
                GUI2D.eID.none);
        }
        else if (needAnim)
        {
            // Without a level-up, the ring animates to the current progress while each row in turn
            // counts from its before-match value to its current one, measured against its target.
            StartCoroutine(levelInfo.AnimateProgress(MissionSystem.progressBeforeMatch, MissionSystem.GetActualLevelProgress()));

            var level = MissionSystem.GetActualLevel();
            for (int i = 0; i < missions.Length; ++i)
            {
                if (i < level.missions.Count)
                {
                    missions[i].gameObject.SetActive(true);
                    yield return StartCoroutine(
                        missions[i].Animate(MissionSystem.missionParamsBeforeMatch[i],
                            MissionSystem.missionParams[i],
                            level.missions[i].paramReach));
                    // The last argument is true when the mission was not yet finished before the
                    // match at the current level.
                    missions[i].SetToAfterMatch(level.missions[i], MissionSystem.missionParams[i], 
                        MissionSystem.IsMissionFinished(i), !MissionSystem.IsMissionFinishedBeforeMatch(User.MissionLevel, i));
                }
                else
                {
                    missions[i].gameObject.SetActive(false);
                }
            }

        }

        GUI2D.Instance.StartCoroutine(AnimateBottom());

        levelInfo.SetToAfterMatch();

        var lv = MissionSystem.GetActualLevel();
        for (int i = 0; i < missions.Length; ++i)
        {
            if (i < lv.missions.Count)
            {
                missions[i].gameObject.SetActive(true);
                missions[i].SetToAfterMatch(lv.missions[i],
                        MissionSystem.missionParams[i], MissionSystem.IsMissionFinished(i), false);
            }
            else
            {
                missions[i].gameObject.SetActive(false);
            }
        }
            
        MissionSystem.needToHandleLevelUp = false;
    }

    /// <summary>
    /// Hides the panel and moves it far along x before laying it out, then waits for base.Show and
    /// Actualize before it sets the next button.
    /// </summary>
    public override IEnumerator Show()
    {
        gameObject.SetActive(false);

        var pos = transform.position;
        pos.x = 10000;
        transform.position = pos;

        Init();

        // Escape closes the screen only when back is visible, that is for types 0 and 2.
        if (btn_back.gameObject.activeSelf)
        {
            OnEscapePressed = 
                delegate
                {
                    return OnBtnClose();
                };
        }

        yield return GUI2D.Instance.StartCoroutine( base.Show() );

        yield return StartCoroutine( Actualize() );

        btn_next.gameObject.SetActive(type == 1 || type == 2);
    }

    /// <summary>
    /// Asks the player to confirm skipping row idx at the price for User.MissionLevel, and
    /// MissionSystem.SkipMission decides the outcome. On success the skip is logged,
    /// MissionSystem.OnMatchFinished runs only when GUI2D has no HUD, and Actualize replays the
    /// changes on GUI2D. On failure a second prompt offers to leave for the shop.
    /// </summary>
    void OnBtnSkip(int idx)
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(missions[idx].btn_skip);

        GUI2D.Instance.StartCoroutine( 
            GUI2D.Instance.ShowYesNoGUI(
                string.Format(
                        Localization.Localize("POPUP_skip_mission"),
                        Util.FormatCash(MissionSystem.GetSkipPrice(User.MissionLevel))),
                        Localization.Localize("BUTTON_skip"),
                        Localization.Localize("BUTTON_cancel"),
                        delegate 
                        {
                            if (MissionSystem.SkipMission(idx))
                            {
                                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                                // For example, level 3 and row 1 give "3_1".
                                eventParams.Add("Level_Idx", User.MissionLevel.ToString() + "_" + idx.ToString());

                                PluginManager.analytics.TrackEvent(eEvent.SkipMission, eventParams);

                                if (GUI2D.Instance.GetHUD() == null)
                                    MissionSystem.OnMatchFinished();

                                // On a level-up the effect is left to Actualize, which plays it
                                // before it closes this screen.
                                if (!MissionSystem.needToHandleLevelUp)
                                    missions[idx].PlayEffect();

                                GUI2D.Instance.StartCoroutine(Actualize());
                            }
                            else
                            {
                                GUI2D.Instance.StartCoroutine( GUI2D.Instance.ShowYesNoGUI(
                                    Localization.Localize("POPUP_not_enough_money"),
                                    Localization.Localize("BUTTON_yes"),
                                    Localization.Localize("BUTTON_no"),
                                    delegate
                                    {
                                        GUI2D.Instance.CloseGUI(this);
                                        // The shop returns to the results screen or to the mission
                                        // list, matching where this screen was opened from.
                                        GUI2D.Instance.OpenGUI(GUI2D.eID.shop,
                                            (continueToMenu == GUI2D.eID.results) ? GUI2D.eID.results : GUI2D.eID.mission,
                                            GUI2D.eID.none);
                                    },
                                    null ));
                            }
                        },
                        null ));
    }

    void OnBtnNext()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        GUI2D.Instance.HandleNavigationNext(this);
    }

    /// <summary>
    /// It is an iterator so that it can serve as the escape handler, which returns an IEnumerator,
    /// and it ends at once.
    /// </summary>
    IEnumerator OnBtnClose()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

        GUI2D.Instance.HandleNavigationBack(this);

        yield break;
    }
}
