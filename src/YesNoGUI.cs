/*
 * Two-button confirmation popup. Init fills in the description and button labels and stores a
 * callback for each answer. Show plays the popup sound and maps Escape to the No path. Each answer
 * plays a button effect, waits 0.15 seconds, closes the popup through GUI2D and only then runs its
 * callback, if one was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YesNoGUI : GUI_Base
{
    [Space(20)]
    public Transform btn_ok;
    public Transform btn_cancel;

    [Space(10)]
    public TextMesh txt_desc;
    public TextMesh txt_yes;
    public TextMesh txt_no;

    /// <summary>
    /// Set by Init and replaced on each call, so a reused popup runs only the latest callbacks.
    /// </summary>
    private System.Action actionYes;
    private System.Action actionNo;

    #region init
    public void Init(string desc, string btnYes, string btnNo, Action actionYes, Action actionNo)
    {
        txt_desc.SetText(desc);
        txt_yes.SetText(btnYes);
        txt_no.SetText(btnNo);

        this.actionYes = actionYes;
        this.actionNo = actionNo;
    }
    #endregion

    #region fixed update

    protected override void Update()
    {
        base.Update();

        if (GUI2D.Instance.tappedObject != null)
        {
            if (GUI2D.Instance.tappedObject == btn_ok)
            {
                GUI2D.Instance.StartCoroutine(OnButtonYesIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_cancel)
            {
                GUI2D.Instance.StartCoroutine(OnButtonNoIE());
            }
        }
    }

    #endregion

    public IEnumerator Show()
    {
        // Starts inactive at y 10000 before base.Show runs. x and z are kept.
        gameObject.SetActive(false);
        Vector3 pos = transform.position;
        pos.y = 10000;
        transform.position = pos;

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_PopUp);

        OnEscapePressed = OnButtonNoIE;

        yield return GUI2D.Instance.StartCoroutine(base.Show());
    }
    #region on_button_click

    /// <summary>
    /// The popup is fully closed before the callback runs, so the callback can open another popup.
    /// Only the first tap or Escape counts.
    /// </summary>
    private IEnumerator OnButtonYesIE()
    {
        if (!inputEnabled) yield break;
        inputEnabled = false;
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_ok);
        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseYesNoGUI());

        if (actionYes != null)
            actionYes();
    }

    private IEnumerator OnButtonNoIE()
    {
        if (!inputEnabled) yield break;
        // Shares the inputEnabled gate with the Yes handler, so once either answer starts, the
        // other is ignored.
        inputEnabled = false;
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_cancel);
        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseYesNoGUI());

        if (actionNo != null)
            actionNo();
    }
    
    #endregion

    
}
