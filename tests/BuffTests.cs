/*
 * Checks which race buffs BuffManager offers and what buying them does. Some tests run through the
 * garage into a race and tap the buff buttons. Others call OnNewGame directly through Offer to
 * compare the offered buff types by game mode, by mission and by the last argument.
 */
using System.Linq;
using Xunit;
using B = BuffManager.Buff.eType;
using M = MissionSystem.Mission.eType;

public class BuffTests : GameTest {
	/// <summary>
	/// Runs OnNewGame with the third mission none, the current cash and 5 as the last argument,
	/// then returns the offered types in their offer order. Passing 3 there instead offers nothing,
	/// as the third test shows.
	/// </summary>
	static B[] Offer(M mission1, M mission2, eGameMode mode) {
		BuffManager.Instance.OnNewGame(mission1, mission2, M.none, mode, User.Cash, 5);
		return BuffManager.Instance.GetBuffs().Select(b => b.type).ToArray();
	}

	[Fact]
	public void BuffIsChargedOnceAndNotWithoutCash() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		// Indexing the first buff needs at least one offer at mission level 4, or the test throws
		// here.
		BuffManager.Buff buff = BuffManager.Instance.GetBuffs()[0];
		Run("tap btn_buffs_0");
		Assert.False(buff.isActive);
		User.EarnCash(5000);
		// Two taps are needed to activate a bought buff. The cash must end at exactly 5000 minus
		// one price, so the pair of taps charges once.
		Run("tap btn_buffs_0", "tap btn_buffs_0");
		Assert.True(BuffManager.Instance.IsBuffActive(buff.type));
		Assert.Equal(5000 - buff.price, User.Cash);
	}

	[Fact]
	public void PoliceStartBuffRaisesThePoliceLevelOnce() {
		StartInGarage();
		User.MissionLevel = 9;
		MissionSystem.missionParams[1] = MissionSystem.GetActualLevel().missions[1].paramReach;
		MissionSystem.missionParams[2] = MissionSystem.GetActualLevel().missions[2].paramReach;
		User.EarnCash(5000);
		EnterRace("btn_police");
		// FindIndex gives -1 when neither police start buff is offered, and indexing with -1 then
		// throws, so this mode and level must offer one of them.
		int i = BuffManager.Instance.GetBuffs().FindIndex(b => b.type == B.policeLevelStart2 || b.type == B.policeLevelStart3);
		// policeLevelStart3 is expected to give a police level of 2 and policeLevelStart2 a level
		// of 1, matching GetPoliceLevel after the buy.
		int raise = BuffManager.Instance.GetBuffs()[i].type == B.policeLevelStart3 ? 2 : 1;
		Run("tap btn_buffs_" + i, "tap btn_buffs_" + i);
		Assert.Equal(raise, GameLogic.GetPoliceLevel);
	}

	[Fact]
	public void NewGameEndsLastRunsBuffsAndOffersNoneBelowLevelFive() {
		Start();
		User.EarnCash(500);
		Offer(M.driveDistance, M.none, eGameMode.Normal);
		// 500 cash is enough to buy the first buff offered for driveDistance.
		Assert.True(BuffManager.Instance.ActivateBuff(0));
		Offer(M.driveDistance, M.none, eGameMode.Normal);
		Assert.False(BuffManager.Instance.IsBuffActive(B.distance2x));
		BuffManager.Instance.OnNewGame(M.driveDistance, M.none, M.none, eGameMode.Normal, User.Cash, 3);
		Assert.Empty(BuffManager.Instance.GetBuffs());
	}

	[Fact]
	public void BuffsAreOfferedPerModeAtMostTwoCheaperFirst() {
		Start();
		// The same mission gives a different offer in each mode. Normal offers nothing, Reverse
		// offers two lane-time buffs, and Police offers a single buff.
		Assert.Empty(Offer(M.oppositeLaneTime, M.none, eGameMode.Normal));
		Assert.Equal(new[] { B.opposingLaneTime3x, B.opposingLaneTime5x }, Offer(M.oppositeLaneTime, M.none, eGameMode.Reverse));
		Assert.Equal(new[] { B.policeAgressivityHalf }, Offer(M.oppositeLaneTime, M.none, eGameMode.Police));
		Assert.Equal(2, Offer(M.reachPoliceLevel, M.overTakeCars, eGameMode.Police).Length);
		// With two missions there are two offers, and the first costs no more than the second.
		Assert.True(BuffManager.Instance.GetBuffs()[0].price <= BuffManager.Instance.GetBuffs()[1].price);
	}
}
