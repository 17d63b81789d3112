/*
 * Drives the in-race heads-up display and its modal panels: score, distance and combo readouts,
 * mission progress, the countdown, control-scheme buttons, tutorials, buff offers, the police
 * siren, multiplayer progress and the revive offers. Init must run before Show, and Show before
 * the panels are used; after that Update polls taps and touches each frame, refreshes missions and
 * animates the countdown. Gameplay code pushes values in through UpdateScores, UpdateSpeed and
 * UpdateMultiplayer, and starts the coroutines for mission banners, revive waits and roadblock
 * warnings. ShowHUD selects the one visible panel, and hudState, isEscEnabled and the counter all
 * follow from that choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUD : GUI_Base {
	[Space(20)]
	[Header("HUD ELEMENTS")]
		public Transform btnPause;
		public Transform btnTurnLeft;
		public Transform btnTurnRight;
		public Transform btnBrake;
		public Transform btnNitro;
		public Transform btnAcceleration;

	[Space(10)]
		public TextMesh txt_score;
		public TextMesh txt_distance;
		public TextMesh txt_scoreMul;
		public TextMesh txt_scoreParams;
		public TextMesh txt_comboMul;
		public TextMesh txt_counter;
		/// <summary>
		/// Static, so the next Init can skip the countdown when a caller clears it; Init sets it
		/// back to true after reading it.
		/// </summary>
		public static bool needCounter=true; 

	[Space(10)]
		public MeshRenderer[] rend_inputIcons;

	[Space(10)]
		public GameObject[] goLightsOff;
		public GameObject[] goLightsOn;
		
	[Space(10)]
		public Progressbar pb_comboTime;
		
	[Space(10)]
		public GameObject goScore;
		public GameObject goCombo;
		
	[Space(10)]
		public GameObject goHUD;

	[Header("VIDEO REVIVE ELEMENTS")]
		[Space(20)]
		public GameObject goReviveForVideo;
		public Transform btnReviveVideo;
		public MeshRenderer rend_reviveVideo;
		public Transform btnReviveBackgroundVideo;
		
	[Header("CASH REVIVE ELEMENTS")]
		public GameObject goReviveForCash;
		public Transform btnReviveCash;
		public MeshRenderer rend_reviveCash;
		public TextMesh txt_reviveCash;
		public Transform btnReviveBackgroundCash;
		
	[Header("HELMET OVERLAY")]
		public MeshRenderer helmet;
		public MeshRenderer helmet_broken;
		
	[Header("MISSION COMPLETED")]
		public Transform trMissionCompleted;
		public TextMesh txtMissionCompletedTitle;

	[Header("LEVEL COMPLETED")]
		public Transform trLevelCompleted;
		
	[Header("CONTROL TYPES")]
		public Transform goControlTouchOneSide;
		public Transform goControlTouchTwoSides;
		public Transform goControlTilt;
		public Transform goControlTouchOneSideManual;
		public Transform goControlTiltManual;
		
	[Header("CONTROL SELECT")]
		public GameObject goControlSelect;
		public GameObject goControlSelected_Touch;
		public GameObject goControlSelected_Touch2;
		public GameObject goControlSelected_Tilt;
		public GameObject goControlSelected_TouchManual;
		public GameObject goControlSelected_TiltManual;
		public Transform btn_controlTouch;
		public Transform btn_controlTouch2;
		public Transform btn_controlTilt;
		public Transform btn_controlTouchManual;
		public Transform btn_controlTiltManual;
		public Transform btn_selectControl;
		
	[Header("MISSIONS")]
		public GameObject[] goMissionParams;
		public TextMesh[] txt_missionTitles;
		public TextMesh[] txt_missionValues;
		public GameObject[] goMissionCompleted;
		public GameObject[] goMissionFailed;
		public GameObject[] goMissionOncomingTraffic;
		public GameObject[] goMissionPoliceChase;
		public GameObject[] goMissionWheelie;
		public ParticleSystem[] psMissionCompleted;
		public Progressbar[] progressBars;
		
	[Header("TUTORIAL")]
		public GameObject goTutorialBrake;
		public GameObject goTutorialWheelie;
		public GameObject goTutorialManual;
		public Transform btnTutorialBrakeOk;
		public Transform btnTutorialWheelieOk;
		public Transform btnTutorialManualOk;
		public bool wasTutorial1=false;
		public bool wasTutorial2=false;
		public bool wasTutorial3=false;

	[Header("POLICE CHASE")]
		public GameObject goSiren;
		public Transform trPoliceRoadblockMessage;
		public MeshRenderer rendSirenLightRed;
		public MeshRenderer rendSirenLightBlue;
		public TextMesh txt_Star;
		public ParticleSystem ps_levelUp;

	[Header("MULTIPLAYER")]
		public GameObject goSinglePlayer;
		public GameObject goMultiPlayer;
		public Transform btnMultiplayerExit;
		public TextMesh txt_multiplayer_elapsed_time;
		public Progressbar pb_multiplayer_my;
		public Progressbar pb_multiplayer_enemy;
		public HUD_MultiplayerPlayerInfo multiplayer_playerInfo1;
		public HUD_MultiplayerPlayerInfo multiplayer_playerInfo2;
		public GameObject icon_enemy_progress;
		public GameObject icon_my_progress;
		public GameObject goEnemyInfos;
		public TextMesh txt_enemyInfo_distance;
		public MeshRenderer pic_enemyInfo_profile;
		public GameObject goMultiPlayerFinished;
		public GameObject goMultiPlayerEnemyFinished;
		public TextMesh txt_multiplayer_todo;

	[Header("BUFFS")]
		public GameObject goBuffs;
		public Transform[] btn_buffs;
		public GameObject[] go_buffs_notenoughcash;
		public GameObject[] go_buffs_notSelected;
		public GameObject[] go_buffs_selected;
		public TextMesh[] txt_buffs_title;
		public TextMesh[] txt_buffs_price;
		
		int c;

		/// <summary>
		/// Set only by ShowHUD and true only in state 1, so escape opens the pause menu only while
		/// the plain gameplay HUD is showing.
		/// </summary>
		bool isEscEnabled=true;
		
		string scoreParams=string.Empty;
		/// <summary>
		/// Starts at -1 so the first UpdateScores call always sets the combo panel's visibility.
		/// </summary>
		int lastComboMult=-1;
		/// <summary>
		/// Starts at -1 so the first UpdateScores call always writes the distance text.
		/// </summary>
		float lastDistance=-1;
		/// <summary>
		/// Seconds left on the start countdown. It counts down from 4 while txt_counter is active,
		/// and Update resets it to 4 once it drops below zero.
		/// </summary>
		float counter=4;
		
	//-------------------------------------
		string param_highSpeedStr = string.Empty;
		string param_wheelieStr = string.Empty;
		string param_onComingStr = string.Empty;
		string param_startsIn = string.Empty;
		
		float hideWheelieTime=0;
		float hideOnComingTrafficTime=0;
		float hideTopSpeedTime=0;
		float topSpeedTime=0;
		bool isHighSpeed=false;

		bool isEnemyFinished=false;
		/// <summary>
		/// Non-zero while a ShowMissionCompleted banner is running; later calls wait on it so only
		/// one banner animates at a time.
		/// </summary>
		int missionsInQueue=0;
		/// <summary>
		/// Seconds left on the revive offer. A background tap subtracts 2 and a revive tap sets it
		/// to 0, and either one shortens the WaitForRevive loop.
		/// </summary>
		float reviveT;
//--------------------------------------	
		
		public void Init () {
			// With needCounter false the counter starts at 0, so the first Update drops it below
			// zero and hides the countdown at once.
			if(needCounter==false) counter=0;
			needCounter=true;
			txt_counter.gameObject.SetActive(false);
			
			RefreshControls();
			
			wasTutorial1=PlayerPrefs.GetInt("TUT1",0)==1;
			wasTutorial2=PlayerPrefs.GetInt("TUT2",0)==1;
			wasTutorial3=PlayerPrefs.GetInt("TUT3",0)==1;

			// On a first play the game is frozen with timeScale 0 and the control-select panel
			// (state 4) is shown; OnButtonControlSelect resumes play.
			if(User.PlayCount==0)
			{
				// SHOW IF FIRST TIME
				Time.timeScale=0;
				BikeController.Instance.Pause(true);
				ShowHUD(4);
				
				goControlSelected_Tilt.SetActive(User.ControlType==eControlType.Tilt);
				goControlSelected_Touch.SetActive(User.ControlType==eControlType.TouchOneSide);
				goControlSelected_Touch2.SetActive(User.ControlType==eControlType.TouchTwoSides);
				goControlSelected_TiltManual.SetActive(User.ControlType==eControlType.Tilt_Manual);
				goControlSelected_TouchManual.SetActive(User.ControlType==eControlType.TouchOneSide_Manual);
			}
			else ShowHUD(1);

			GUI2D.Instance.StartCoroutine(FlashInputButtons());

			// The overlay stays hidden with no helmet or in camera mode 1. It is scaled to the
			// screen either way.
			if(!User.Helmet || User.CameraMode==1)
			{
				helmet.gameObject.SetActive(false);
				helmet_broken.gameObject.SetActive(false);
			}
			helmet.transform.localScale=new Vector3(Game.GetScreenWidth(false),Game.GetScreenHeight(),1);
			helmet_broken.transform.localScale=new Vector3(Game.GetScreenWidth(false),Game.GetScreenHeight(),1);

			goSiren.SetActive(false);
			trPoliceRoadblockMessage.gameObject.SetActive(false);
			
			// Uses the opponent's profile picture only when one is loaded; otherwise the renderer
			// keeps its current texture.
			if(User.GameMode==eGameMode.Multiplayer && MultiplayerVersusGUI.player2.pic!=null)
			{
				pic_enemyInfo_profile.material.mainTexture=MultiplayerVersusGUI.player2.pic;
			}
		}
		
		/// <summary>
		/// Prepares the HUD before the base show runs: it parks the object far below the scene,
		/// routes escape to the pause flow and localizes the score labels once. It also reveals one
		/// mission row per mission of the current level, so the goMissionParams and
		/// txt_missionTitles arrays need at least as many entries as the level has missions.
		/// </summary>
		public IEnumerator Show() 
		{
			gameObject.SetActive(false);
			transform.position=Vector3.down*10000;
			OnEscapePressed=new Game.dOnIEnumerator(OnButtonPauseIE);

			param_highSpeedStr = Localization.Localize("HUD_param_highspeed");
			param_wheelieStr = Localization.Localize("HUD_param_wheelie");
			param_onComingStr = Localization.Localize("HUD_param_oncoming");
			param_startsIn = Localization.Localize("HUD_param_startsin");

			goMissionParams[0].SetActive(false);
			goMissionParams[1].SetActive(false);
			goMissionParams[2].SetActive(false);
			goBuffs.SetActive(false);
			MissionSystem.Level l=MissionSystem.GetActualLevel();
			for(int c=0;c<l.missions.Count;c++)
			{
				goMissionParams[c].gameObject.SetActive(true);
				txt_missionTitles[c].SetText(l.missions[c].ToStringShortName(),true);
			}
			
			yield return GUI2D.Instance.StartCoroutine(base.Show());				
		
			// The buff offer is started only after the base show has finished.
			StartCoroutine(ShowBuffs());
		}
		
		/// <summary>
		/// Offers up to two buffs for six seconds and is skipped in multiplayer or once the
		/// distance is past 500. The buttons are shown by count; for example, one buff shows only
		/// the first button. Each slot starts unselected, with the not-enough-cash marker cleared.
		/// </summary>
		protected IEnumerator ShowBuffs()
		{
			if(User.GameMode==eGameMode.Multiplayer)
				yield break;

			if(GameLogic.Instance.Distance()>500)
				yield break;

			List<BuffManager.Buff> buffs=BuffManager.Instance.GetBuffs();
			
			goBuffs.SetActive(true);
			btn_buffs[0].gameObject.SetActive(buffs.Count>0);
			btn_buffs[1].gameObject.SetActive(buffs.Count>1);
			for(int i=0;i<Mathf.Min(2,buffs.Count);i++)
			{
				txt_buffs_title[i].SetText(buffs[i].desc,true);
				txt_buffs_price[i].SetText("$"+buffs[i].price,true);
				go_buffs_notSelected[i].SetActive(true);
				go_buffs_selected[i].SetActive(false);
				go_buffs_notenoughcash[i].SetActive(false);
			}
			
			yield return new WaitForSeconds(6);
			goBuffs.SetActive(false);
		}

		protected override bool IsEscEnabled()
		{
			return base.isShown && isEscEnabled;
		}
	    
		protected override void OnDestroy () {
			base.OnDestroy();
		}
		
		protected override void Update () {
			base.Update();

			//TUTORIAL #3
			if(wasTutorial3==false && User.MissionLevel<=1)
			{
				if(BikeController.Instance.transform.position.z>150)
				{
					if(User.ControlType==eControlType.Tilt_Manual || User.ControlType==eControlType.TouchOneSide_Manual)
					{
						ShowHUD(7);
						BikeController.Instance.Pause(true);
						PlayerPrefs.SetInt("TUT3",1);
						wasTutorial3=true;
					}
				}
			}

			//TUTORIAL #1
			if(wasTutorial1==false && User.MissionLevel<=1)
			{
				if(BikeController.Instance.transform.position.z>300)
				{
					ShowHUD(5);
					BikeController.Instance.Pause(true);
					PlayerPrefs.SetInt("TUT1",1);
					wasTutorial1=true;
				}
			}
			
			//TUTORIAL #2
			if(wasTutorial2==false && User.MissionLevel==2)
			{
				if(BikeController.Instance.transform.position.z>0)
				{
					ShowHUD(6);
					BikeController.Instance.Pause(true);
					PlayerPrefs.SetInt("TUT2",1);
					wasTutorial2=true;
				}
			}
			
			//BUTTON PRESSED
			if(GUI2D.Instance.tappedObject!=null)
			{
				if(GUI2D.Instance.tappedObject==btn_buffs[0])
				{
					if(BuffManager.Instance.ActivateBuff(0))
					{
						go_buffs_notSelected[0].SetActive(false);
						go_buffs_selected[0].SetActive(true);
					}
					else
					{
						go_buffs_notenoughcash[0].SetActive(true);
					}
				}
				else if(GUI2D.Instance.tappedObject==btn_buffs[1])
				{
					if(BuffManager.Instance.ActivateBuff(1))
					{
						go_buffs_notSelected[1].SetActive(false);
						go_buffs_selected[1].SetActive(true);
					}
					else
					{
						go_buffs_notenoughcash[1].SetActive(true);
					}
				}
				else if(GUI2D.Instance.tappedObject==btnPause) GUI2D.Instance.StartCoroutine(OnButtonPauseIE());
				else if(GUI2D.Instance.tappedObject==btnReviveVideo) OnButtonRevive(true);
				else if(GUI2D.Instance.tappedObject==btnReviveCash) OnButtonRevive(false);
				else if(GUI2D.Instance.tappedObject==btnReviveBackgroundVideo) OnButtonReviveBackground();
				else if(GUI2D.Instance.tappedObject==btnReviveBackgroundCash) OnButtonReviveBackground();
				else if(GUI2D.Instance.tappedObject==btn_controlTilt) OnButtonControl(eControlType.Tilt);
				else if(GUI2D.Instance.tappedObject==btn_controlTouch) OnButtonControl(eControlType.TouchOneSide);
				else if(GUI2D.Instance.tappedObject==btn_controlTouch2) OnButtonControl(eControlType.TouchTwoSides);
				else if(GUI2D.Instance.tappedObject==btn_controlTiltManual) OnButtonControl(eControlType.Tilt_Manual);
				else if(GUI2D.Instance.tappedObject==btn_controlTouchManual) OnButtonControl(eControlType.TouchOneSide_Manual);
				else if(GUI2D.Instance.tappedObject==btn_selectControl) OnButtonControlSelect();
				else if(GUI2D.Instance.tappedObject==btnTutorialBrakeOk || GUI2D.Instance.tappedObject==btnTutorialWheelieOk ||GUI2D.Instance.tappedObject==btnTutorialManualOk) OnButtonTutorial();
				else if(GUI2D.Instance.tappedObject==btnMultiplayerExit) OnButtonMultiplayerExit();
			}
			
			//CONTROL BUTTONS IF ANY OF TOUCH CONTROL IS SELECTED
			for(int c=0;c<Input.touchCount;c++)
			{
				RaycastHit2D hit=Physics2D.Raycast(GUI2D.Instance.GetComponent<Camera>().ScreenToWorldPoint(Input.touches[c].position),Vector2.zero);
				if(hit.transform==null) continue;
			
				if(hit.transform==btnTurnLeft) OnButtonTurnLeft();
				else if(hit.transform==btnTurnRight) OnButtonTurnRight();
				else if(hit.transform==btnBrake) OnButtonBrake();
				else if(hit.transform==btnNitro) OnButtonNitro();
				else if(hit.transform==btnAcceleration) OnButtonAcceleration();
			}
			
			RefreshMissions();

			//COUNTER
			if(txt_counter.gameObject.activeSelf)
			{
				// Worked example: with counter at 3.6 the text reads "3" at scale 1-3*0.15 = 0.55,
				// at 2.x it reads "2" at 0.7, and at 1.x it reads "1" at 0.85. Below 1 the text
				// reads "GO": at 0.75 alpha is 1 and scale is 1, and at 0.25 alpha is 0.5 and
				// scale is 1.55.
				counter-=Time.deltaTime;
				if(counter<0) 
				{
					txt_counter.gameObject.SetActive(false);
					txt_multiplayer_todo.gameObject.SetActive(false);
					// Reset to 4 so the next ShowHUD(1) starts a full countdown. The scale code
					// below still runs this frame, but the text is already hidden.
					counter=4;
				}

				float scale=1;
				if(counter>=1) 
				{
					scale=1-((int)counter*0.15f);
					Color c=txt_counter.color;
					c.a=1;
					txt_counter.color=c;
					txt_counter.SetText(((int)counter).ToString(),true);
				}
				else
				{
					float a= Mathf.Clamp01(counter/0.5f);
					Color c=txt_counter.color;
					scale=1+((1-a)*1.1f);
					c.a=a;
					txt_counter.color=c;
					txt_counter.SetText(string.Empty,true);
					txt_counter.SetText("GO",true);
				}
				
				txt_counter.transform.localScale=new Vector3(scale,scale,scale);
			}
		}
		
		/// <summary>
		/// star is zero-based, so 0 is displayed as 1.
		/// </summary>
		public void UpdateStar(int star)
		{
			txt_Star.SetText((star+1).ToString(),true);
			ps_levelUp.Play();
			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Pursuit_Level_01);
		}
		
		/// <summary>
		/// Stores the chosen scheme, reports it to analytics and moves the selected marker to it.
		/// Manual acceleration on the bike is turned on only for the two manual schemes.
		/// </summary>
		void OnButtonControl(eControlType type)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			User.ControlType=type;

			Dictionary<string,string> analPars=new Dictionary<string, string>();
			analPars.Add("Mode",User.ControlType.ToString());
			PluginManager.analytics.TrackEvent(eEvent.ControlModeChanged,analPars,false);
			
			goControlSelected_Tilt.SetActive(User.ControlType==eControlType.Tilt);
			goControlSelected_Touch.SetActive(User.ControlType==eControlType.TouchOneSide);
			goControlSelected_Touch2.SetActive(User.ControlType==eControlType.TouchTwoSides);
			goControlSelected_TiltManual.SetActive(User.ControlType==eControlType.Tilt_Manual);
			goControlSelected_TouchManual.SetActive(User.ControlType==eControlType.TouchOneSide_Manual);
			BikeController.Instance.isManualAccelerationEnabled=User.ControlType==eControlType.Tilt_Manual || User.ControlType==eControlType.TouchOneSide_Manual;
		}

		/// <summary>
		/// Leaves the first-play control selection: it undoes Init's timeScale 0 and pause, then
		/// rebuilds the input buttons for the chosen scheme.
		/// </summary>
		void OnButtonControlSelect()
		{
			Time.timeScale=1;
			BikeController.Instance.Pause(false);
			ShowHUD(1);
			RefreshControls();
		}

		void OnButtonTutorial()
		{
			Time.timeScale=1;
			BikeController.Instance.Pause(false);
			ShowHUD(1);
			// A negative counter makes the next Update hide the countdown that ShowHUD(1) just
			// turned on, so play resumes with no recount.
			counter=-1;
		}
		
		void OnButtonMultiplayerExit()
		{
			MultiplayerVersusGUI.DeleteOpponentCacheFromDisc ();
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			Application.LoadLevel((int)eScene.main);
		}
		
		/// <summary>
		/// Runs every frame. A mission counts as failed when it is unfinished and past its time
		/// limit, or, for one-match missions, past its maxDistance. Finished and failed missions
		/// show only their status icon. Open missions show title, value, mode icons and a progress
		/// bar.
		/// </summary>
		void RefreshMissions()
		{
			MissionSystem.Level l=MissionSystem.GetActualLevel();
			for(int c=0;c<l.missions.Count;c++)
			{
				bool isFailed=false;
				if(!MissionSystem.IsMissionFinished(c) && l.missions[c].timeLimit>0 && MissionSystem.ingameParams.time>l.missions[c].timeLimit) isFailed=true;
				if(!MissionSystem.IsMissionFinished(c) && l.missions[c].maxDistance>0 && MissionSystem.ingameParams.distance>l.missions[c].maxDistance && l.missions[c].isOneMatch) isFailed=true;
				
				if(MissionSystem.IsMissionFinished(c) || isFailed)
				{
					goMissionCompleted[c].SetActive(!isFailed);
					goMissionFailed[c].SetActive(isFailed);
					goMissionOncomingTraffic[c].SetActive(false);
					goMissionPoliceChase[c].SetActive(false);
					
					txt_missionTitles[c].gameObject.SetActive(false);
					txt_missionValues[c].gameObject.SetActive(false);	
					progressBars[c].gameObject.SetActive(false);
					goMissionWheelie[c].gameObject.SetActive(false);					
				}
				else
				{
					goMissionCompleted[c].SetActive(false);
					goMissionFailed[c].SetActive(false);
					goMissionOncomingTraffic[c].SetActive(l.missions[c].isOnlyOpposingLane);
					goMissionWheelie[c].SetActive(l.missions[c].isOnlyWheelie);
					goMissionPoliceChase[c].SetActive(l.missions[c].isPoliceChase || l.missions[c].type==MissionSystem.Mission.eType.reachPoliceLevel);
					
					txt_missionTitles[c].gameObject.SetActive(true);
					txt_missionValues[c].gameObject.SetActive(true);
					// Before a distance window opens, the value reads "starts in" with the
					// remaining kilometres; for example, minDistance 2000 and distance 500 give
					// 1.5.
					if(l.missions[c].maxDistance>0 && l.missions[c].minDistance>MissionSystem.ingameParams.distance) txt_missionValues[c].SetText(string.Format(param_startsIn,Util.FormatFloat((l.missions[c].minDistance-MissionSystem.ingameParams.distance)/1000f)),true);
					else txt_missionValues[c].SetText(MissionSystem.ToStringParamProgress(c),true);
					if(l.missions[c].maxDistance>0) progressBars[c].gameObject.SetActive(MissionSystem.ingameParams.distance>l.missions[c].minDistance);						
					
					// The bar shows remaining share. With a 60 s limit at 15 s it shows 0.75. With
					// a window of 1000 to 3000 at distance 1500 it shows 1-500/2000 = 0.75. The
					// bar is hidden when there is no time limit (-1) and no maxDistance.
					if(l.missions[c].timeLimit==-1 && l.missions[c].maxDistance<=0) progressBars[c].gameObject.SetActive(false);
					else if(l.missions[c].timeLimit>0) progressBars[c].SetProgress(1-Mathf.Clamp01(MissionSystem.ingameParams.time/l.missions[c].timeLimit));
					else progressBars[c].SetProgress(1-Mathf.Clamp01((MissionSystem.ingameParams.distance-l.missions[c].minDistance)/(l.missions[c].maxDistance-l.missions[c].minDistance)));
				}
			}
		}
		
		/// <summary>
		/// Chooses the layout transform for the current control type, falling back to two-sided
		/// touch. Each input button is shown and moved to the layout's child of the matching name
		/// only if that child exists. Nitro also needs mission level 2 or higher.
		/// </summary>
		void RefreshControls()
		{
			Transform tr=goControlTouchTwoSides;
			if(User.ControlType==eControlType.TouchOneSide) tr=goControlTouchOneSide;
			if(User.ControlType==eControlType.TouchTwoSides) tr=goControlTouchTwoSides;
			if(User.ControlType==eControlType.Tilt) tr=goControlTilt;
			if(User.ControlType==eControlType.TouchOneSide_Manual) tr=goControlTouchOneSideManual;
			if(User.ControlType==eControlType.Tilt_Manual) tr=goControlTiltManual;
		
			btnTurnLeft.gameObject.SetActive(false);
			if(tr.Find("TurnLeft")!=null) 
			{
				btnTurnLeft.gameObject.SetActive(true);
				btnTurnLeft.transform.position=tr.Find("TurnLeft").transform.position;
			}
			btnTurnRight.gameObject.SetActive(false);
			if(tr.Find("TurnRight")!=null)
			{
				btnTurnRight.gameObject.SetActive(true);
				btnTurnRight.transform.position=tr.Find("TurnRight").transform.position;
			}
			btnBrake.gameObject.SetActive(false);
			if(tr.Find("Brake")!=null)
			{
				btnBrake.gameObject.SetActive(true);
				btnBrake.transform.position=tr.Find("Brake").transform.position;
			}
			
			btnNitro.gameObject.SetActive(false);
			if(tr.Find("Wheelie")!=null)
			{
				btnNitro.gameObject.SetActive(User.MissionLevel>=2);
				btnNitro.transform.position=tr.Find("Wheelie").transform.position;
			}
			btnAcceleration.gameObject.SetActive(false);
			if(tr.Find("Acceleration")!=null)
			{
				btnAcceleration.gameObject.SetActive(true);
				btnAcceleration.transform.position=tr.Find("Acceleration").transform.position;
			}
		}
		
		/// <summary>
		/// Called with fresh race values; the distance arrives in metres and is shown in
		/// kilometres. The score text is only rewritten when the score is a multiple of 3. The
		/// parameter lines list high speed (from UpdateSpeed), wheelie and oncoming traffic, one
		/// per line.
		/// </summary>
		public void UpdateScores(int _score,int _distance,int _combo,int _comboMult,float _scoreMult,float _comboTimeT,float wheelieTime,float onComingTrafficTime,bool isPoliceChase)
		{
			if(_score%3==0) txt_score.SetText(Util.FormatCash(_score),false);
			if(lastDistance!=_distance/1000f)
			{
				lastDistance=_distance/1000f;
				txt_distance.SetText(Util.FormatFloat(lastDistance)+" km",false);
			}
			txt_scoreMul.SetText("x"+Mathf.RoundToInt(_scoreMult),false);
			txt_comboMul.SetText("x"+_comboMult,false);
			pb_comboTime.SetProgress(_comboTimeT);
			
			scoreParams=string.Empty;
			if(isHighSpeed) scoreParams+=param_highSpeedStr+"\n";
			if(wheelieTime>0) scoreParams+=param_wheelieStr+"\n";
			if(onComingTrafficTime>0) scoreParams+=param_onComingStr+"\n";
			txt_scoreParams.SetText(scoreParams,false);
			
			if(lastComboMult!=_comboMult)
			{
				lastComboMult=_comboMult;
				goCombo.SetActive(_comboMult>0);
			}
			
			// While a chase is on, the red light's alpha follows sin(time*20)+1 and the blue light
			// gets 1 minus that, so the two lights alternate.
			if(goSiren.activeSelf!=isPoliceChase) goSiren.SetActive(isPoliceChase);
			if(isPoliceChase)
			{
				Color c=rendSirenLightRed.material.color;
				c.a=Mathf.Max(Mathf.Sin(Time.time*20)+1,0);
				rendSirenLightRed.material.color=c;
				
				Color c2=rendSirenLightBlue.material.color;
				c2.a=1-c.a;
				rendSirenLightBlue.material.color=c2;
			}
		}

		/// <summary>
		/// Example with _maxspeed 200: the high-speed label shows from 160, and topSpeedTime adds
		/// up only while speed stays at 195 or above. It resets to 0 as soon as speed drops below
		/// that.
		/// </summary>
		public void UpdateSpeed(int _speed,int _maxspeed)
		{
			isHighSpeed=_speed>=_maxspeed*0.8f;
			if(_speed>=_maxspeed-5) topSpeedTime+=Time.deltaTime;
			else topSpeedTime=0;
		}

		float lastTime=-1;
		Vector3 enemyScreenPosSmoothed=Vector3.zero;
		/// <summary>
		/// progress and enemyProgress run from 0 to 1 over the course. Updates stop once this
		/// player's progress reaches 1. The icons are placed along 0 to 950 local x, and the gap is
		/// shown as metres at 5000 per unit of progress; for example, 0.52 against 0.50 reads "+100
		/// m".
		/// </summary>
		public void UpdateMultiplayer(float time,float progress,float enemyTime,float enemyProgress,Vector3 enemyPos)
		{
			if(progress>=1) return;

			if(lastTime!=time/0.1f)
			{
				lastTime=time;
				txt_multiplayer_elapsed_time.SetText(Util.GetFormattedTimeMillisec(time),false);
			}
			pb_multiplayer_my.SetProgress(Mathf.Clamp01(progress));
			pb_multiplayer_enemy.SetProgress(Mathf.Clamp01(enemyProgress));
			
			Vector3 v1=icon_my_progress.transform.localPosition;
			v1.x=Mathf.Lerp(0,950,progress);
			icon_my_progress.transform.localPosition=v1;
			Vector3 v2=icon_enemy_progress.transform.localPosition;
			v2.x=Mathf.Lerp(0,950,enemyProgress);
			icon_enemy_progress.transform.localPosition=v2;
			
			multiplayer_playerInfo1.UpdateStats(Mathf.RoundToInt((progress-enemyProgress)*5000),time,progress>=1,progress>=enemyProgress,true);
			multiplayer_playerInfo2.UpdateStats(Mathf.RoundToInt((enemyProgress-progress)*5000),enemyTime,enemyProgress>=1,enemyProgress>progress,false);

			float dist=Mathf.RoundToInt((progress-enemyProgress)*5000);
			txt_enemyInfo_distance.SetText((dist>0 ? "+" : string.Empty)+dist+ " m",true);

			// The label floats higher the further ahead the enemy is. dist -100 lifts it 15 units,
			// while any lead for this player keeps it at 5.
			Vector3 screenPos=enemyPos+Vector3.up*Mathf.Max(-dist*0.15f,5);
			
			Vector3 t;			
			float dz=screenPos.z-Camera.main.transform.position.z;
			// When the enemy is within 3 units ahead of the main camera or behind it, the label is
			// pinned to a viewport path instead of being projected. For example, dz 1.5 gives z
			// 0.5 and a viewport y of 0.8-0.3 = 0.5, and x comes from the lateral offset to the
			// bike divided by 20, clamped to ±0.4 around the centre.
			if(dz<3)
			{
				//LOOK AT CENTER
				float z=(3-Mathf.Max(dz,0))/3;
				screenPos.z=Camera.main.transform.position.z+z*3;
				screenPos.y=Camera.main.transform.position.y-z*0.2f;
				t=GUI2D.Instance.GetComponent<Camera>().ViewportToWorldPoint(new Vector3((Mathf.Clamp((screenPos.x-BikeController.Instance.transform.position.x)/20,-0.4f,0.4f))+0.5f,0.8f-(z*0.6f),0));
			}
			else
			{
				Vector3 pos=Camera.main.WorldToViewportPoint(screenPos);
				t=GUI2D.Instance.GetComponent<Camera>().ViewportToWorldPoint(pos);
			}
			t.z=0;

			// Vector3.zero stands for "not placed yet"; after that the label eases toward the
			// target at a rate of 20 per second.
			if(enemyScreenPosSmoothed==Vector3.zero) enemyScreenPosSmoothed=t;
			else enemyScreenPosSmoothed+=(t-enemyScreenPosSmoothed)*Time.deltaTime*20;
			goEnemyInfos.transform.position=enemyScreenPosSmoothed;

			// Latched: once the enemy finishes, the finished marker stays on.
			if(enemyProgress>=1) isEnemyFinished=true;
			goMultiPlayerEnemyFinished.SetActive(isEnemyFinished);
		}
		
		public IEnumerator OnMultiplayerFinish(float time)
		{
			txt_multiplayer_elapsed_time.SetText(string.Empty,true);

			goMultiPlayerFinished.SetActive(true);
			goMultiPlayerFinished.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(3);
		}
		
		public void ShowLevelCompleted()
		{
			trLevelCompleted.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Waits for any running banner, then plays the particles of the first mission slot whose
		/// type matches. The banner slides from y 150 to 0 in 0.5 s (t grows 2 per second), holds
		/// for 3 s and slides back. If the level is then complete, it shows the level banner and
		/// starts GameLogic's OnDie.
		/// </summary>
		public IEnumerator ShowMissionCompleted(MissionSystem.Mission mission)
		{
			while(missionsInQueue>0) yield return 0;
			missionsInQueue++;
			
			List<MissionSystem.Mission> missions=MissionSystem.GetActualLevel().missions;
			for(int c=0;c<missions.Count;c++)			
			{
				if(missions[c].type==mission.type)
				{
					psMissionCompleted[c].Play(true);
					break;
				}
			}
			txtMissionCompletedTitle.SetText(mission.ToString(),true);
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Mission_Complete_01);
			
			float t=0;
			Vector3 pos=trMissionCompleted.localPosition;
			while(t<1)
			{
				t+=Time.deltaTime*2;
				pos.y=Mathf.Lerp(150,0,t);
				trMissionCompleted.localPosition=pos;
				yield return 0;
			}
			
			yield return new WaitForSeconds(3);
			
			t=0;
			while(t<1)
			{
				t+=Time.deltaTime*2;
				pos.y=Mathf.Lerp(0,150,t);
				trMissionCompleted.localPosition=pos;
				yield return 0;
			}
			
			if(MissionSystem.IsLevelCompleted())
			{
				ShowLevelCompleted();
				GameLogic.Instance.StartCoroutine(GameLogic.Instance.OnDie(null));
			}

			missionsInQueue--;
		}
		
		/// <summary>
		/// Blinks the roadblock warning for 2 s: it is visible while cos(t*10) is positive, about
		/// every 0.63 s.
		/// </summary>
		public IEnumerator ShowPoliceRoadblockMessage()
		{			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			
			float t=0;
			while(t<2)
			{
				t+=Time.deltaTime;
				trPoliceRoadblockMessage.gameObject.SetActive(Mathf.Cos(t*10)>0);
				yield return 0;
			}
			trPoliceRoadblockMessage.gameObject.SetActive(false);
		}
		
		public int hudState=-1;
		
		/// <summary>
		/// Panel states: 0 hides every panel, 1 is gameplay, 2 is video revive, 3 is cash revive, 4
		/// is control select, and 5, 6 and 7 are the brake, wheelie and manual tutorials. Only
		/// state 1 enables escape and turns on the countdown and its multiplayer caption.
		/// </summary>
		public void ShowHUD(int n)
		{
			hudState=n;
			
			isEscEnabled=n==1;
			if(goHUD!=null) goHUD.SetActive(n==1);
			if(goReviveForVideo!=null) goReviveForVideo.SetActive(n==2);
			if(goReviveForCash!=null) goReviveForCash.SetActive(n==3);
			if(goControlSelect!=null) goControlSelect.SetActive(n==4);
			if(goTutorialBrake!=null) goTutorialBrake.SetActive(n==5);
			if(goTutorialWheelie!=null) goTutorialWheelie.SetActive(n==6);
			if(goTutorialManual!=null) goTutorialManual.SetActive(n==7);

			txt_counter.gameObject.SetActive(n==1);
			txt_multiplayer_todo.gameObject.SetActive(txt_counter.gameObject.activeSelf);
			
			Debug.Log("---------------------- SHOW HUD - "+n);
			if(User.MissionLevel<2) btnNitro.gameObject.SetActive(false);
			
			goSinglePlayer.SetActive(User.GameMode!=eGameMode.Multiplayer);
			goMultiPlayer.SetActive(User.GameMode==eGameMode.Multiplayer);
			
			goMultiPlayerFinished.SetActive(false);
		}
		
		bool isCashRevive;
		[System.NonSerialized]
		public bool IsReviveInProgress;
		
		/// <summary>
		/// Offers a revive only from the fifth play on. Video is tried on the first death with 70%
		/// chance, or whenever cash is short, if an ad is available; otherwise cash is offered if
		/// affordable, or nothing. reviveCount must be a valid index into REVIVE_CASH_COST.
		/// </summary>
		public IEnumerator WaitForRevive(int reviveCount)
		{
			if(User.PlayCount<5) yield break;
			bool isVideoOffered=false;
			if(reviveCount==0 && Random.value<0.7f || User.Cash<GameLogic.REVIVE_CASH_COST[reviveCount])
			{
				if(PluginManager.ads.IsVideoAdAvailable())
				{
					ShowHUD(2);
					isVideoOffered=true;
				}
			}
			if(!isVideoOffered)
			{
				if(User.Cash>=GameLogic.REVIVE_CASH_COST[reviveCount])
				{
					ShowHUD(3);
					txt_reviveCash.SetText("$"+Util.FormatCash(GameLogic.REVIVE_CASH_COST[reviveCount]),true);
				}
				else
				{
					yield break;
				}
			}

				// Over 4 s the shader _Alpha rises from 0 to 1; at reviveT 1 it is 0.75. Taps
				// elsewhere shorten the wait by 2 s each.
				reviveT=4;
				while(reviveT>0)
				{
					reviveT-=Time.deltaTime;
					if(rend_reviveVideo!=null) rend_reviveVideo.material.SetFloat("_Alpha",1f-reviveT/4f);
					if(rend_reviveCash!=null) rend_reviveCash.material.SetFloat("_Alpha",1f-reviveT/4f);
					yield return 0;
				}
				
				// With no revive taken, every panel is hidden.
				if(!GameLogic.wasRevived) ShowHUD(0);
				
				yield return new WaitForSeconds(0.2f);
				
				while(reviveBtnTappedState>0) yield return 0;
		}
		
		IEnumerator FlashInputButtons() {
			Color c=Color.white;
			c.a=0.75f;
			while(c.a>0.45f)
			{
				c.a-=Time.deltaTime*0.05f;
				foreach(MeshRenderer r in rend_inputIcons) 
				{
					// Stops fading altogether if any icon or its material is missing.
					if(r==null || r.material==null) yield break;
					r.material.color=c;
				}
				yield return 0;
			}
		}
		
		IEnumerator OnButtonPauseIE()
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			BikeController.Instance.Pause(true);
			GUI2D.Instance.CloseGUI(this);
			// The HUD closes itself before the pause screen opens; the arguments are passed to
			// OpenGUI as the pause, garage and hud IDs.
			GUI2D.Instance.OpenGUI(GUI2D.eID.pause,GUI2D.eID.garage,GUI2D.eID.hud);
			yield break;
		}
		
		void OnButtonTurnLeft()
		{
			BikeController.Instance.turnLeft=true;
			BikeController.Instance.turning=1;
		}
		
		void OnButtonTurnRight()
		{
			BikeController.Instance.turnRight=true;
			BikeController.Instance.turning=1;
		}
		
		void OnButtonBrake()
		{
			// Input is ignored until BikeController's counter is below 1.
			if(BikeController.Instance.counter<1)
				BikeController.Instance.brake=true;
		}
		
		void OnButtonNitro()
		{
			if(BikeController.Instance.counter<1)
				BikeController.Instance.nitro=true;
		}

		void OnButtonAcceleration()
		{
			if(BikeController.Instance.counter<1)
				BikeController.Instance.accelerate_manual=true;
		}
		
		int reviveBtnTappedState=0;
		
		/// <summary>
		/// Ends the revive wait at once and returns to state 1. With video chosen and an ad
		/// available, sound is muted and the completion and cancel callbacks are registered before
		/// the ad starts. Otherwise the cost is charged by revive count and completion runs
		/// directly, with isCashRevive set so analytics logs the revive as cash.
		/// </summary>
		void OnButtonRevive(bool forVideo)
		{			
			reviveBtnTappedState=1;
			IsReviveInProgress=true;
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			reviveT=0;
			
			ShowHUD(1);
			isCashRevive=false;

			if(forVideo && PluginManager.ads.IsVideoAdAvailable())
			{
				SoundManager.Instance.StopAmbient();
				SoundManager.Instance.StopMusic();
				BikeController.Instance.SoundPause(true);
				Game.LastVideoAction=OnVideoCompleted;
				Game.LastVideoCancelledAction=OnVideoCancelled;
				isCashRevive=false;
				PluginManager.ads.ShowVideoAd();
			}
			else
			{
				User.ReviveForCash(BikeController.Instance.reviveCount);
		        isCashRevive=true;
				GUI2D.Instance.StartCoroutine(OnVideoCompleted());
			}
		}
		
		void OnButtonReviveBackground()
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			reviveT-=2;
		}
		
		/// <summary>
		/// Shared finish for both revive paths: it logs the type, clears reviveBtnTappedState so
		/// WaitForRevive can return, revives the game and bike, and restores the HUD. Music and the
		/// ambient sound, storm for the tropical storm level, restart after the end of the frame.
		/// </summary>
		public IEnumerator OnVideoCompleted()
		{
			Dictionary<string,string> analPars=new Dictionary<string, string>();
			analPars.Add("Type",isCashRevive ? "Cash" : "Video");
			PluginManager.analytics.TrackEvent(eEvent.Revive,analPars,false);

			reviveBtnTappedState=0;
		
			GameLogic.Instance.Revive();
			GameLogic.wasRevived=true;
			BikeController.Instance.Revive(false);
		
			ShowHUD(1);	
			yield return new WaitForEndOfFrame();
			SoundManager.Instance.PlayMusic(false);
			SoundManager.Instance.PlayAmbient(RoadGenerator.Instance.levelData.LevelType==eLevel.TropicalStorm ? SoundManager.eAmbientType.Storm : SoundManager.eAmbientType.Normal);		
	
			IsReviveInProgress=false;
			
			yield return 0;
		}
		
		/// <summary>
		/// Clears the revive state, marks the player as not revived, hides every panel and restarts
		/// the music.
		/// </summary>
		public IEnumerator OnVideoCancelled()
		{
			reviveBtnTappedState=0;
			IsReviveInProgress=false;
			GameLogic.wasRevived=false;
			ShowHUD(0);
			SoundManager.Instance.PlayMusic(false);

			yield return 0;
		}
}
