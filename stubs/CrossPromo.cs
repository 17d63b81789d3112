// Stand-in for the cross-promotion ad service (https://crosspromo.example/): the engine stand-in's WWW hands it the
// requests to that address. It answers as the service does, with a number: 1 when the promotion of the game asked
// about (the form field cp) runs, else 0. Here the promotion of every game asked about runs.
using System.Collections.Generic;

namespace UnityEngine {
	static class CrossPromoService {
		internal const string Address = "https://crosspromo.example/";

		internal static string Answer(List<KeyValuePair<string, string>> fields) {
			foreach (KeyValuePair<string, string> f in fields) {
				int game;
				if (f.Key == "cp" && int.TryParse(f.Value, out game)) return "1";
			}
			return "0";
		}
	}
}
