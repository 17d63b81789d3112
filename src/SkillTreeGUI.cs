/*
 * Skill tree screen. Tapping a skill card spends a point through SkillTreeManager, the buy button
 * purchases points, and a horizontal mouse drag scrolls the tree. Update polls GUI2D's tapped
 * object every frame, then moves trScroll by the drag within a clamped range. Init must run before
 * Update, because it collects the cards and shows the tutorial panel only the first time, tracked
 * in PlayerPrefs. Show logs an analytics event and routes Escape to the close handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillTreeGUI : GUI_Base
{
    [Space(20)]
    public Transform btn_close;
    public Transform btn_buy;
    public Transform btn_closetutorial;
    public GameObject go_tutorial;

    public TextMesh txt_skillpoints;
    public ParticleSystem psAddPoint;

    public Transform trScroll;

    public Material[] skillCardIcons;

    private SkillCard[] cards;

    private Vector3 dragPos = Vector3.zero;
    private bool isDragging;

    #region init
    public void Init()
    {
        // Includes inactive children, so hidden cards are refreshed too.
        cards = gameObject.GetComponentsInChildren<SkillCard>(true);

        Refresh();

        go_tutorial.SetActive(false);
        // The flag is written when the tutorial is shown, so later Init calls skip the tutorial.
        if (PlayerPrefs.GetInt("tut_skilltree", 0) == 0)
        {
            PlayerPrefs.SetInt("tut_skilltree", 1);
            go_tutorial.SetActive(true);
        }
    }

    private void Refresh()
    {
        txt_skillpoints.SetText("" + SkillTreeManager.skillPointsAvailable);
        foreach (var card in cards)
        {
            card.Refresh();
        }
    }

    #endregion

    #region fixed update

    protected override void Update()
    {
        base.Update();

        if (GUI2D.Instance.tappedObject != null)
        {
            if (GUI2D.Instance.tappedObject == btn_close)
            {
                // Coroutines run on GUI2D rather than on this object, so they keep going if this
                // screen is deactivated.
                GUI2D.Instance.StartCoroutine(OnButtonCloseIE());
            }
            if (GUI2D.Instance.tappedObject == btn_buy)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBuyIE());
            }
            if (GUI2D.Instance.tappedObject == btn_closetutorial)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
                go_tutorial.SetActive(false);
            }

            foreach (var card in cards)
            {
                if (GUI2D.Instance.tappedObject == card.btn)
                {
                    // Only 0 leads to the refresh, particle and sound. The codes -1, -2 and -3,
                    // and any other value, do nothing here.
                    int success = SkillTreeManager.Instance.AddPointTo(card.type);
                    switch (success)
                    {
                        case (-1): break;
                        case (-2): break;
                        case (-3): break;
                        case (0):
                            Refresh();
                            Vector3 pos = psAddPoint.transform.position;
                            // Only x and y are copied, so the particle system keeps its own depth.
                            pos.x = card.transform.position.x;
                            pos.y = card.transform.position.y;
                            psAddPoint.transform.position = pos;
                            psAddPoint.Play(true);

                            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Menu_Mission_Complete_01);
                            break;
                    }
                    // Stops at the first card whose button matches.
                    break;
                }
            }
        }

        UpdateScroll();
    }

    private void UpdateScroll()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = true;
            dragPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }

        // Movement is ignored while the pointer is below 130 or above 680 pixels, the rows outside
        // the tree; the drag point still follows it, so coming back into the band does not jump.
        if (Input.mousePosition.y < 130 || Input.mousePosition.y > 680)
        {
            dragPos = Input.mousePosition;
            return;
        }

        if (isDragging)
        {
            // deltaX is the pointer's horizontal movement since the last frame, in screen pixels,
            // added unscaled to the world x position.
            float deltaX = Input.mousePosition.x - dragPos.x;
            dragPos = Input.mousePosition;

            Vector3 pos = trScroll.transform.position;
            // Clamped to the range -1000 to 0: at x -990, a drag of 30 pixels to the left stops at
            // -1000.
            pos.x = Mathf.Clamp(pos.x + deltaX, -1000, 0);
            trScroll.transform.position = pos;
        }
    }

    #endregion

    public IEnumerator Show()
    {
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        PluginManager.analytics.TrackEvent(eEvent.Opened_SkillTree, analPars);

        // Escape goes to the same handler as the close button.
        OnEscapePressed = OnButtonCloseIE;

        yield return GUI2D.Instance.StartCoroutine(base.Show());
    }

    #region button handlers

    private IEnumerator OnButtonCloseIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        // In the main scene, closing goes back through GUI2D navigation. Opened from any other
        // scene, it loads the main scene instead.
        if (Application.loadedLevel == (int)eScene.main)
        {
            GUI2D.Instance.HandleNavigationBack(this);
        }
        else
        {
            Application.LoadLevel((int)eScene.main);
        }
        yield break;
    }

    private IEnumerator OnButtonBuyIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        SkillTreeManager.Instance.BuyPoint();
        // Refreshing after the purchase updates the point count shown.
        Refresh();

        yield break;
    }

    #endregion

}
