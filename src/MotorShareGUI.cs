/*
 * Offers a cash bonus for sharing a newly bought bike. Init sets the bonus and the picture. A
 * successful share pays and closes through the yes path, while a failed share, the no button or
 * escape close without paying. Both paths flash the button, wait 0.15 seconds, play a click and
 * call GUI2D.CloseMotorShareGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MotorShareGUI : GUI_Base 
{
    #region Public
    [Space(20)]
    public Transform btn_no;
    public Transform btn_share;
    #endregion

    #region Private
    string pic;
    public TextMesh txt_desc;
    int cashReward;
    #endregion

    public void Init(string pic)
    {
        // The bonus comes from the level below User.MissionLevel, with the index clamped to 0..100
        // and the cash to 1000..5000, so 800 becomes 1000, 12000 becomes 5000 and 3000 stays.
        MissionSystem.Level level = MissionSystem.GetLevel(Mathf.Clamp(User.MissionLevel - 1, 0, 100));
        cashReward = Mathf.Clamp(level.cashReward, 1000, 5000);
        // The amount is wrapped in a colour tag inside the localized text.
        txt_desc.SetText(string.Format(Localization.Localize("POPUP_share"), "<color=#FF8>$" + cashReward + "</color>"), true);
        this.pic = pic;
    }

    protected override void Update()
    {
        base.Update();

        if ( GUI2D.Instance.tappedObject != null )
        {
            if ( GUI2D.Instance.tappedObject == btn_no )
            {
                GUI2D.Instance.StartCoroutine( OnButtonNoIE() );
            }
            else if ( GUI2D.Instance.tappedObject == btn_share )
            {
                OnFacebookButton();
            }
        }
    }

    public override IEnumerator Show()
    {
        gameObject.SetActive(false);

        var pos = transform.position;
        pos.y = 10000;
        transform.position = pos;

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_PopUp);

        OnEscapePressed = 
            delegate
            {
                return OnButtonNoIE();
            };

        yield return GUI2D.Instance.StartCoroutine( base.Show() );
    }

    IEnumerator OnButtonYesIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_share);

        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseMotorShareGUI());
    }

    IEnumerator OnButtonNoIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_no);

        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

        yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.CloseMotorShareGUI() );
    }

    void OnFacebookButton()
    {
        // Hidden so that a share starts only once, and both result callbacks are stored in Game
        // before it starts.
        btn_share.gameObject.SetActive(false);

        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("contentUrl", "http://download.example/applink.htm");
        args.Add("contentTitle", "Highway Traffic Rider");
        args.Add("contentDescription", "I have just bought a new bike!");
        args.Add("photoUrl", pic);

        Game.LastShareAction = OnFacebookShare;
        Game.LastShareFailedAction = OnFacebookShareFailed; 

        PluginManager.social.Share(eSocialAdapter.Facebook, args);
    }

    /// <summary>
    /// Runs as the share-success callback, paying before the close starts on this component.
    /// </summary>
    void OnFacebookShare(eSocialAdapter adapter)
    {
        User.EarnCash(cashReward);

        StartCoroutine( OnButtonYesIE() );
    }

    void OnFacebookShareFailed(eSocialAdapter adapter, string error)
    {
        StartCoroutine(OnButtonNoIE());
    }
}
