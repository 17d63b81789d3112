/*
 * Checks spending in the skill tree. OpenSkillTree opens SkillTreeGUI from the garage, buying
 * turns SKILL_POINT_PRICE cash into one available point, and a skill button moves a point into
 * skillPoints. AddPointTo returns 0 on success and a negative code when it refuses: -2 when a
 * parent lacks its required points and -3 at the skill's maximum. The last two tests set
 * skillPoints directly, without the menus.
 */
using UnityEngine;
using Xunit;

public class SkillTreeTests : GameTest {
	static void OpenSkillTree() {
		StartInGarage();
		Run("tap btn_skills", "wait 1");
		Assert.NotNull(Screen<SkillTreeGUI>());
	}

	[Fact]
	public void BuyingAPointSpendsCashAndThePointGoesToASkill() {
		OpenSkillTree();
		User.EarnCash(SkillTreeManager.SKILL_POINT_PRICE);
		Run("tap btn_buy");
		Assert.Equal(1, SkillTreeManager.skillPointsAvailable);
		Assert.Equal(0, User.Cash);
		Run("tap btn_extraScore");
		Assert.Equal(1, SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.extraScore]);
		Assert.Equal(0, SkillTreeManager.skillPointsAvailable);
		// Reloading from storage must show the spent point was saved.
		User.LoadData();
		Assert.Equal(1, SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.extraScore]);
	}

	[Fact]
	public void BuyingAPointWithoutEnoughCashGivesNothing() {
		OpenSkillTree();
		// One short of the price: the buy gives no point and takes no cash.
		User.EarnCash(SkillTreeManager.SKILL_POINT_PRICE - 1);
		Run("tap btn_buy");
		Assert.Equal(0, SkillTreeManager.skillPointsAvailable);
		Assert.Equal(SkillTreeManager.SKILL_POINT_PRICE - 1, User.Cash);
	}

	[Fact]
	public void AChildSkillNeedsItsParentsRequiredPoints() {
		OpenSkillTree();
		// Ten points. Four in extraScore are not enough for energyTimeReduce, so that tap is
		// refused and 6 remain. A fifth point in extraScore unlocks it.
		User.AddSkillPoint(10);
		for (int i = 0; i < 4; i++) Run("tap btn_extraScore");
		Run("tap btn_energyTimeReduce");
		Assert.False(SkillTreeManager.skillPoints.ContainsKey(SkillTreeManager.Skill.eType.energyTimeReduce));
		Assert.Equal(6, SkillTreeManager.skillPointsAvailable);
		Run("tap btn_extraScore", "tap btn_energyTimeReduce");
		Assert.Equal(1, SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.energyTimeReduce]);
	}

	[Fact]
	public void ASkillWithTwoParentsNeedsBoth() {
		// bikeCostReduce at 15 and lessTraffic at 14 make reviveFree return -2. Raising
		// lessTraffic to 15 lets the point go in with 0.
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.bikeCostReduce] = 15;
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.lessTraffic] = 14;
		SkillTreeManager.skillPointsAvailable = 1;
		Assert.Equal(-2, SkillTreeManager.Instance.AddPointTo(SkillTreeManager.Skill.eType.reviveFree));
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.lessTraffic] = 15;
		Assert.Equal(0, SkillTreeManager.Instance.AddPointTo(SkillTreeManager.Skill.eType.reviveFree));
	}

	[Fact]
	public void ASkillAtItsMaximumTakesNoMorePoints() {
		// extraCash at 30 refuses another point with -3 and leaves the available point unspent.
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.extraCash] = 30;
		SkillTreeManager.skillPointsAvailable = 1;
		Assert.Equal(-3, SkillTreeManager.Instance.AddPointTo(SkillTreeManager.Skill.eType.extraCash));
		Assert.Equal(1, SkillTreeManager.skillPointsAvailable);
	}
}
