/*
 * Bike picker. Two buttons choose between the first two BikeDatas entries. The select button buys
 * and selects the chosen bike, saves user data and replaces this screen with the garage. Update
 * polls GUI2D's tapped object and checks the buttons in a fixed order, so at most one is handled
 * per frame. selectedBike starts at 0, so the first bike is used if no bike is tapped.
 */
using System.Collections;
using UnityEngine;

public class StartBikeSelectGUI : GUI_Base
{
    [Space(20)]
    public Transform btn_select;
    public Transform btn_bike1;
    public Transform btn_bike2;
    public Transform btn_privacy;

    [Space(10)]
    public TextMesh txt_bike1;
    public TextMesh txt_bike2;

    public GameObject go_bike1_selected;
    public GameObject go_bike2_selected;

    private int selectedBike;

    #region init
    public void Init()
    {
        RefreshGUI();
    }
    #endregion


    public IEnumerator Show()
    {
        // Starts inactive and 10000 units below, before base.Show runs.
        gameObject.SetActive(false);
        transform.position = Vector3.down * 10000;
        yield return GUI2D.Instance.StartCoroutine(base.Show());
    }

    #region fixed update

    protected override void Update()
    {
        base.Update();

        if (GUI2D.Instance.tappedObject != null)
        {
            if (GUI2D.Instance.tappedObject == btn_bike1)
            {
                OnButtonBike(0);
            }
            else if (GUI2D.Instance.tappedObject == btn_bike2)
            {
                OnButtonBike(1);
            }
            else if (GUI2D.Instance.tappedObject == btn_select)
            {
                OnButtonSelect();
            }
            else if (GUI2D.Instance.tappedObject == btn_privacy)
            {
                OnPrivacy();
            }
        }
    }

    #endregion

    private void RefreshGUI()
    {
        txt_bike1.SetText(BikeDatas.datas[0].Name);
        txt_bike2.SetText(BikeDatas.datas[1].Name);

        go_bike1_selected.SetActive(selectedBike == 0);
        go_bike2_selected.SetActive(selectedBike == 1);
    }

    private void OnButtonBike(int idx)
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        selectedBike = idx;
        RefreshGUI();
    }

    private void OnButtonSelect()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_select);

        // Buying comes before selecting, so the chosen bike is owned before it becomes the
        // selected one. SaveData then stores both.
        User.PurchaseBike(BikeDatas.datas[selectedBike].BikeType);
        User.SelectedBike = (int)BikeDatas.datas[selectedBike].BikeType;

        User.SaveData();

        GUI2D.Instance.CloseGUI(this);
        GUI2D.Instance.OpenGUI(GUI2D.eID.garage, GUI2D.eID.none, GUI2D.eID.none);
    }

    private void OnPrivacy()
    {
        Application.OpenURL("https://www.publisher.example/privacy-policy/");
    }
}
