using UnityEngine;

/// <summary>
/// One player's live card in a multiplayer race, updated by the HUD every frame.
/// </summary>
public class HUD_MultiplayerPlayerInfo : MonoBehaviour {

	public TextMesh txt_lead;
	public TextMesh txt_time;
	public GameObject go_leading;
	public GameObject go_finished;

	/// <summary>
	/// leadMetres is this player's distance ahead of the other (negative when behind).
	/// </summary>
	public void UpdateStats(int leadMetres, float time, bool finished, bool isLeading, bool isLocal) {
		txt_lead.SetText((leadMetres > 0 ? "+" : string.Empty) + leadMetres + " m", false);
		txt_time.SetText(Util.GetFormattedTimeMillisec(time), false);
		go_leading.SetActive(isLeading);
		go_finished.SetActive(finished);
	}
}
