/*
 * Asks a yes-or-no question that chooses between two play modes. Init stores the two callbacks and
 * localises the button captions. Update starts the Yes or No handler when its button is tapped,
 * and Escape runs the No handler. Each handler shines its button, runs its callback, plays the
 * click sound and closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeGUI : GUI_Base
{
    [Space(20)]
    public Transform btn_yes;
    public Transform btn_no;
    public TextMesh txt_desc;
    public GameObject[] goTypes;
    public TextMesh txt_no;
    public TextMesh txt_yes;
    System.Action oneWay;
    System.Action twoWay;
    public void Init(System.Action PlayOnOneWay, System.Action PlayOnTwoWay)
    {
        oneWay = PlayOnOneWay;
        twoWay = PlayOnTwoWay;
        
        txt_no.SetText(Localization.Localize("BUTTON_no"));
        txt_yes.SetText(Localization.Localize("BUTTON_yes"));
    }

    protected override void Update()
    {
        base.Update();
        if (GUI2D.Instance.tappedObject != null)
        {
            if (GUI2D.Instance.tappedObject == btn_no)
            {
                GUI2D.Instance.StartCoroutine(OnButtonNoIE());
            }

            if (GUI2D.Instance.tappedObject == btn_yes)
            {
                GUI2D.Instance.StartCoroutine(OnButtonYesIE());
            }
        }
    }

    /// <summary>
    /// Only the y coordinate is changed, so x and z are kept and the inactive panel sits far above
    /// view until base.Show runs.
    /// </summary>
    public IEnumerator Show()
    {
        gameObject.SetActive(false);
        Vector3 pos = transform.position;
        pos.y = 10000.0f;
        transform.position = pos;//move outside

        OnEscapePressed = this.OnButtonNoIE;
        yield return GUI2D.Instance.StartCoroutine(base.Show());
    }


    IEnumerator OnButtonYesIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_yes);

        // Yes runs the two-way callback and No runs the one-way callback, and in both handlers the
        // callback runs before the popup closes.
        twoWay();

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ClosePopupGUI());
    }

    IEnumerator OnButtonNoIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_no);
        
        oneWay();

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ClosePopupGUI());
    }
}
