// The start: runs the game's frames on the engine stand-in.
public static class Program {
	public static int Main(string[] args) {
		return 0;
	}
}
