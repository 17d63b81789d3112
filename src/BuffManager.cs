/*
 * Offers the player up to two paid boosts at the start of each run and records which ones were
 * bought. OnNewGame filters a fixed static catalog by the run's three missions and game mode,
 * keeps two of the matches and sorts them by price. The UI reads that offer with GetBuffs and buys
 * by index through ActivateBuff, and other code asks IsBuffActive whether an effect applies. The
 * offered entries are the catalog objects themselves, so their isActive flag is shared state that
 * OnNewGame resets before building each new offer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager {
	
	private static BuffManager _inst = null;
	public static BuffManager Instance {
		get {
			// The first read creates the manager and every later read returns that same object, so
			// currentBuffs persists between runs until OnNewGame rewrites it.
			if (_inst == null) {
				_inst = new BuffManager();
			}
			
			return _inst;
		}
	}
	
	/// <summary>
	/// One catalog entry: the effect it grants, its shop text and price, where it may be offered,
	/// and whether it was bought for the current run.
	/// </summary>
	public class Buff {
		/// <summary>
		/// The multiplier or level exists only in the value's name and in desc, and no field of
		/// Buff holds it. Code applying an effect therefore has to test for the exact value, for
		/// example through IsBuffActive.
		/// </summary>
		public enum eType {
			
			distance2x, distance3x,
			wheelieTime2x, wheelieTime3x,
			highspeedTime2x, highspeedTime3x,
			opposingLaneTime3x, opposingLaneTime5x,
			nearmissCount2x, nearmissCount3x,
			overtakeCount2x, overtakeCount3x,
			comboStartWith3, comboStartWith5,
			scoreMultiplierPlus10, scoreMultiplierPlus20,
			policeLevelStart2, policeLevelStart3,
			policeAgressivityHalf,
		};
		public eType type;
		/// <summary>
		/// Display text with Unity rich-text color tags around the number.
		/// </summary>
		public string desc;
		/// <summary>
		/// Cash cost handed to User.ActivateBuff when the buff is bought.
		/// </summary>
		public int price;
		/// <summary>
		/// The buff is offered if any one of the run's three missions is in this list.
		/// </summary>
		public List<MissionSystem.Mission.eType> allowedMissions;
		/// <summary>
		/// Must also contain the run's game mode for the buff to be offered.
		/// </summary>
		public List<eGameMode> allowedGamemodes;
		/// <summary>
		/// Set by ActivateBuff and cleared by OnNewGame; it lives on the shared catalog object, not
		/// on a per-run copy.
		/// </summary>
		public bool isActive;
	}
	
	/// <summary>
	/// In each pair the weaker step costs 500 and the stronger 1500, and the single police
	/// aggression entry costs 1000. Opposing lane buffs are allowed only in Reverse, and police
	/// level and aggression buffs only in Police; all others allow Normal, Reverse and Police.
	/// Because the list is static, any change to an entry here is seen by every caller.
	/// </summary>
	private static List<Buff> allBuffs =  new List<Buff> {
		
		new Buff() {type = Buff.eType.distance2x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.driveDistance},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Distance counts <color=#EEFF66>x2</color>"},
		new Buff() {type = Buff.eType.distance3x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.driveDistance},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Distance counts <color=#EEFF66>x3</color>"},
		
		new Buff() {type = Buff.eType.wheelieTime2x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.wheelieTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Wheelie time counts <color=#EEFF66>x2</color>"},
		new Buff() {type = Buff.eType.wheelieTime3x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.wheelieTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Wheelie time counts <color=#EEFF66>x3</color>"},
		
		new Buff() {type = Buff.eType.highspeedTime2x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.highSpeedTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "High speed time counts <color=#EEFF66>x2</color>"},
		new Buff() {type = Buff.eType.highspeedTime3x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.highSpeedTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "High speed time counts <color=#EEFF66>x3</color>"},
		
		new Buff() {type = Buff.eType.opposingLaneTime3x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.oppositeLaneTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Reverse},	desc = "Opposing lane time counts <color=#EEFF66>x3</color>"},
		new Buff() {type = Buff.eType.opposingLaneTime5x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.oppositeLaneTime},	allowedGamemodes = new List<eGameMode> {eGameMode.Reverse},	desc = "Opposing lane time counts <color=#EEFF66>x5</color>"},
		
		new Buff() {type = Buff.eType.nearmissCount2x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.nearMissAmbulance,
			MissionSystem.Mission.eType.nearMissBlueCars,
			MissionSystem.Mission.eType.nearMissBus,
			MissionSystem.Mission.eType.nearMissCars,
			MissionSystem.Mission.eType.nearMissFireTruck,
			MissionSystem.Mission.eType.nearMissGreyCars,
			MissionSystem.Mission.eType.nearMissPolice,
			MissionSystem.Mission.eType.nearMissRedCars,
			MissionSystem.Mission.eType.nearMissSportcar,
			MissionSystem.Mission.eType.nearMissTaxi,
			MissionSystem.Mission.eType.nearMissWhiteCars
		},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Every near miss counts <color=#EEFF66>x2</color>"},
		new Buff() {type = Buff.eType.nearmissCount3x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.nearMissAmbulance,
			MissionSystem.Mission.eType.nearMissBlueCars,
			MissionSystem.Mission.eType.nearMissBus,
			MissionSystem.Mission.eType.nearMissCars,
			MissionSystem.Mission.eType.nearMissFireTruck,
			MissionSystem.Mission.eType.nearMissGreyCars,
			MissionSystem.Mission.eType.nearMissPolice,
			MissionSystem.Mission.eType.nearMissRedCars,
			MissionSystem.Mission.eType.nearMissSportcar,
			MissionSystem.Mission.eType.nearMissTaxi,
			MissionSystem.Mission.eType.nearMissWhiteCars
		},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Every near miss counts <color=#EEFF66>x3</color>"},
		
		new Buff() {type = Buff.eType.overtakeCount2x,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.overTakeAmbulance,
			MissionSystem.Mission.eType.overTakeBlueCars,
			MissionSystem.Mission.eType.overTakeBus,
			MissionSystem.Mission.eType.overTakeCars,
			MissionSystem.Mission.eType.overTakeFireTruck,
			MissionSystem.Mission.eType.overTakeGreyCars,
			MissionSystem.Mission.eType.overTakePolice,
			MissionSystem.Mission.eType.overTakeRedCars,
			MissionSystem.Mission.eType.overTakeSportcar,
			MissionSystem.Mission.eType.overTakeTaxi,
			MissionSystem.Mission.eType.overTakeWhiteCars},	
		
			allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Every overtake counts <color=#EEFF66>x2</color>"},
		new Buff() {type = Buff.eType.overtakeCount3x,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.overTakeAmbulance,
			MissionSystem.Mission.eType.overTakeBlueCars,
			MissionSystem.Mission.eType.overTakeBus,
			MissionSystem.Mission.eType.overTakeCars,
			MissionSystem.Mission.eType.overTakeFireTruck,
			MissionSystem.Mission.eType.overTakeGreyCars,
			MissionSystem.Mission.eType.overTakePolice,
			MissionSystem.Mission.eType.overTakeRedCars,
			MissionSystem.Mission.eType.overTakeSportcar,
			MissionSystem.Mission.eType.overTakeTaxi,
			MissionSystem.Mission.eType.overTakeWhiteCars},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Every overtake counts <color=#EEFF66>x3</color>"},
		
		new Buff() {type = Buff.eType.comboStartWith3,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.combo, MissionSystem.Mission.eType.score},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Combos start with <color=#EEFF66>x3</color>"},
		new Buff() {type = Buff.eType.comboStartWith5,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.combo, MissionSystem.Mission.eType.score},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "Combos start with <color=#EEFF66>x5</color>"},
		
		new Buff() {type = Buff.eType.scoreMultiplierPlus10,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.score},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "<color=#EEFF66>+10</color> score multiplier"},
		new Buff() {type = Buff.eType.scoreMultiplierPlus20,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.score},	allowedGamemodes = new List<eGameMode> {eGameMode.Normal, eGameMode.Reverse, eGameMode.Police},	desc = "<color=#EEFF66>+20</color> score multiplier"},
		
		new Buff() {type = Buff.eType.policeLevelStart2,	price = 500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.reachPoliceLevel},	allowedGamemodes = new List<eGameMode> {eGameMode.Police},	desc = "Start with <color=#EEFF66>Police LVL 2</color>"},
		new Buff() {type = Buff.eType.policeLevelStart3,	price = 1500,	allowedMissions = new List<MissionSystem.Mission.eType> {MissionSystem.Mission.eType.reachPoliceLevel},	allowedGamemodes = new List<eGameMode> {eGameMode.Police},	desc = "Start with <color=#EEFF66>Police LVL 3</color>"},
		
		new Buff() {type = Buff.eType.policeAgressivityHalf,	price = 1000,	
			allowedMissions = new List<MissionSystem.Mission.eType> {
				MissionSystem.Mission.eType.combo,
				MissionSystem.Mission.eType.driveDistance,
				MissionSystem.Mission.eType.highSpeedTime,
				MissionSystem.Mission.eType.nearMissAmbulance,
				MissionSystem.Mission.eType.nearMissBlueCars,
				MissionSystem.Mission.eType.nearMissBus,
				MissionSystem.Mission.eType.nearMissCars,
				MissionSystem.Mission.eType.nearMissFireTruck,
				MissionSystem.Mission.eType.nearMissGreyCars,
				MissionSystem.Mission.eType.nearMissPolice,
				MissionSystem.Mission.eType.nearMissRedCars,
				MissionSystem.Mission.eType.nearMissSportcar,
				MissionSystem.Mission.eType.nearMissTaxi,
				MissionSystem.Mission.eType.nearMissWhiteCars,
				MissionSystem.Mission.eType.oppositeLaneTime,
				MissionSystem.Mission.eType.overTakeAmbulance,
				MissionSystem.Mission.eType.overTakeBlueCars,
				MissionSystem.Mission.eType.overTakeBus,
				MissionSystem.Mission.eType.overTakeCars,
				MissionSystem.Mission.eType.overTakeFireTruck,
				MissionSystem.Mission.eType.overTakeGreyCars,
				MissionSystem.Mission.eType.overTakePolice,
				MissionSystem.Mission.eType.overTakeRedCars,
				MissionSystem.Mission.eType.overTakeSportcar,
				MissionSystem.Mission.eType.overTakeTaxi,
				MissionSystem.Mission.eType.overTakeWhiteCars,
				MissionSystem.Mission.eType.reachPoliceLevel,
				MissionSystem.Mission.eType.score,
				MissionSystem.Mission.eType.wheelieTime,
			},	allowedGamemodes = new List<eGameMode> {eGameMode.Police},	desc = "Less agressive police"},
	};
	
	/// <summary>
	/// This run's offer: references into allBuffs, at most two after OnNewGame, cheapest first. It
	/// is empty before the first OnNewGame or when the level check returns early.
	/// </summary>
	private List<Buff> currentBuffs = new List<Buff>();
	
	public void OnNewGame(MissionSystem.Mission.eType mission1, MissionSystem.Mission.eType mission2, MissionSystem.Mission.eType mission3, eGameMode gamemode, int userCash, int userLevel) {
		// Flags are cleared before the references are dropped. Otherwise a buy from the last run
		// would still read as active if the same shared entry were offered again.
		foreach (Buff b in currentBuffs) {
			b.isActive = false;
		}
		currentBuffs.Clear();
		
		// With userLevel 0 to 3 the method returns with the list already emptied, so GetBuffs
		// yields nothing and IsBuffActive is false for every type.
		if (userLevel < 4) // not alowed to have upgrades before driving in level 5
			return;
		
		allBuffs.ForEach(delegate(Buff b) {
			// A buff matches if any of the three missions is allowed. A duplicate among the three
			// changes nothing, and each entry is added at most once because ForEach visits it
			// once.
			if (b.allowedMissions.Contains(mission1) || b.allowedMissions.Contains(mission2) || b.allowedMissions.Contains(mission3)) {
				if (b.allowedGamemodes.Contains(gamemode)) {
					currentBuffs.Add(b);
				}
			}
		});
		
		// The order Util.Shuffle leaves decides which matches survive the trim below.
		Util.Shuffle(currentBuffs);
		
		// Keeps only the last two entries. With 5 matches, RemoveRange(0, 3) leaves the former
		// indexes 3 and 4; with 1 or 0 matches, Max clamps the count to 0 and nothing is removed.
		currentBuffs.RemoveRange(0, Mathf.Max(0, currentBuffs.Count-2));
		
		// Ascending price puts a 500 entry before a 1000 or 1500 one, so index 0 is the cheaper
		// offer; two equal prices have no guaranteed order.
		currentBuffs.Sort(delegate(Buff b1, Buff b2) {
			return b1.price.CompareTo(b2.price);
		});
	}
	
	/// <summary>
	/// Returns the live list itself, so its indexes are the ones ActivateBuff expects, and its
	/// contents change when OnNewGame runs again.
	/// </summary>
	public List<Buff> GetBuffs() {
		return currentBuffs;
	}
	
	/// <summary>
	/// idx indexes the current offer list as returned by GetBuffs; an index outside it throws.
	/// An already active buff is not charged again. Payment is checked next, so a failed purchase
	/// leaves the buff inactive.
	/// </summary>
	public bool ActivateBuff(int idx) {
		if (currentBuffs[idx].isActive) return true;
		if (!User.ActivateBuff(currentBuffs[idx].price))
			return false;
			
		currentBuffs[idx].isActive = true;
		
		// The police level is raised as a side effect of buying, so this must run after the run's
		// starting level is set, or the extra levels would be lost. Only the buff bought raises it,
		// once: level 3 gives two raises, level 2 one.
		if (currentBuffs[idx].type == Buff.eType.policeLevelStart3) {
			GameLogic.Instance.IncreasePoliceLevel();
			GameLogic.Instance.IncreasePoliceLevel();
		} else if (currentBuffs[idx].type == Buff.eType.policeLevelStart2) {
			GameLogic.Instance.IncreasePoliceLevel();
		}
		// Reached only for a new purchase; the already-active path returns true earlier, so true
		// alone does not tell whether cash was spent.
		return true;
	}
	
	public bool IsBuffActive(Buff.eType type) {
		// Searches only the current offer, so a type not offered this run reads as inactive even
		// if it was bought earlier. Find returns null when nothing matches, which becomes false.
		return currentBuffs.Find(delegate(Buff b) {
			return b.type == type && b.isActive;
		}) != null;
	}
}
