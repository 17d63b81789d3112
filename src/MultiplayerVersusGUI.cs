using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Head-to-head screen before a multiplayer race: picks the rival's recorded run and shows both
/// players. The energy is already spent by the mode selector. The chosen rival is kept on disk
/// until the match ends, so leaving and coming back meets the same rival.
/// </summary>
public class MultiplayerVersusGUI : GUI_Base {

	public class MultiplayerPlayerInfo {
		public string name;
		public int wins;
		public int rank;
		public Texture2D pic;
		public eBike bikeID;
	}

	[Space(20)]
	public Transform btn_back;
	public Transform btn_play;
	public MultiplayerPlayerInfoGUI playerInfo1;
	public MultiplayerPlayerInfoGUI playerInfo2;

	public static GhostData selectedGhostData;
	public static MultiplayerPlayerInfo player1;
	public static MultiplayerPlayerInfo player2;

	static string cacheFile = Application.persistentDataPath + "/opponent_cache.txt";

	bool isPlayTapped;

	public void Init() {
		selectedGhostData = LoadOpponentCacheFromDisc();
		if (selectedGhostData == null) {
			selectedGhostData = GameLogic.FindSuitableGhostData();
			SaveOpponentCacheToDisc(selectedGhostData);
		}

		// No ranking is known for either side (rank 0 shows N/A).
		player1 = new MultiplayerPlayerInfo();
		player1.name = "You";
		player1.wins = User.MultiplayerWins;
		player1.bikeID = (eBike)User.SelectedBike;

		player2 = new MultiplayerPlayerInfo();
		player2.name = "Rival";
		player2.bikeID = selectedGhostData.bike;

		playerInfo1.Init(player1);
		playerInfo2.Init(player2);
	}

	public override IEnumerator Show() {
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;

		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update() {
		base.Update();

		if (GUI2D.Instance.tappedObject != null) {
			if (GUI2D.Instance.tappedObject == btn_play) GUI2D.Instance.StartCoroutine(OnButtonPlayIE());
			else if (GUI2D.Instance.tappedObject == btn_back) GUI2D.Instance.StartCoroutine(OnButtonBackIE());
		}
	}

	IEnumerator OnButtonPlayIE() {
		if (isPlayTapped) yield break;
		isPlayTapped = true;

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(true));
		// As the mode selector does for the other modes: last run's buffs end here.
		GameModeSelectorGUI.NewGameBuffs();
		Application.LoadLevel("game");
	}

	IEnumerator OnButtonBackIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}

	/// <summary>
	/// The cache holds the run's seed and its index in that seed's ghost file.
	/// </summary>
	static void SaveOpponentCacheToDisc(GhostData gd) {
		int index = GhostData.ghostDatas.IndexOf(gd);
		File.WriteAllText(cacheFile, gd.randomSeed + " " + index);
	}

	static GhostData LoadOpponentCacheFromDisc() {
		if (!File.Exists(cacheFile)) return null;

		string[] parts = File.ReadAllText(cacheFile).Split(' ');
		int seed = int.Parse(parts[0]);
		int index = int.Parse(parts[1]);

		GhostData.Load(seed);
		if (GhostData.ghostDatas == null || index < 0 || index >= GhostData.ghostDatas.Count) return null;

		// FindSuitableGhostData's fallback run gets the chosen seed only in memory, so it is put
		// back here.
		GhostData gd = GhostData.ghostDatas[index];
		gd.randomSeed = seed;
		return gd;
	}

	/// <summary>
	/// Called when a match ends or is left; does nothing when no rival is cached.
	/// </summary>
	public static void DeleteOpponentCacheFromDisc() {
		if (File.Exists(cacheFile)) File.Delete(cacheFile);
	}
}
