/// <summary>
/// HUD under its old name: only its state numbers are still used (1 = racing, see HUD.ShowHUD).
/// </summary>
static class HUDGUI {
	public static class eHUDState {
		public const int racing = 1;
	}
}
