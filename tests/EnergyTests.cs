/*
 * Tests the User energy rules. These cover premium play, recharging by saved clock ticks across a
 * relaunch, the countdown shortened by a skill, full recharge, and the cap on reward energy
 * against bought energy.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class EnergyTests : GameTest {
	[Fact]
	public void PremiumPlaysWithoutSpendingEnergy() {
		Start();
		User.HasPremiumIAP = true;
		// There are MAX_LIVES + 1 calls, one more than a full bar, yet each one succeeds and the
		// count stays at the maximum.
		for (int i = 0; i <= User.MAX_LIVES; i++)
			Assert.True(User.ConsumeLives(1));
		Assert.Equal(User.MAX_LIVES, User.Lives);
	}

	[Fact]
	public void EnergyRechargesByTheClockWhileTheGameIsClosed() {
		StartInGarage();
		User.ConsumeLives(4);
		long ticks = long.Parse(PlayerPrefs.GetString("LivesTime"), CultureInfo.InvariantCulture);
		// LivesTime holds ticks as an invariant-culture string. Moving it back 2.5 recharge
		// periods should refill two lives and leave half a period, allowing 5 seconds of slack for
		// elapsed time, as the countdown.
		ticks -= TimeSpan.FromSeconds(2.5 * User.LIVES_RECHARGE_TIME).Ticks;
		PlayerPrefs.SetString("LivesTime", ticks.ToString(CultureInfo.InvariantCulture));
		Relaunch();
		Assert.Equal(4, User.Lives);
		Assert.InRange(User.GetRechargeCountdown(), 0.5f * User.LIVES_RECHARGE_TIME - 5, 0.5f * User.LIVES_RECHARGE_TIME);
	}

	[Fact]
	public void CountdownStartsAtTheSkillShortenedRechargeTimeWhenALifeIsUsed() {
		StartInGarage();
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.energyTimeReduce] = 3;
		User.ConsumeLives(1);
		Assert.InRange(User.GetRechargeCountdown(), 869f, 870f);
	}

	[Fact]
	public void FullRechargeFillsUpButKeepsBoughtExtraEnergy() {
		Start();
		User.ConsumeLives(5);
		User.FullRechargeLives();
		Assert.Equal(User.MAX_LIVES, User.Lives);
		// Energy added with false may exceed MAX_LIVES and survives a full recharge, while energy
		// added with true stops at the maximum.
		User.AddLives(4, false);
		User.FullRechargeLives();
		Assert.Equal(User.MAX_LIVES + 4, User.Lives);
	}

	[Fact]
	public void RewardEnergyIsCappedAtTheMaximumBoughtEnergyIsNot() {
		Start();
		User.ConsumeLives(1);
		User.AddLives(3, true);
		Assert.Equal(User.MAX_LIVES, User.Lives);
		User.AddLives(3, false);
		Assert.Equal(User.MAX_LIVES + 3, User.Lives);
	}
}
