/*
 * Shows the result of a multiplayer race: both finish times, both player panels with winner and
 * cash, and sometimes a fullscreen ad. Show hides the buttons and panels, waits for base.Show and
 * runs Init. It then slides the panels in from opposite sides, shakes them and only then enables
 * the buttons. Play again checks internet and login before going on, back closes every screen and
 * loads the main scene, and the loser's video button pays the winner's cash after a rewarded
 * video.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerResultsGUI : GUI_Base 
{
    #region Public
    [Space(20)]
    public Transform btn_back;
    public Transform btn_play;
    public MultiplayerPlayerInfoGUI playerInfo1;
    public MultiplayerPlayerInfoGUI playerInfo2;

    public TextMesh txt_time1;
    public TextMesh txt_time2;
    /// <summary>
    /// Static, so the count carries over between results screens, and its parity alternates the ad
    /// choice.
    /// </summary>
    public static int adcount = 0;
    #endregion

    #region Private
    int WINNER_CASH;
    #endregion

    void Awake()
    {
        TopBarGUI.activeGUIID = GUI2D.eID.multiplayer_results;
    }

    void Init()
    {
        SoundManager.Instance.PlayMusic(true);

        txt_time1.SetText(string.Empty, true);
        txt_time2.SetText(string.Empty, true);

        txt_time1.SetText( Util.GetFormattedTimeMillisec( GameLogic.Instance.multiplayerResultData.myTime ), true);

        // A rival more than 4 seconds slower gets a count-up at real speed from the player's time
        // plus 4. Times of 60 and 70 count from 64 to 70 over about 6 seconds, while closer times
        // show at once.
        if (GameLogic.Instance.multiplayerResultData.myTime + 4f < GameLogic.Instance.multiplayerResultData.enemyTime )
        {
            StartCoroutine(
                AnimateEnemyTime(
                    GameLogic.Instance.multiplayerResultData.myTime + 4f,
                    GameLogic.Instance.multiplayerResultData.enemyTime));
        }
        else
        {
            txt_time2.SetText( Util.GetFormattedTimeMillisec(GameLogic.Instance.multiplayerResultData.enemyTime), true);
        }

        playerInfo1.Init(MultiplayerVersusGUI.player1);
        playerInfo2.Init(MultiplayerVersusGUI.player2);

        bool localWin = GameLogic.Instance.multiplayerResultData.localWin;
        int winnerCash = GameLogic.Instance.multiplayerResultData.winnerCash;

        // true marks the local player's panel, and the rival's win flag is the opposite.
        playerInfo1.InitResults(true, localWin, winnerCash);
        playerInfo2.InitResults(false, !localWin, winnerCash);

        GhostData.CheckForMaxGhostDatas();

        // After the pre-increment there is no ad when the counter becomes 1, 6, 11 and so on, nor
        // within the first three plays. Otherwise even adcount values prefer a cached ad from the
        // named network.
        if ((++GameLogic.PossibleAdCount % 5 != 1) && (User.PlayCount > 3))
        {
            adcount++;
            if ((adcount % 2) == 0)
            {
                if (PluginManager.ads.HasCachedFullscreenAd(eAdNetwork.Chartboost))
                    PluginManager.ads.ShowFullscreenAd(eAdNetwork.Chartboost);
                else
                    PluginManager.ads.ShowFullscreenAd();
            }
            else
            {
                PluginManager.ads.ShowFullscreenAd();
            }
        }
    }

    /// <summary>
    /// Counts up by frame time, and the last line sets timeTo exactly, since the final step can
    /// pass it.
    /// </summary>
    IEnumerator AnimateEnemyTime(float timeFrom, float timeTo)
    {
        float time = timeFrom;

        while (time < timeTo)
        {
            time += Time.deltaTime;
            txt_time2.SetText( Util.GetFormattedTimeMillisec(time), true);
            yield return 0;
        }

        txt_time2.SetText(Util.GetFormattedTimeMillisec(timeTo), true);
    }

    public override IEnumerator Show()
    {
        btn_play.gameObject.SetActive(false);
        btn_back.gameObject.SetActive(false);

        playerInfo1.gameObject.SetActive(false);
        playerInfo2.gameObject.SetActive(false);

        yield return GUI2D.Instance.StartCoroutine( base.Show() );

        Init();

        yield return new WaitForSeconds(0.5f);

        playerInfo1.gameObject.SetActive(true);
        playerInfo2.gameObject.SetActive(true);

        Vector3 player1_pos = playerInfo1.transform.position;
        Vector3 player2_pos = playerInfo2.transform.position;

        float t = 0;
        float tt = 0;
        // t rises 1.5 per second, and the lerp uses (t + 0.15) squared, clamped. Panels start
        // 0.0225 of the way in and arrive at t 0.85, and the loop ends after about two thirds of a
        // second.
        while ( t < 1 )
        {
            t += Time.deltaTime * 1.5f;
            t = Mathf.Clamp01(t);

            tt = Mathf.Clamp01(t + 0.15f);

            playerInfo1.transform.position = Vector3.Lerp( player1_pos + Vector3.left * 1000, player1_pos, tt * tt );
            playerInfo2.transform.position = Vector3.Lerp( player2_pos + Vector3.right * 1000, player2_pos, tt * tt );

            yield return 0;
        }

        StartCoroutine( GUIAnimation.PlayShake(playerInfo1.gameObject, 5, 10) );
        StartCoroutine( GUIAnimation.PlayShake(playerInfo2.gameObject, 5, 10) );

        yield return new WaitForSeconds(0.5f);

        btn_play.gameObject.SetActive(true);
        btn_back.gameObject.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();

        if ( GUI2D.Instance.tappedObject != null )
        {
            if ( GUI2D.Instance.tappedObject == btn_play )
            {
                GUI2D.Instance.StartCoroutine( OnButtonRestartIE() );
            }
            else if ( GUI2D.Instance.tappedObject == btn_back )
            {
                GUI2D.Instance.StartCoroutine( OnButtonGarageIE() );
            }
            else if ( GUI2D.Instance.tappedObject == playerInfo1.btn_loser_video )
            {
                GUI2D.Instance.StartCoroutine( OnButtonLoserVideoIE() );
            }
        }
    }

    IEnumerator OnButtonRestartIE()
    {
        // The opponent cache is deleted before the checks, so it is gone even when a popup stops
        // the restart.
        MultiplayerVersusGUI.DeleteOpponentCacheFromDisc();

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        if ( Application.internetReachability == NetworkReachability.NotReachable )
        {
            yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")) );
            yield break;
        }

        if ( !PluginManager.social.IsLoggedIn(eSocialAdapter.GooglePlayServices) )
        {
            yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_login_googleplayservices")) );
            yield break;
        }

        GUI2D.Instance.HideTopBarGUI();

        GUI2D.Instance.HandleNavigationNext(this);
    }

    IEnumerator OnButtonGarageIE()
    {
        MultiplayerVersusGUI.DeleteOpponentCacheFromDisc();

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

        yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.CloseAll(true) );

        // Loads the scene by the build index of eScene.main, only after every screen has closed.
        Application.LoadLevel((int)eScene.main);
    }

    IEnumerator OnButtonLoserVideoIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        if ( Application.internetReachability == NetworkReachability.NotReachable )
        {
            yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")) );
        }
        else if ( PluginManager.ads.IsVideoAdAvailable() )
        {
            Game.LastVideoAction = OnVideoCompleted;
            PluginManager.ads.ShowVideoAd();
        }
        else
        {
            yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_novideoad")) );
        }

        // Hidden after any outcome, once any popup has closed, so a video can be tried only once
        // per screen.
        playerInfo1.btn_loser_video.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stored in Game.LastVideoAction, it pays the winner's cash and then yields one frame.
    /// </summary>
    IEnumerator OnVideoCompleted()
    {
        User.EarnCash(GameLogic.Instance.multiplayerResultData.winnerCash);
        yield return 0;
    }
}
