// The game's two scenes as the engine would load them: the objects each holds and the scene data
// the scripts need (lane positions, the pool's car types, arrays a screen indexes). Every other
// serialized field is left to the engine stand-in's blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using EZCameraShake;
using UnityEngine;

/// <summary>
/// Register must run before EngineHost.LoadScene; it only hands the two builders over as delegates,
/// and nothing is built here.
/// </summary>
public static class Scenes {
	public static void Register() {
		EngineHost.MarkTemplateField(typeof(RoadGenerator), "roadPiece");
		// The game scene is registered under a literal 2, because eScene names only main (1).
		EngineHost.RegisterScene((int)eScene.main, "main", BuildMain);
		EngineHost.RegisterScene(2, "game", BuildGame);
	}

	/// <summary>
	/// The menu-side objects come first. The garage camera's child is tagged MainCamera, the tag
	/// Unity's Camera.main looks up, and its Camera goes into GarageCamera.cam.
	/// </summary>
	static void BuildMain() {
		BuildMenuSide();
		GameObject garage = new GameObject("GarageCamera");
		GarageCamera gc = garage.AddComponent<GarageCamera>();
		GameObject cam = Child(garage.transform, "Main Camera");
		cam.tag = "MainCamera";
		gc.cam = cam.AddComponent<Camera>();
		cam.AddComponent<ZZPostEffect>();
		new GameObject("Podiums").AddComponent<Podiums>();
	}

	static void BuildGame() {
		BuildMenuSide();
		new GameObject("GameLogic").AddComponent<GameLogic>();
		new GameObject("RoadGenerator").AddComponent<RoadGenerator>();

		// Rig, pivot and camera are nested three deep. Child keeps each local transform at
		// identity, so the camera starts at the rig's origin.
		GameObject rig = new GameObject("CameraRig");
		GameObject pivot = Child(rig.transform, "CameraPivot");
		GameObject cam = Child(pivot.transform, "Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<BikeCamera>();
		cam.AddComponent<CameraShaker>();

		GameObject bikeGo = new GameObject("Bike");
		BikeController bc = bikeGo.AddComponent<BikeController>();
		// One 0.8 × 1.5 × 2 box serves as both the gameplay collider and the crash collider.
		BoxCollider body = bikeGo.AddComponent<BoxCollider>();
		body.size = new Vector3(0.8f, 1.5f, 2f);
		bc.gameplayCollider = body;
		bc.crashCollider = body;

		CarPool pool = new GameObject("CarPool").AddComponent<CarPool>();
		List<Car> types = new List<Car>();
		// Colours are cycled over the car types. With six types and five colours, ambulance is
		// red, bus grey, firetruck green, policecar blue, sportcar white, and taxi wraps back to
		// red.
		Array colors = Enum.GetValues(typeof(eCarColor));
		int n = 0;
		foreach (eCarType t in Enum.GetValues(typeof(eCarType))) {
			types.Add(CarTemplate(t, (eCarColor)colors.GetValue(n++ % colors.Length)));
		}
		pool.carTypes = types.ToArray();
		List<CarGenerator> lanes = new List<CarGenerator>();
		// Four lanes 4 apart and centred on x = 0, all sharing the one car pool; each is named
		// after its x, as Lane -6.
		foreach (float x in new[] { -6f, -2f, 2f, 6f }) {
			CarGenerator g = new GameObject("Lane " + x).AddComponent<CarGenerator>();
			g.transform.position = new Vector3(x, 0, 0);
			g.pool = pool;
			lanes.Add(g);
		}

		BarrierGenerator bg = new GameObject("BarrierGenerator").AddComponent<BarrierGenerator>();
		bg.carGenerators = lanes.ToArray();
		bg.carpool = pool;
		bg.barrierpool = new GameObject("BarrierPool").AddComponent<BarrierPool>();
		GameObject barrier = EngineHost.CreateTemplate("Roadblock");
		barrier.layer = LayerMask.NameToLayer("Traffic");
		barrier.AddComponent<Barrier>();
		// Police cars across the road, leaving a gap in the middle to ride through.
		foreach (float x in new[] { -5.5f, 5.5f }) {
			// Each box is 7.5 wide around x = ±5.5, so together they cover -9.25 to -1.75 and 1.75
			// to 9.25, leaving a 3.5 wide gap around x = 0.
			BoxCollider side = barrier.AddComponent<BoxCollider>();
			side.center = new Vector3(x, 0, 0);
			side.size = new Vector3(7.5f, 2f, 2f);
		}
		bg.barrierpool.barrierTypes = new[] { barrier };
	}

	/// <summary>The menu-side objects both scenes hold.</summary>
	static void BuildMenuSide() {
		GameObject guiCam = new GameObject("GUICamera");
		guiCam.AddComponent<Camera>();
		GUI2D gui = guiCam.AddComponent<GUI2D>();
		new GameObject("Game").AddComponent<Game>();
		new GameObject("PluginManager").AddComponent<PluginManager>();
		new GameObject("IPodMusicPlugin").AddComponent<IPodMusicPlugin>();

		SoundManager sm = new GameObject("SoundManager").AddComponent<SoundManager>();
		// One blank clip per eSoundClip2D value, added in enum order and named after the value.
		foreach (SoundManager.eSoundClip2D c in Enum.GetValues(typeof(SoundManager.eSoundClip2D)))
			sm.l_sounds.Add(new AudioClip { name = c.ToString() });
		// The motor sound is a template object whose AudioSource clip carries the template's name.
		GameObject motor = EngineHost.CreateTemplate(SoundManager.eSoundClip3D.fx_motor.ToString());
		AudioSource motorSound = motor.AddComponent<AudioSource>();
		motorSound.clip = new AudioClip { name = motor.name };
		sm.l_sounds3D.Add(motorSound);
		// The music and ambient tracks, looping.
		foreach (string f in new[] { "menuMusic", "gameMusic", "ambient", "ambientStorm" }) {
			// Each name must match a public SoundManager field, because GetField returns null for
			// any other name and SetValue then throws.
			AudioSource track = Child(sm.transform, f).AddComponent<AudioSource>();
			track.clip = new AudioClip { name = f };
			track.loop = true;
			typeof(SoundManager).GetField(f).SetValue(sm, track);
		}

		Localization loc = new GameObject("Localization").AddComponent<Localization>();
		// One Language per eLanguage from English up to MAX, with MAX itself excluded; only
		// English starts enabled.
		for (Language.eLanguage l = Language.eLanguage.English; l < Language.eLanguage.MAX; l++)
			loc.languages.Add(new Language { language = l, Enabled = l == Language.eLanguage.English });

		// Screens dereferences GUI2D's p_ screen fields immediately, so this order has to stay;
		// Bikes comes last.
		EngineHost.FillPlaceholders(guiCam);
		Screens(gui);
		Bikes();
	}

	/// <summary>The fixed rows the screens index or iterate.</summary>
	static void Screens(GUI2D gui) {
		Arr(gui.p_GarageGUI, "btnBikeColors", 1);
		Transform color = gui.p_GarageGUI.btnBikeColors[0];
		Child(color, "color").AddComponent<MeshRenderer>();
		Child(color, "active");
		Arr(gui.p_GarageGUI, "garageMats", 1);
		foreach (string f in new[] { "rend_inputIcons", "goLightsOff", "goLightsOn" }) Arr(gui.p_Hud, f, 3);
		// Every mission row array is sized to MISSIONS_PER_LEVEL, the same count used for the
		// missions list below.
		foreach (string f in new[] { "goMissionParams", "txt_missionTitles", "txt_missionValues", "goMissionCompleted", "goMissionFailed",
			"goMissionOncomingTraffic", "goMissionPoliceChase", "goMissionWheelie", "psMissionCompleted", "progressBars" })
			Arr(gui.p_Hud, f, MissionSystem.MISSIONS_PER_LEVEL);
		foreach (string f in new[] { "btn_buffs", "go_buffs_notenoughcash", "go_buffs_notSelected", "go_buffs_selected", "txt_buffs_title", "txt_buffs_price" })
			Arr(gui.p_Hud, f, 2);
		// Each of the five control layouts gets the same five named children, 25 in all.
		foreach (Transform layout in new[] { gui.p_Hud.goControlTouchOneSide, gui.p_Hud.goControlTouchTwoSides, gui.p_Hud.goControlTilt,
			gui.p_Hud.goControlTouchOneSideManual, gui.p_Hud.goControlTiltManual })
			foreach (string b in new[] { "TurnLeft", "TurnRight", "Brake", "Wheelie", "Acceleration" }) Child(layout, b);
		Arr(gui.p_MissionGUI, "missions", MissionSystem.MISSIONS_PER_LEVEL);
		Arr(gui.p_ResultsGUI, "upgradeTutorialIcons", 3);
		// Shop rows follow ShopGUI.iapPackValues.Count, so adding a pack value adds a row.
		foreach (string f in new[] { "btn_buyPack", "txt_pack_value", "txt_pack_price" }) Arr(gui.p_ShopGUI, f, ShopGUI.iapPackValues.Count);
		Arr(gui.p_GameModeGUI, "goTypes", 2);
		foreach (GameObject g in new[] { gui.p_Hud.goMultiPlayerFinished, gui.p_ResultsGUI.go_best_distance, gui.p_ResultsGUI.go_best_score })
			g.AddComponent<Animation>();
		foreach (MissionElement m in gui.p_MissionGUI.missions) m.gameObject.AddComponent<Animation>();
		// The starter pack popup is hidden until the garage offers it.
		gui.p_GarageGUI.goStarterPack.SetActive(false);
		// One card per entry of allSkillz, named card_ plus the skill type, with its btn_ child as
		// the card's button.
		foreach (SkillTreeManager.Skill s in SkillTreeManager.allSkillz) {
			SkillCard card = Child(gui.p_skillTreeGUI.transform, "card_" + s.type).AddComponent<SkillCard>();
			card.type = s.type;
			card.btn = Child(card.transform, "btn_" + s.type).transform;
		}
		EngineHost.FillPlaceholders(gui.gameObject);
		// Only public GUI2D fields whose name starts with p_ and whose value is a Component are
		// visited; a null value fails the is test and is skipped.
		foreach (FieldInfo f in typeof(GUI2D).GetFields())
			if (f.Name.StartsWith("p_") && f.GetValue(gui) is Component c) {
				EngineHost.FillPlaceholders(c.gameObject);
				ButtonFaces(c.transform);
			}
		// Containers runs after ButtonFaces because SetParent moves a button's whole subtree, so
		// its face child goes along with it.
		Containers(gui);
		foreach (TextMesh l in new[] { gui.p_TopBarGUI.lbl_moreCash, gui.p_TopBarGUI.lbl_levelTitle }) l.gameObject.AddComponent<GUI_TextMesh>();
	}

	/// <summary>Each button inside the container its screen shows and hides it with.</summary>
	static void Containers(GUI2D gui) {
		GarageGUI garage = gui.p_GarageGUI;
		Inside(garage, "goBuyBike", "btn_buyBike");
		Inside(garage, "goLockedBike", "btn_earlyUnlockBike");
		Inside(garage, "goPremiumBike", "btn_buyPremiumBike");
		Inside(garage, "goBikeColors", "btnBikeColors");
		Inside(garage, "goCrossPromoGCZ", "btn_crossPromoGCZ_download", "btn_crossPromoGCZ_close");
		Inside(garage, "goCrossPromoTurbo", "btn_crossPromoTurbo_download", "btn_crossPromoTurbo_close");
		Inside(garage, "goStarterPack", "btnStarterPackBuy", "btnStarterPackClose");
		Inside(garage, "goWeekendSaleBtn", "btnWeekendSale");
		Inside(garage, "goWeekendSalePopup", "btnWeekendSaleBuy1", "btnWeekendSaleBuy2", "btnWeekendSaleClose");
		foreach (MissionElement m in gui.p_MissionGUI.missions) Inside(m, "goInProgress", "btn_skip", "txt_skip_price");
		HUD hud = gui.p_Hud;
		Inside(hud, "goHUD", "btnPause", "btnTurnLeft", "btnTurnRight", "btnBrake", "btnNitro", "btnAcceleration");
		Inside(hud, "goReviveForVideo", "btnReviveVideo", "btnReviveBackgroundVideo");
		Inside(hud, "goReviveForCash", "btnReviveCash", "btnReviveBackgroundCash");
		Inside(hud, "goControlSelect", "btn_controlTouch", "btn_controlTouch2", "btn_controlTilt", "btn_controlTouchManual", "btn_controlTiltManual", "btn_selectControl");
		Inside(hud, "goTutorialBrake", "btnTutorialBrakeOk");
		Inside(hud, "goTutorialWheelie", "btnTutorialWheelieOk");
		Inside(hud, "goTutorialManual", "btnTutorialManualOk");
		Inside(hud, "goBuffs", "btn_buffs");
		Inside(hud, "goMultiPlayer", "btnMultiplayerExit");
		Inside(gui.p_ResultsGUI, "bikeUpgradeTutorial", "btnBikeUpgradeTutorial", "upgradeTutorialIcons");
		Inside(gui.p_skillTreeGUI, "go_tutorial", "btn_closetutorial");
		foreach (MultiplayerPlayerInfoGUI p in new[] { gui.p_MultiplayerResultsGUI.playerInfo1, gui.p_MultiplayerResultsGUI.playerInfo2 })
			Inside(p, "go_loser", "btn_loser_video");
	}

	/// <summary>Moves the objects of the fields (or of each element of a list field) of owner into its container field.</summary>
	static void Inside(Component owner, string container, params string[] fields) {
		// The container must be a public field holding a GameObject, or the lookup and cast fail.
		Transform box = ((GameObject)owner.GetType().GetField(container).GetValue(owner)).transform;
		foreach (string f in fields) {
			object v = owner.GetType().GetField(f).GetValue(owner);
			// Arrays and lists are IList and are moved element by element; any other value is
			// wrapped as one element. Each element must be a Component, and SetParent with false
			// keeps its local position, rotation and scale.
			foreach (Component c in v as IList ?? new[] { v }) c.transform.SetParent(box, false);
		}
	}

	/// <summary>Each button has its collider and its face as first child, where the tap effect is placed.</summary>
	static void ButtonFaces(Transform t) {
		// Only leaf objects named btn... change, so a button that already has children counts as
		// having its face. The new face child is visited by the loop but is skipped, since its
		// name is not btn.
		if (t.name.StartsWith("btn") && t.childCount == 0) {
			Child(t, "face");
			t.gameObject.AddComponent<BoxCollider2D>();
		}
		for (int i = 0; i < t.childCount; i++) ButtonFaces(t.GetChild(i));
	}

	/// <summary>The bike prefabs the garage and the race load by name.</summary>
	static void Bikes() {
		foreach (BikeData d in BikeDatas.datas) {
			Bike b = Resources.Load<Bike>(d.PrefabName);
			// materials serves as a done mark: BuildMenuSide runs for both scenes, and a bike
			// already given materials is left unchanged.
			if (b.materials != null) continue;
			b.bikeType = d.BikeType;
			b.materials = new[] { new Material((Shader)null) };
			b.Pitches = new[] { new Vector2(0.6f, 1.4f), new Vector2(0.8f, 1.5f), new Vector2(0.9f, 1.6f), new Vector2(1f, 1.7f), new Vector2(1.1f, 1.8f) };
		}
	}

	static Car CarTemplate(eCarType type, eCarColor color) {
		GameObject go = EngineHost.CreateTemplate(type + "_" + color);
		go.layer = LayerMask.NameToLayer("Traffic");
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
		Car car = go.AddComponent<Car>();
		car.carType = type;
		car.carColor = color;
		car.nearmiss = Child(go.transform, "nearmiss");
		car.nearmiss.AddComponent<BoxCollider>();
		car.flares = new[] { Child(go.transform, "flare") };
		car.wheels = new[] { Child(go.transform, "wheel").transform };
		EngineHost.FillPlaceholders(go);
		return car;
	}

	static GameObject Child(Transform parent, string name) {
		GameObject g = new GameObject(name);
		// Passing false keeps the new child's local transform at identity, so it sits at the
		// parent's origin.
		g.transform.SetParent(parent, false);
		return g;
	}

	/// <summary>Sets the array or list field of owner to n new children (or blank assets) named after it.</summary>
	static void Arr(Component owner, string field, int n) {
		FieldInfo f = owner.GetType().GetField(field);
		Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		IList list = f.FieldType.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(f.FieldType);
		for (int i = 0; i < n; i++) {
			object v;
			if (et == typeof(Material)) v = new Material((Shader)null);
			else {
				GameObject g = Child(owner.transform, field + "_" + i);
				// GameObject and Transform fields take the new child itself; any other element
				// type is added to it as a component. Children are named field_i, as btn_buffs_0,
				// and such btn names later get a face from ButtonFaces.
				v = et == typeof(GameObject) ? g : et == typeof(Transform) ? (object)g.transform : g.AddComponent(et);
			}
			// A new array is filled by index and a list by Add; either way, the field's earlier
			// contents are replaced below.
			if (f.FieldType.IsArray) list[i] = v; else list.Add(v);
		}
		f.SetValue(owner, list);
	}
}
