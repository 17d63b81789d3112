/*
 * Runs the game's 2D menu screens from one singleton component. Most screen types have a pair of
 * show and close coroutines that build the screen from its p_ prefab, show it, hide it and destroy
 * it, and each open screen is tracked in the guis list. OpenGUI maps an eID to a show coroutine
 * and sets the screen's back and next targets. HandleNavigationBack and HandleNavigationNext close
 * the calling screen and open the target it carries, so screens chain through eID values rather
 * than direct references. Some show coroutines are public and modal: they end only when their
 * screen leaves the list, so callers can yield on them. Each frame, Update turns a short press and
 * release into tappedObject with a 2D raycast, and Awake starts a one-off cross-promotion request
 * whose answer is passed to the garage screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI2D : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened manager. CloseAll and several
	/// show methods start their nested close coroutines on it rather than on this.
	/// </summary>
	public static GUI2D Instance = null;


	// gui prefabs
	public TopBarGUI p_TopBarGUI;
	public BlackBgGUI p_BlackBgGUI;
	public GarageGUI p_GarageGUI;
	public GameModeSelectorGUI p_GameModeSelectorGUI;
	public HUD p_Hud;
	public PauseGUI p_PauseGUI;
	public ResultsGUI p_ResultsGUI;
	public OptionsGUI p_OptionsGUI;
	public ShopGUI p_ShopGUI;
	public ShopFreeGUI p_ShopFreeGUI;
	public PopupGUI p_PopupGUI;
	public CreditsGUI p_CreditsGUI;
	public YesNoGUI p_YesNoGUI;
	public MissionGUI p_MissionGUI;
	public MissionLevelUpGUI p_MissionLevelUpGUI;
	public NewVersionInfoGUI p_NewVersionInfoGUI;
	public OutOfEnergyGUI p_OutOfEnergyGUI;
	public BuyPremiumGUI p_BuyPremiumGUI;
	public StartBikeSelectGUI p_StartBikeSelectGUI;
	public NewBikeGUI p_NewBikeGUI;
	public MultiplayerUnlockedGUI p_MultiplayerUnlockedGUI;
	public MotorShareGUI p_MotorShareGUI;
	public GameModeGUI p_GameModeGUI;
	public MultiplayerVersusGUI p_MultiplayerGUI;
	public MultiplayerResultsGUI p_MultiplayerResultsGUI;
	public SkillTreeGUI p_skillTreeGUI;


	//gui objects
	[HideInInspector] public TopBarGUI topBarGUI;
	/// <summary>
	/// Live screen instances, each built from the matching p_ prefab by its show coroutine. Every
	/// close coroutine destroys its instance. Some also set the field to null; the rest rely on
	/// Unity's overloaded null comparison reporting a destroyed object as null, which is what the
	/// show methods' null checks test.
	/// </summary>
	[HideInInspector] public BlackBgGUI blackBgGUI;
	[HideInInspector] public GarageGUI garageGUI;
	[HideInInspector] public GameModeSelectorGUI gameModeSelectorGUI;
	[HideInInspector] public HUD Hud;
	[HideInInspector] public PauseGUI pauseGUI;
	[HideInInspector] public ResultsGUI resultsGUI;
	[HideInInspector] public OptionsGUI optionsGUI;
	[HideInInspector] public ShopGUI shopGUI;
	[HideInInspector] public ShopFreeGUI shopFreeGUI;
	[HideInInspector] public PopupGUI popupGUI;
	[HideInInspector] public CreditsGUI creditsGUI;
	[HideInInspector] public YesNoGUI yesNoGUI;
	[HideInInspector] public MissionGUI missionGUI;
	[HideInInspector] public MissionLevelUpGUI missionLevelUpGUI;
	[HideInInspector] public NewVersionInfoGUI newVersionInfoGUI;
	[HideInInspector] public OutOfEnergyGUI outOfEnergyGUI;
	[HideInInspector] public BuyPremiumGUI buyPremiumGUI;
	[HideInInspector] public StartBikeSelectGUI startBikeSelectGUI;
	[HideInInspector] public NewBikeGUI newBikeGUI;
	[HideInInspector] public MultiplayerUnlockedGUI multiplayerUnlockedGUI;
	[HideInInspector] public MotorShareGUI motorShareGUI;
	[HideInInspector] public GameModeGUI gameModeGUI;
	[HideInInspector] public MultiplayerVersusGUI multiplayerVersusGUI;
	[HideInInspector] public MultiplayerResultsGUI multiplayerResultsGUI;
    [HideInInspector] public SkillTreeGUI skillTreeGUI;

	/// <summary>
	/// Set only on the frame a short press is released over a 2D collider. It is cleared at the
	/// start of every frame, so it is non-null for at most one frame per tap.
	/// </summary>
	[HideInInspector] public Transform tappedObject;

	/// <summary>
	/// Screens that are open and not closing. Show methods add a screen after Init, and close
	/// methods remove it before hiding it. An instance that still exists but is missing from the
	/// list is therefore mid-close, and WaitForGUI and the garage, HUD and mission show methods
	/// rely on that distinction.
	/// </summary>
	public List<GUI_Base> guis = new List<GUI_Base>();

	/// <summary>
	/// Pointer position at the last left-button press. It is kept across frames so the release
	/// frame can measure how far the pointer travelled.
	/// </summary>
	Vector3 mouseDownPos;
	
	/// <summary>
	/// Navigation targets for OpenGUI and the values held in each screen's backToMenu and
	/// continueToMenu. OpenGUI has no case for none, so opening it only logs, which makes none the
	/// 'no target' value.
	/// </summary>
	public enum eID
	{
		none = 0,
		garage = 1,
		options = 2,
		credits = 3,
		shop = 4,
		shopfree = 5,
		mission = 6,
		mission_results = 7,
		mission_results_afterLevelUp = 8,
		mission_levelup = 9,
		gm_select = 10,
		gm_select_results = 11, 
		hud = 12, 
		pause = 13, 
		results = 14,
		newversioninfo = 15,
		outofenergy = 16,
		outofenergy_multi = 17,
		buypremium = 18,
		buypremium_results = 19,
		startBikeSelect = 20,
		multiplayer_versus = 21,
		multiplayer_results = 22,
        skilltree = 23
	}

	public static class ePopupController { public const int GeneralInfo = 1; }

	/// <summary>
	/// Reads as null when no HUD is open.
	/// </summary>
	public HUD GetHUD() { return Hud; }

	void Awake()
	{	
		Instance = this;

		// Cross-promotion setup is guarded by a static flag, so a manager that awakens later
		// updates Instance but sends no second request.
		InitCrossPromo();
	}

	void Update()
	{	
		UpdateInput();		
	}

	void UpdateInput()
	{
		// Cleared first so that a tap is reported only on its release frame.
		tappedObject = null;

		if (Input.GetMouseButtonDown(0))
		{
			mouseDownPos = Input.mousePosition;
		}

		// A release counts as a tap only if the pointer moved less than 58 pixels times the width
		// aspect scale, with the scale floored at 1. A scale of 1.5 gives a limit of 87 pixels,
		// and a scale of 0.8 still gives 58. Longer moves count as drags and leave tappedObject
		// null.
		if (Input.GetMouseButtonUp(0) && Vector3.Distance(mouseDownPos, Input.mousePosition) < 58 * Mathf.Max(1, Game.GetWidthAspectScale()))
		{
			// A zero-direction 2D raycast returns the collider under the point. The Camera on this
			// same GameObject converts the screen position, so the manager must sit on an object
			// with a Camera. When no collider is hit, hit.transform is null.
			RaycastHit2D hit = Physics2D.Raycast(GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition), Vector2.zero);				
			
			tappedObject = hit.transform;
		}
	}

	/// <summary>
	/// Forwards to the garage only while it is open; otherwise the notice is dropped.
	/// </summary>
	public void OnProductsArrived()
	{
		if(garageGUI!=null)
		{
			garageGUI.OnProductsArrived();
		}
	}

	public void HandleNavigationBack(GUI_Base from)
	{	
		// The target is read first, because the screen is about to be closed and destroyed.
		eID id = from.backToMenu;

		// CloseGUI only starts the close coroutine, which runs up to its first yield, so OpenGUI
		// runs without waiting for the hide to finish.
		CloseGUI(from);			

		OpenGUI(id);
	}

	public void HandleNavigationNext(GUI_Base from)
	{	
		eID id = from.continueToMenu;

		CloseGUI(from);			

		OpenGUI(id);
	}

	/// <summary>
	/// Closes the manager's own stored instance of gui's type, not gui itself. Each type test is
	/// independent, and a match only starts a close coroutine, so the method returns before any
	/// hide ends.
	/// </summary>
	public void CloseGUI(GUI_Base gui)
	{
		// `as` gives null for other types, and Unity's implicit bool on Object is false for null
		// or destroyed objects, so a destroyed screen closes nothing.
		if(gui as GarageGUI)       StartCoroutine(CloseGarageGUI());
		if(gui as OptionsGUI)      StartCoroutine(CloseOptionsGUI());
		if(gui as ShopGUI)         StartCoroutine(CloseShopGUI());
		if(gui as ShopFreeGUI)     StartCoroutine(CloseShopFreeGUI());
		if(gui as HUD)             StartCoroutine(CloseHUD());
		if(gui as GameModeSelectorGUI) StartCoroutine(CloseGameModeSelectorGUI());
		if(gui as ResultsGUI)      StartCoroutine(CloseResultsGUI());
		if(gui as PauseGUI)        StartCoroutine(ClosePauseGUI());
		if(gui as PopupGUI)        StartCoroutine(ClosePopupGUI());
		if(gui as NewBikeGUI)      StartCoroutine(CloseNewBikeGUI());
		if(gui as MotorShareGUI)   StartCoroutine(CloseMotorShareGUI());
		if(gui as GameModeGUI)	   StartCoroutine(CloseGameModeGUI());
		if(gui as CreditsGUI)      StartCoroutine(CloseCreditsGUI());
		if(gui as YesNoGUI)        StartCoroutine(CloseYesNoGUI());
		if(gui as MissionGUI)      StartCoroutine(CloseMissionGUI());
		if(gui as MissionLevelUpGUI)StartCoroutine(CloseMissionLevelUpGUI());
		if(gui as NewVersionInfoGUI) StartCoroutine(CloseNewVersionInfoGUI());
		if(gui as OutOfEnergyGUI)  StartCoroutine(CloseOutOfEnergyGUI());
		if(gui as BuyPremiumGUI)   StartCoroutine(CloseBuyPremiumGUI());
		if(gui as StartBikeSelectGUI) StartCoroutine(CloseStartBikeSelectGUI());
		if(gui as MultiplayerVersusGUI) StartCoroutine(CloseMultiplayerVersusGUI());
		if(gui as MultiplayerResultsGUI) StartCoroutine(CloseMultiplayerResultsGUI());
		if(gui as SkillTreeGUI)     StartCoroutine(CloseSkillTreeGUI());
	}



	public void RefreshGarageGUINewGame()
	{
		if(garageGUI!=null)
		{
			garageGUI.RefreshNewGame();
		}
	}

	/// <summary>
	/// back and next are used only by options, shop and shopfree; every other id sets fixed
	/// targets. StartCoroutine runs the Show coroutine up to its first yield right away, so when no
	/// earlier copy was open the new instance exists by the time SetNavigation is called. When one
	/// was, the Show closes it first, SetNavigation lands on that copy, and the new one takes its
	/// targets over.
	/// </summary>
	public void OpenGUI(eID id, eID back=eID.none, eID next=eID.none)
	{	
		Debug.Log("OPEN  -" + id);

		switch(id)
		{
		case eID.garage: 
			StartCoroutine(ShowGarageGUI());	
			// Garage targets are fixed: there is no back target, and next goes to the mission
			// screen.
			garageGUI.SetNavigation(eID.none, eID.mission);
			break;
		case eID.options: 
			StartCoroutine(ShowOptionsGUI()); 
			// Options, shop and shop-free take their back target from the caller, so the same
			// screen can return to whichever menu opened it.
			optionsGUI.SetNavigation(back, eID.none);
			break;
		case eID.credits: 
			StartCoroutine(ShowCreditsGUI()); 
			creditsGUI.SetNavigation(eID.options, eID.none);
			break;
		case eID.shop: 
			StartCoroutine(ShowShopGUI()); 
			shopGUI.SetNavigation(back, eID.none);
			break;
		case eID.shopfree: 
			StartCoroutine(ShowShopFreeGUI()); 
			shopFreeGUI.SetNavigation(back, eID.none);
			break;
		case eID.mission: 
			// The three mission ids build the same screen. They differ only in the animation flag,
			// type number and id passed to Init, and in their targets. The plain mission screen
			// goes back to the garage and on to mode selection, while the two result variants lead
			// on to results.
			StartCoroutine(ShowMissionGUI(false, 2, eID.mission)); 
			missionGUI.SetNavigation(eID.garage, eID.gm_select);
			break;
		case eID.mission_results: 
			StartCoroutine(ShowMissionGUI(true, 1, eID.mission_results)); 
			missionGUI.SetNavigation(eID.none, eID.results);
			break;
		case eID.mission_results_afterLevelUp: 
			StartCoroutine(ShowMissionGUI(false, 1, eID.mission_results_afterLevelUp)); 
			missionGUI.SetNavigation(eID.none, eID.results);
			break;
		case eID.mission_levelup: 
			StartCoroutine(ShowMissionLevelUpGUI()); 
			missionLevelUpGUI.SetNavigation(eID.none, eID.results);
			break;
		case eID.gm_select: 
			StartCoroutine(ShowGameModeSelectorGUI());  
			gameModeSelectorGUI.SetNavigation(eID.mission, eID.none);
			break;
		case eID.gm_select_results: 
			StartCoroutine(ShowGameModeSelectorGUI());  
			gameModeSelectorGUI.SetNavigation(eID.garage, eID.none);
			break;
		case eID.hud: StartCoroutine(ShowHUD());  
			Hud.SetNavigation(eID.none, eID.none);
			break;
		case eID.pause: 
			StartCoroutine(ShowPauseGUI());  
			pauseGUI.SetNavigation(eID.garage, eID.hud);
			break;
		case eID.results: 
			StartCoroutine(ShowResultsGUI());  

			// Non-premium players are sent to the premium offer after every fifteenth play.
			// PlayCount 14, 29 or 44 leaves a remainder of 14, so next becomes buypremium_results;
			// PlayCount 15 leaves 0, so next is the garage.
			if ( !User.HasPremiumIAP && (User.PlayCount % 15) == 14 )
			{
				resultsGUI.SetNavigation(eID.garage, eID.buypremium_results);
			}
			else
			{
				resultsGUI.SetNavigation(eID.garage, eID.garage);
			}
			break;
		case eID.newversioninfo: 
			StartCoroutine(ShowNewVersionInfoGUI());  

			// When neither of the two named bikes is owned, back leads to the starting bike
			// selection instead of the garage.
			if (!User.IsBikeOwned(eBike.Scooter) && !User.IsBikeOwned(eBike.Speedster))
			{
				newVersionInfoGUI.SetNavigation(eID.startBikeSelect, eID.none);	
			}
			else
			{
				newVersionInfoGUI.SetNavigation(eID.garage, eID.none);	
			}
			break;
		case eID.outofenergy:  
			StartCoroutine(ShowOutOfEnergyGUI());  
			// Single-player out-of-energy goes back to the results variant of the mode selector,
			// whose own back target is the garage. The multiplayer variant below goes back to the
			// versus screen instead.
			outOfEnergyGUI.SetNavigation(eID.gm_select_results, eID.none);	

			break;
		case eID.outofenergy_multi: 
			StartCoroutine(ShowOutOfEnergyGUI());  
			outOfEnergyGUI.SetNavigation(eID.multiplayer_versus, eID.none);	

			break;
		case eID.buypremium: 
			StartCoroutine(ShowBuyPremiumGUI());  
			buyPremiumGUI.SetNavigation(eID.garage, eID.none);	
			break;
		case eID.buypremium_results: 
			StartCoroutine(ShowBuyPremiumGUI());  
			buyPremiumGUI.SetNavigation(eID.gm_select_results, eID.none);	
			break;
		case eID.startBikeSelect: 
			StartCoroutine(ShowStartBikeSelectGUI());  
			startBikeSelectGUI.SetNavigation(eID.garage, eID.garage);	
			break;
		case eID.multiplayer_versus: 
			StartCoroutine(ShowMultiplayerVersusGUI()); 
			multiplayerVersusGUI.SetNavigation(eID.gm_select, eID.none); 
			break;

		case eID.multiplayer_results: 
			StartCoroutine(ShowMultiplayerResultsGUI());  

			// Same fifteenth-play rule as for single-player results. Otherwise next goes to the
			// results variant of the mode selector.
			if ( !User.HasPremiumIAP && (User.PlayCount % 15) == 14 )
			{
				multiplayerResultsGUI.SetNavigation(eID.garage, eID.buypremium_results);
			}
			else
			{
				multiplayerResultsGUI.SetNavigation(eID.garage,eID.gm_select_results);
			}
			break;
		case eID.skilltree:
		
			StartCoroutine(ShowSkillTreeGUI());
			skillTreeGUI.SetNavigation(eID.garage, eID.none);
			break;
		}
	}

	/// <summary>
	/// Each close is awaited before the next one starts, so screens hide one after another and the
	/// total time is the sum of their hide animations. A screen that is not open is skipped at once
	/// by its close method's null check.
	/// </summary>
	public IEnumerator CloseAll(bool includingTopBar=false)
	{
	    yield return Instance.StartCoroutine(CloseGarageGUI());
		yield return Instance.StartCoroutine(CloseOptionsGUI());
		yield return Instance.StartCoroutine(CloseShopGUI());
		yield return Instance.StartCoroutine(CloseShopFreeGUI());
		yield return Instance.StartCoroutine(CloseHUD());
		yield return Instance.StartCoroutine(CloseGameModeSelectorGUI());
		yield return Instance.StartCoroutine(CloseResultsGUI());
		yield return Instance.StartCoroutine(ClosePauseGUI());		
		yield return Instance.StartCoroutine(ClosePopupGUI());		
		yield return Instance.StartCoroutine(CloseNewBikeGUI());	
		yield return Instance.StartCoroutine(CloseMotorShareGUI());
		yield return Instance.StartCoroutine(CloseGameModeGUI());	
		yield return Instance.StartCoroutine(CloseCreditsGUI());	
		yield return Instance.StartCoroutine(CloseYesNoGUI());	
		yield return Instance.StartCoroutine(CloseMissionGUI());
		yield return Instance.StartCoroutine(CloseOutOfEnergyGUI());
		yield return Instance.StartCoroutine(CloseBuyPremiumGUI());
		yield return Instance.StartCoroutine(CloseMultiplayerVersusGUI());
        yield return Instance.StartCoroutine(CloseMultiplayerResultsGUI());
        yield return Instance.StartCoroutine(CloseSkillTreeGUI());

		// The top bar is only moved off-screen, and only when asked, so it keeps its state across
		// CloseAll.
		if(includingTopBar)
		{
			HideTopBarGUI();
		}
	}

	IEnumerator ShowGarageGUI()
	{
		Debug.Log("User.SelectedBike: " + User.SelectedBike);

		// Opening the garage again closes and rebuilds it, so it always reflects the current
		// state, such as the selected bike. A garage still closing is waited for, as its close
		// destroys it.
		GUI_Base old = garageGUI != null ? garageGUI : null;
		while(garageGUI!=null && !guis.Contains(garageGUI))
		{
			yield return null;
		}

		if(garageGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseGarageGUI());
		}		

		garageGUI = Instantiate(p_GarageGUI);
		garageGUI.Init();
		guis.Add(garageGUI);
		// The ternary that filled old turns a destroyed reference into a real null through Unity's
		// overloaded comparison. ReferenceEquals is therefore false only when a live garage
		// existed at the start, open or still closing; in that case its back and next targets
		// carry over to the rebuilt garage.
		if(!ReferenceEquals(old, null)) garageGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(garageGUI.Show());
	}
	
	/// <summary>
	/// The screen is removed from guis before hiding, so during the hide it already counts as
	/// closing: WaitForGUI callers resume and ShowGarageGUI waits. The field is cleared only after
	/// Destroy, once the hide has finished.
	/// </summary>
	IEnumerator CloseGarageGUI()
	{	
		Debug.Log("CLOSE");

		if(garageGUI!=null)
		{			
			if(guis.Contains(garageGUI))
			{
				guis.Remove(garageGUI);
			}

			yield return StartCoroutine(garageGUI.Hide());
			Destroy(garageGUI.gameObject);
			garageGUI = null;
		}
	}

	/// <summary>
	/// An open options screen is kept as it is, with no new Init, and OpenGUI's SetNavigation then
	/// retargets that same instance. Shop and shop-free below follow the same reuse rule.
	/// </summary>
	IEnumerator ShowOptionsGUI()
	{
		if(optionsGUI!=null)
		{
			yield break;
		}
		
		optionsGUI = Instantiate(p_OptionsGUI);
		optionsGUI.Init();
		guis.Add(optionsGUI);

		yield return StartCoroutine(optionsGUI.Show());
	}
	
	IEnumerator CloseOptionsGUI()
	{		
		if(optionsGUI!=null)
		{	
			if(guis.Contains(optionsGUI))
			{
				guis.Remove(optionsGUI);
			}

			yield return StartCoroutine(optionsGUI.Hide());
			Destroy(optionsGUI.gameObject);
			optionsGUI = null;
		}
	}

	IEnumerator ShowShopGUI()
	{
		if(shopGUI!=null)
		{
			yield break;
		}
		
		shopGUI = Instantiate(p_ShopGUI);
		shopGUI.Init();
		guis.Add(shopGUI);

		yield return StartCoroutine(shopGUI.Show());
	}
	
	IEnumerator CloseShopGUI()
	{		
		if(shopGUI!=null)
		{			
			if(guis.Contains(shopGUI))
			{
				guis.Remove(shopGUI);
			}

			yield return StartCoroutine(shopGUI.Hide());
			Destroy(shopGUI.gameObject);
			shopGUI = null;
		}
	}

	IEnumerator ShowShopFreeGUI()
	{
		if(shopFreeGUI!=null)
		{
			yield break;
		}
		
		shopFreeGUI = Instantiate(p_ShopFreeGUI);
		shopFreeGUI.Init();
		guis.Add(shopFreeGUI);

		yield return StartCoroutine(shopFreeGUI.Show());
	}
	
	IEnumerator CloseShopFreeGUI()
	{		
		if(shopFreeGUI!=null)
		{			
			if(guis.Contains(shopFreeGUI))
			{
				guis.Remove(shopFreeGUI);
			}

			yield return StartCoroutine(shopFreeGUI.Hide());
			Destroy(shopFreeGUI.gameObject);
			shopFreeGUI = null;
		}
	}

	/// <summary>
	/// Modal popup. The coroutine ends only once the popup leaves guis, which happens when its
	/// close begins, so a caller yielding on it resumes as soon as the popup starts hiding, not
	/// after it is gone. Any popup already open is fully hidden and destroyed before the new one is
	/// built.
	/// </summary>
	public IEnumerator ShowPopupGUI(int type, string text)
	{
		if(popupGUI!=null)
		{
			yield return Instance.StartCoroutine(ClosePopupGUI());
		}
		
		popupGUI = Instantiate(p_PopupGUI);
		popupGUI.Init(type, text);
		guis.Add(popupGUI);

		yield return StartCoroutine(popupGUI.Show());

		yield return StartCoroutine(WaitForGUI(popupGUI));
	}
	
	public IEnumerator ClosePopupGUI()
	{		
		if(popupGUI!=null)
		{			
			if(guis.Contains(popupGUI))
			{
				guis.Remove(popupGUI);
			}

			yield return StartCoroutine(popupGUI.Hide());
			Destroy(popupGUI.gameObject);
			popupGUI = null;
		}
	}

	/// <summary>
	/// Same modal pattern as the popup, with the bike and text passed to Init.
	/// </summary>
	public IEnumerator ShowNewBikeGUI(eBike type, string text)
	{
		if(newBikeGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseNewBikeGUI());
		}
		
		newBikeGUI = Instantiate(p_NewBikeGUI);
		newBikeGUI.Init(type, text);
		guis.Add(newBikeGUI);

		yield return StartCoroutine(newBikeGUI.Show());

		yield return StartCoroutine(WaitForGUI(newBikeGUI));
	}
	
	public IEnumerator CloseNewBikeGUI()
	{		
		if(newBikeGUI!=null)
		{			
			if(guis.Contains(newBikeGUI))
			{
				guis.Remove(newBikeGUI);
			}

			yield return StartCoroutine(newBikeGUI.Hide());
			Destroy(newBikeGUI.gameObject);
			newBikeGUI = null;
		}
	}

	/// <summary>
	/// Same modal pattern as the popup, with no arguments for Init.
	/// </summary>
	public IEnumerator ShowMultiplayerUnlockedGUI()
	{
		if(multiplayerUnlockedGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseMultiplayerUnlockedGUI());
		}
		
		multiplayerUnlockedGUI = Instantiate(p_MultiplayerUnlockedGUI);
		multiplayerUnlockedGUI.Init();
		guis.Add(multiplayerUnlockedGUI);

		yield return StartCoroutine(multiplayerUnlockedGUI.Show());

		yield return StartCoroutine(WaitForGUI(multiplayerUnlockedGUI));
	}
	
	public IEnumerator CloseMultiplayerUnlockedGUI()
	{		
		if(multiplayerUnlockedGUI!=null)
		{			
			if(guis.Contains(multiplayerUnlockedGUI))
			{
				guis.Remove(multiplayerUnlockedGUI);
			}

			yield return StartCoroutine(multiplayerUnlockedGUI.Hide());
			Destroy(multiplayerUnlockedGUI.gameObject);
			multiplayerUnlockedGUI = null;
		}
	}

	/// <summary>
	/// Same modal pattern as the popup; pic is handed to Init.
	/// </summary>
	public IEnumerator ShowMotorShareGUI(string pic)
	{
		if(motorShareGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseMotorShareGUI());
		}
		
		motorShareGUI = Instantiate(p_MotorShareGUI);
		motorShareGUI.Init(pic);
		guis.Add(motorShareGUI);

		yield return StartCoroutine(motorShareGUI.Show());
		
		yield return StartCoroutine(WaitForGUI(motorShareGUI));
	}
	
	public IEnumerator CloseMotorShareGUI()
	{		
		if(motorShareGUI!=null)
		{			
			if(guis.Contains(motorShareGUI))
			{
				guis.Remove(motorShareGUI);
			}

			yield return StartCoroutine(motorShareGUI.Hide());
			Destroy(motorShareGUI.gameObject);
			motorShareGUI = null;
		}
	}

	/// <summary>
	/// Same modal pattern as the popup; the two actions are handed to Init for the screen to call.
	/// </summary>
	public IEnumerator ShowGameModeGUI(Action yesAction, Action noAction)
	{
		if(gameModeGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseGameModeGUI());
		}
		
		gameModeGUI = Instantiate(p_GameModeGUI);
		gameModeGUI.Init(yesAction, noAction);
		guis.Add(gameModeGUI);

		yield return StartCoroutine(gameModeGUI.Show());

		yield return StartCoroutine(WaitForGUI(gameModeGUI));
	}
	
	public IEnumerator CloseGameModeGUI()
	{		
		if(gameModeGUI!=null)
		{			
			if(guis.Contains(gameModeGUI))
			{
				guis.Remove(gameModeGUI);
			}

			yield return StartCoroutine(gameModeGUI.Hide());
			Destroy(gameModeGUI.gameObject);
			gameModeGUI = null;
		}
	}


	/// <summary>
	/// The HUD object is reused when it exists, and Init runs on every show; a HUD still closing is
	/// waited for, as its close destroys it.
	/// </summary>
	IEnumerator ShowHUD()
	{
		while(Hud!=null && !guis.Contains(Hud))
		{
			yield return null;
		}

		// CloseHUD destroys and clears Hud, so a HUD that is still live here is open and listed.
		// It is reused and initialised again rather than rebuilt.
		if(Hud==null)
		{
			Hud = Instantiate(p_Hud);
		}
				
		Hud.Init();
		// The Contains check keeps a reused HUD from being listed twice. List.Remove drops only
		// one entry, so a duplicate would remain after CloseHUD.
		if(!guis.Contains(Hud)) guis.Add(Hud);

		yield return StartCoroutine(Hud.Show());
	}
	
	IEnumerator CloseHUD()
	{
		if(Hud!=null)
		{
			if(guis.Contains(Hud))
			{
				guis.Remove(Hud);
			}

			yield return StartCoroutine(Hud.Hide());
			Destroy(Hud.gameObject);
			Hud = null;
		}
	}

	/// <summary>
	/// Both helmet getters return null when no HUD is open.
	/// </summary>
	public MeshRenderer GetHUDHelmet()
	{
		if(Hud == null)
			return null;

		return Hud.helmet;
	}	
	
	public MeshRenderer GetHUDHelmetBroken()
	{
		if(Hud == null)
			return null;

		return Hud.helmet_broken;
	}	

	IEnumerator ShowGameModeSelectorGUI()
	{
		// Same carry-over as the garage: the ternary turns a destroyed instance into a real null,
		// so only a live earlier copy passes its back and next targets to the new screen. The show
		// methods that follow use the same pattern.
		GUI_Base old = gameModeSelectorGUI != null ? gameModeSelectorGUI : null;
		if(gameModeSelectorGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseGameModeSelectorGUI());
		}
		
		gameModeSelectorGUI = Instantiate(p_GameModeSelectorGUI);
		gameModeSelectorGUI.Init();
		guis.Add(gameModeSelectorGUI);
		if(!ReferenceEquals(old, null)) gameModeSelectorGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(gameModeSelectorGUI.Show());
	}
	
	IEnumerator CloseGameModeSelectorGUI()
	{		
		if(gameModeSelectorGUI!=null)
		{			
			if(guis.Contains(gameModeSelectorGUI))
			{
				guis.Remove(gameModeSelectorGUI);
			}

			yield return StartCoroutine(gameModeSelectorGUI.Hide());
			// The field is not cleared here. Once destruction completes, Unity's comparison makes
			// it read as null, which is what the next show's check relies on.
			Destroy(gameModeSelectorGUI.gameObject);
		}
	}

	IEnumerator ShowSkillTreeGUI()
	{
		GUI_Base old = skillTreeGUI != null ? skillTreeGUI : null;
		if (skillTreeGUI != null)
		{
			yield return Instance.StartCoroutine(CloseSkillTreeGUI());
		}

		skillTreeGUI = Instantiate(p_skillTreeGUI);
		skillTreeGUI.Init();
		guis.Add(skillTreeGUI);
		if(!ReferenceEquals(old, null)) skillTreeGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(skillTreeGUI.Show());
	}

	IEnumerator CloseSkillTreeGUI()
	{
		if (skillTreeGUI != null)
		{
			if (guis.Contains(skillTreeGUI))
			{
				guis.Remove(skillTreeGUI);
			}

			yield return StartCoroutine(skillTreeGUI.Hide());
			Destroy(skillTreeGUI.gameObject);
		}
	}

    IEnumerator ShowMultiplayerVersusGUI()
	{
		GUI_Base old = multiplayerVersusGUI != null ? multiplayerVersusGUI : null;
		if(multiplayerVersusGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseMultiplayerVersusGUI());
		}
		
		multiplayerVersusGUI = Instantiate(p_MultiplayerGUI);
		multiplayerVersusGUI.Init();
		guis.Add(multiplayerVersusGUI);
		if(!ReferenceEquals(old, null)) multiplayerVersusGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(multiplayerVersusGUI.Show());
	}
	
	IEnumerator CloseMultiplayerVersusGUI()
	{		
		if(multiplayerVersusGUI!=null)
		{			
			if(guis.Contains(multiplayerVersusGUI))
			{
				guis.Remove(multiplayerVersusGUI);
			}

			yield return StartCoroutine(multiplayerVersusGUI.Hide());
			Destroy(multiplayerVersusGUI.gameObject);		
		}
	}

    IEnumerator ShowMultiplayerResultsGUI()
	{
		GUI_Base old = multiplayerResultsGUI != null ? multiplayerResultsGUI : null;
		if(multiplayerResultsGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseMultiplayerResultsGUI());
		}
		
		multiplayerResultsGUI = Instantiate(p_MultiplayerResultsGUI);
		guis.Add(multiplayerResultsGUI);
		if(!ReferenceEquals(old, null)) multiplayerResultsGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(multiplayerResultsGUI.Show());
	}
	
	IEnumerator CloseMultiplayerResultsGUI()
	{		
		if(multiplayerResultsGUI!=null)
		{			
			if(guis.Contains(multiplayerResultsGUI))
			{
				guis.Remove(multiplayerResultsGUI);
			}

			yield return StartCoroutine(multiplayerResultsGUI.Hide());
			Destroy(multiplayerResultsGUI.gameObject);		
		}
	}

	IEnumerator ShowResultsGUI()
	{
		GUI_Base old = resultsGUI != null ? resultsGUI : null;
		if(resultsGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseResultsGUI());
		}
		
		resultsGUI = Instantiate(p_ResultsGUI);
		resultsGUI.Init();
		guis.Add(resultsGUI);
		if(!ReferenceEquals(old, null)) resultsGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(resultsGUI.Show());
	}
	
	IEnumerator CloseResultsGUI()
	{		
		if(resultsGUI!=null)
		{			
			if(guis.Contains(resultsGUI))
			{
				guis.Remove(resultsGUI);
			}

			yield return StartCoroutine(resultsGUI.Hide());
			Destroy(resultsGUI.gameObject);		
		}
	}	

	IEnumerator ShowNewVersionInfoGUI()
	{
		GUI_Base old = newVersionInfoGUI != null ? newVersionInfoGUI : null;
		if(newVersionInfoGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseNewVersionInfoGUI());
		}
		
		newVersionInfoGUI = Instantiate(p_NewVersionInfoGUI);
		guis.Add(newVersionInfoGUI);
		if(!ReferenceEquals(old, null)) newVersionInfoGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(newVersionInfoGUI.Show());
	}
	
	IEnumerator CloseNewVersionInfoGUI()
	{		
		if(newVersionInfoGUI!=null)
		{			
			if(guis.Contains(newVersionInfoGUI))
			{
				guis.Remove(newVersionInfoGUI);
			}

			yield return StartCoroutine(newVersionInfoGUI.Hide());
			Destroy(newVersionInfoGUI.gameObject);
		}
	}

	IEnumerator ShowOutOfEnergyGUI()
	{
		GUI_Base old = outOfEnergyGUI != null ? outOfEnergyGUI : null;
		if(outOfEnergyGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseOutOfEnergyGUI());
		}
		
		outOfEnergyGUI = Instantiate(p_OutOfEnergyGUI);
		outOfEnergyGUI.Init();
		guis.Add(outOfEnergyGUI);
		if(!ReferenceEquals(old, null)) outOfEnergyGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(outOfEnergyGUI.Show());
	}
	
	IEnumerator CloseOutOfEnergyGUI()
	{		
		if(outOfEnergyGUI!=null)
		{			
			if(guis.Contains(outOfEnergyGUI))
			{
				guis.Remove(outOfEnergyGUI);
			}

			yield return StartCoroutine(outOfEnergyGUI.Hide());
			Destroy(outOfEnergyGUI.gameObject);
		}
	}

	IEnumerator ShowBuyPremiumGUI()
	{
		GUI_Base old = buyPremiumGUI != null ? buyPremiumGUI : null;
		if(buyPremiumGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseBuyPremiumGUI());
		}
		
		buyPremiumGUI = Instantiate(p_BuyPremiumGUI);
		buyPremiumGUI.Init();
		guis.Add(buyPremiumGUI);
		if(!ReferenceEquals(old, null)) buyPremiumGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(buyPremiumGUI.Show());
	}
	
	IEnumerator CloseBuyPremiumGUI()
	{		
		if(buyPremiumGUI!=null)
		{			
			if(guis.Contains(buyPremiumGUI))
			{
				guis.Remove(buyPremiumGUI);
			}

			yield return StartCoroutine(buyPremiumGUI.Hide());
			Destroy(buyPremiumGUI.gameObject);
		}
	}	

	IEnumerator ShowStartBikeSelectGUI()
	{
		GUI_Base old = startBikeSelectGUI != null ? startBikeSelectGUI : null;
		if(startBikeSelectGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseStartBikeSelectGUI());
		}
		
		startBikeSelectGUI = Instantiate(p_StartBikeSelectGUI);
		startBikeSelectGUI.Init();
		guis.Add(startBikeSelectGUI);
		if(!ReferenceEquals(old, null)) startBikeSelectGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(startBikeSelectGUI.Show());
	}
	
	IEnumerator CloseStartBikeSelectGUI()
	{		
		if(startBikeSelectGUI!=null)
		{			
			if(guis.Contains(startBikeSelectGUI))
			{
				guis.Remove(startBikeSelectGUI);
			}

			yield return StartCoroutine(startBikeSelectGUI.Hide());
			Destroy(startBikeSelectGUI.gameObject);
		}
	}	

	/// <summary>
	/// Each refresh method forwards only when its screen exists, so calls made while the screen is
	/// closed are dropped.
	/// </summary>
	public void RefreshResultsGUI()
	{
		if(resultsGUI!=null)
		{
			resultsGUI.RefreshGUI();
		}		
	}	

	public void RefreshShopGUI()
	{
		if(shopGUI!=null)
		{
			shopGUI.RefreshGUI();
		}		
	}	

	public void RefreshShopFreeGUI()
	{
		if(shopFreeGUI!=null)
		{
			shopFreeGUI.RefreshGUI();
		}		
	}
	
	/// <summary>
	/// The top bar is built once and afterwards only repositioned; hiding and showing keep the same
	/// instance and its state.
	/// </summary>
	public void ShowTopBarGUI()
	{
		if(topBarGUI==null)
		{
			topBarGUI = Instantiate(p_TopBarGUI);
		}

		topBarGUI.transform.position = new Vector3(0, Game.GetScreenHeight()/2, -10);
	}

	/// <summary>
	/// Null until ShowTopBarGUI has run once.
	/// </summary>
	public TopBarGUI GetTopBar()
	{
		return topBarGUI;
	}
	
	public void HideTopBarGUI()
	{
		if(topBarGUI != null)
		{
			// Hiding parks it at y 100000 instead of destroying or disabling it.
			topBarGUI.transform.position = new Vector3(0, 100000, -10);
		}
	}	

	IEnumerator ShowMissionGUI(bool needAnim, int type, eID id)
	{
		// A mission screen still closing is waited for, as its close destroys it; the new one
		// takes the targets OpenGUI set on it meanwhile.
		GUI_Base old = missionGUI != null ? missionGUI : null;
		while(missionGUI!=null && !guis.Contains(missionGUI))
		{
			yield return null;
		}

		if(missionGUI!=null)
		{
			// A mission screen that is open and listed is kept without a fresh Init, so this
			// call's needAnim, type and id are not applied. Only the navigation that OpenGUI sets
			// changes.
			yield break;
		}
		
		missionGUI = Instantiate(p_MissionGUI);		
		missionGUI.Init(needAnim, type, id);
		guis.Add(missionGUI);
		if(!ReferenceEquals(old, null)) missionGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(missionGUI.Show());
	}
	
	IEnumerator CloseMissionGUI()
	{		
		if(missionGUI!=null)
		{			
			if(guis.Contains(missionGUI))
			{
				guis.Remove(missionGUI);
			}

			yield return StartCoroutine(missionGUI.Hide());
			Destroy(missionGUI.gameObject);
			missionGUI = null;
		}
	}

	IEnumerator ShowMissionLevelUpGUI()
	{
		// An open level-up screen is kept; nothing is rebuilt or initialised again.
		if(missionLevelUpGUI!=null)
		{
			yield break;
		}
		
		missionLevelUpGUI = Instantiate(p_MissionLevelUpGUI);
		missionLevelUpGUI.Init();
		guis.Add(missionLevelUpGUI);

		yield return StartCoroutine(missionLevelUpGUI.Show());
	}
	
	IEnumerator CloseMissionLevelUpGUI()
	{		
		if(missionLevelUpGUI!=null)
		{			
			if(guis.Contains(missionLevelUpGUI))
			{
				guis.Remove(missionLevelUpGUI);
			}

			yield return StartCoroutine(missionLevelUpGUI.Hide());
			Destroy(missionLevelUpGUI.gameObject);
			missionLevelUpGUI = null;
		}
	}	
		
	/// <summary>
	/// The background is created once, then moved to the origin at z 10 and animated in. AnimIn is
	/// started but not awaited, so this method returns at once.
	/// </summary>
	public void ShowBlackBgGUI()
	{
		if(blackBgGUI==null)
		{
			blackBgGUI = Instantiate(p_BlackBgGUI);
		}
		
		blackBgGUI.transform.position = new Vector3(0, 0, 10);

		StartCoroutine(blackBgGUI.AnimIn());
	}
	
	public IEnumerator HideBlackBgGUI()
	{
		if(blackBgGUI != null)
		{
			// ShowBlackBgGUI places the background at y 0 and hiding parks it at y 100000. A y
			// below 1000 therefore means it is on screen and needs the out animation; an already
			// hidden background is only parked again.
			if(blackBgGUI.transform.position.y < 1000)
			{
				yield return StartCoroutine(AnimOutBlackBgGUI());
			}			

			blackBgGUI.transform.position = new Vector3(0, 100000, -10);
		}
	}

	/// <summary>
	/// Plays the out animation without moving the background; HideBlackBgGUI also moves it
	/// off-screen.
	/// </summary>
	public IEnumerator AnimOutBlackBgGUI()
	{
		if(blackBgGUI != null)
		{
			yield return StartCoroutine(blackBgGUI.AnimOut());	
		}
	}


	IEnumerator ShowPauseGUI()
	{
		GUI_Base old = pauseGUI != null ? pauseGUI : null;
		if(pauseGUI!=null)
		{
			yield return Instance.StartCoroutine(ClosePauseGUI());
		}
		
		pauseGUI = Instantiate(p_PauseGUI);
		pauseGUI.Init();
		guis.Add(pauseGUI);
		if(!ReferenceEquals(old, null)) pauseGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(pauseGUI.Show());
	}
	
	IEnumerator ClosePauseGUI()
	{		
		if(pauseGUI!=null)
		{			
			if(guis.Contains(pauseGUI))
			{
				guis.Remove(pauseGUI);
			}

			yield return StartCoroutine(pauseGUI.Hide());
			Destroy(pauseGUI.gameObject);
		}
	}		

	IEnumerator ShowCreditsGUI()
	{
		GUI_Base old = creditsGUI != null ? creditsGUI : null;
		if(creditsGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseCreditsGUI());
		}
		
		creditsGUI = Instantiate(p_CreditsGUI);
		creditsGUI.Init();
		guis.Add(creditsGUI);
		if(!ReferenceEquals(old, null)) creditsGUI.SetNavigation(old.backToMenu, old.continueToMenu);

		yield return StartCoroutine(creditsGUI.Show());
	}
	
	IEnumerator CloseCreditsGUI()
	{		
		if(creditsGUI!=null)
		{			
			if(guis.Contains(creditsGUI))
			{
				guis.Remove(creditsGUI);
			}

			yield return StartCoroutine(creditsGUI.Hide());
			Destroy(creditsGUI.gameObject);
		}
	}		

	/// <summary>
	/// Modal confirmation dialog. The strings and both actions go to Init, and the coroutine ends
	/// when the dialog leaves guis.
	/// </summary>
	public IEnumerator ShowYesNoGUI(string desc, string btnYes, string btnNo, Action actionYes, Action actionNo)
	{
		if(yesNoGUI!=null)
		{
			yield return Instance.StartCoroutine(CloseYesNoGUI());
		}
		
		yesNoGUI = Instantiate(p_YesNoGUI);
		yesNoGUI.Init(desc, btnYes, btnNo, actionYes, actionNo);
		guis.Add(yesNoGUI);

		yield return StartCoroutine(yesNoGUI.Show());
		// Yielding the IEnumerator directly makes Unity run it as a nested coroutine. WaitForGUI
		// receives the instance held at this moment, so a later dialog that replaces yesNoGUI does
		// not extend this wait.
		yield return WaitForGUI(yesNoGUI);
	}
	
	public IEnumerator CloseYesNoGUI()
	{		
		if(yesNoGUI!=null)
		{			
			if(guis.Contains(yesNoGUI))
			{
				guis.Remove(yesNoGUI);
			}

			yield return StartCoroutine(yesNoGUI.Hide());
			Destroy(yesNoGUI.gameObject);
			yesNoGUI = null;
		}
	}

	/// <summary>
	/// Checks once per frame until gui is no longer in guis, that is, until its close has started.
	/// A gui that was never added returns at once.
	/// </summary>
	public IEnumerator WaitForGUI(GUI_Base gui)
	{
		while(guis.Contains(gui))
		{
			yield return null;
		}
	}

	public ParticleSystem p_fxYellowButtonShine;

	/// <summary>
	/// Spawns the shine at the button's first child, moved by -5 on z, so btn needs at least one
	/// child.
	/// </summary>
	public void PlayFX_YellowButtonShine(Transform btn)
	{
		ParticleSystem ps = Instantiate(p_fxYellowButtonShine);
		ps.transform.position = (btn.GetChild(0).position + new Vector3(0,0,-5));
		ps.Play();
	}

	/// <summary>
	/// These fields are static, so the request runs once per process even if the manager is
	/// recreated. crossPromoGameID stays 0 until a reply reports a game as active.
	/// </summary>
	private static bool isCrossPromoInited = false;
	public static bool isSamsungDevice = false;
	public static int crossPromoGameID = 0; //1: GCZ, 2:Turbo

	/// <summary>
	/// Sends at most one cross-promotion request. Game 2 is queried first if it is neither rewarded
	/// nor installed; game 1 is queried only when game 2 is skipped on those grounds; if both are
	/// rewarded or installed, nothing is sent. The manufacturer flag is set before either check.
	/// </summary>
	public void  InitCrossPromo()
	{
		if(isCrossPromoInited)
			return;

		isCrossPromoInited = true;

		string webURL = "https://crosspromo.example/live/htr/htr.php";

		// Reads Build.MANUFACTURER through the Android Java bridge. The flag below is a
		// case-insensitive substring match on that value.
		AndroidJavaClass clsBuild = new AndroidJavaClass("android.os.Build");
		string manufacturer = clsBuild.GetStatic<string>("MANUFACTURER");

		Debug.Log("CROSS manu: " + manufacturer.ToUpper());
		isSamsungDevice = manufacturer.ToUpper().Contains("SAMSUNG");

		//check turbo
		if(!User.IsTurboRewarded && !Game.IsAppInstalled("com.oblabex.gczturbo"))
		{
			var form = new WWWForm();
			
			//pack params
			form.AddField("cp", 2);
			// The form posts the game id as cp, the same id the reply is reported under, plus pl
			// fixed at 0.
			form.AddField("pl", 0);
			
			//send
			var www = new WWW(webURL, form);
			
			//send www and recieve answer
			Instance.StartCoroutine(WaitForRequestTurbo(www));
		}
		else if(!User.IsGCZRewarded && !Game.IsAppInstalled("com.dorlevio.gcz"))
		{
			var form = new WWWForm();
			
			//pack params
			form.AddField("cp", 1);
			form.AddField("pl", 0);
			
			//send
			var www = new WWW(webURL, form);
			
			//send www and recieve answer
			Instance.StartCoroutine(WaitForRequestGCZ(www));
		}
	}

	
	/// <summary>
	/// Waits for the request, then reports game 1 as active only if the reply body parses to 1. Any
	/// other number, or a request error, reports it as inactive.
	/// </summary>
	private IEnumerator WaitForRequestGCZ(WWW www)
	{
		yield return www;
		if(www.error == null)
		{
			if(int.Parse(www.text) == 1)
			{
				OnCrossPromoArrived(1, true);
			}
			else
			{
				OnCrossPromoArrived(1, false);
			}
		}
		else
		{
			OnCrossPromoArrived(1, false);
			Debug.Log("CROSSPROMO Error: " + www.error);
		}
	}

	/// <summary>
	/// Same handling as the game 1 request, reported under id 2.
	/// </summary>
	private IEnumerator WaitForRequestTurbo(WWW www)
	{
		yield return www;
		if(www.error == null)
		{
			if(int.Parse(www.text) == 1)
			{
				OnCrossPromoArrived(2, true);
			}
			else
			{
				OnCrossPromoArrived(2, false);
			}
		}
		else
		{
			OnCrossPromoArrived(2, false);
			Debug.Log("CROSSPROMO Error: " + www.error);
		}
	}

	/// <summary>
	/// Records the game only when it is active, so an inactive answer leaves crossPromoGameID at
	/// its previous value. The garage, if open, is notified either way.
	/// </summary>
	private void OnCrossPromoArrived(int gameID, bool isactive)
	{
		Debug.Log("CROSS RESPOND:" + gameID + isactive);


		if(isactive)
		{
			crossPromoGameID = gameID;
		}

		if(garageGUI!=null)
		{
			garageGUI.OnCrossPromoArrived();
		}
	}
}
