/*
 * Shows the credits screen and returns from it. Show hides the panel, parks it far below the scene
 * and hands the Back handler to Escape before running the base show. Each frame, Update starts the
 * same handler when btn_back is tapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsGUI : GUI_Base
{
    [Space(20)]
    public Transform btn_back;

    public void Init()
    {
    }

    public IEnumerator Show()
    {
        gameObject.SetActive(false);
        transform.position = Vector3.down * 10000.0f;//move outside

        OnEscapePressed = this.OnButtonBackIE;
        yield return GUI2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();

        if (GUI2D.Instance.tappedObject != null)
        {
            if (GUI2D.Instance.tappedObject == btn_back)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBackIE());
            }
        }
    }

    IEnumerator OnButtonBackIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        GUI2D.Instance.HandleNavigationBack(this);
        yield break;
    }
}
