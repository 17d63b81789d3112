/*
 * Holds the player's skill tree: a fixed catalogue of skills, the points spent on each, and the
 * pool of unspent points. All of this lives in static fields shared by every caller. The skills
 * form two chains that meet at reviveFree, and each skill is gated by the points in the skill
 * before it. AddPointTo checks the pool, the prerequisites and the cap before spending a point and
 * saving through User.SaveData. GetVal turns a skill's point count into its current bonus value.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTreeManager
{
    /// <summary>
    /// Instance is created lazily, but the points live in static fields, so every instance reads
    /// and changes the same data.
    /// </summary>
    private static SkillTreeManager _inst = null;
    /// <summary>
    /// Maps a skill type to the points spent on it, from 1 up to that skill's MaxPoints. A skill
    /// with no points has no entry.
    /// </summary>
    public static Dictionary<Skill.eType, int> skillPoints = new Dictionary<Skill.eType, int>();
    /// <summary>
    /// Unspent points; AddPointTo spends one on each successful call.
    /// </summary>
    public static int skillPointsAvailable = 0;

    public static readonly int SKILL_POINT_PRICE = 5000;

    public static SkillTreeManager Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new SkillTreeManager();
            }
            return _inst;
        }
    }

    public class Skill 
    {
        public enum eType
        {
            none,
            extraScore,
            extraCash,
            reviveFree,
            bikeCostReduce,
            bikeUpgradeCostReduce,
            energyTimeReduce,
            policeAgressivityReduce,
            missionCompleteCashReward,
            extraScoreMultiplier,
            lessTraffic
        }

        public eType type;
        /// <summary>
        /// The skill in parent, and the one in parent2 when it is not none, must each hold at least
        /// pointsReq points before this skill can take any.
        /// </summary>
        public eType parent;
        public eType parent2;
        public int pointsReq;
        public string title;
        public string desc;
        /// <summary>
        /// Entry i is the bonus at i + 1 points, so the list length is also the point cap.
        /// </summary>
        public List<float> values;

        public bool isPercentage = false;
        public int MaxPoints { get { return values.Count; } }
    }

    /// <summary>
    /// The first chain runs extraScore, energyTimeReduce, extraScoreMultiplier, lessTraffic. The
    /// second runs extraCash, missionCompleteCashReward, bikeUpgradeCostReduce, bikeCostReduce.
    /// reviveFree needs 15 points in both bikeCostReduce and lessTraffic. Skills flagged
    /// isPercentage store fractions, such as 0.03 as the first extraScore value.
    /// </summary>
    public static readonly List<Skill> allSkillz = new List<Skill> {
        new Skill {
            type        = Skill.eType.extraScore,
            values      = new List<float> {0.03f, 0.05f, 0.08f, 0.12f, 0.15f, 0.18f, 0.20f, 0.23f, 0.26f, 0.30f,
                                           0.33f, 0.35f, 0.38f, 0.42f, 0.45f, 0.48f, 0.51f, 0.54f, 0.57f, 0.60f,
                                           0.64f, 0.68f, 0.71f, 0.75f, 0.78f, 0.82f, 0.86f, 0.90f, 0.95f, 1.00f },
            parent      = Skill.eType.none,
            parent2     = Skill.eType.none,
            pointsReq   = 0,
            title       = "Extra Score",
            desc        = "+{0}% score",
            isPercentage= true
        },
        new Skill {
            type        = Skill.eType.energyTimeReduce,
            values      = new List<float> {10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f, 90f, 100f,
                                           110f, 120f, 130f, 140f, 150f, 160f, 170f, 180f, 190f, 200f,
                                           210f, 220f, 230f, 240f, 250f},
            parent      = Skill.eType.extraScore,
            parent2     = Skill.eType.none,
            pointsReq   = 5,
            title       = "Reduce Energy Recharge Time",
            desc        = "-{0}s time"
        },
        new Skill {
            type        = Skill.eType.extraScoreMultiplier,
            values      = new List<float> {1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f,
                                           11f, 12f, 13f, 14f, 15f, 16f, 17f, 18f, 19f, 20},
            parent      = Skill.eType.energyTimeReduce,
            parent2     = Skill.eType.none,
            pointsReq   = 5,
            title       = "Increase Ingame Score Multiplier",
            desc        = "+{0} score multiplier"
        },
        new Skill {
            type        = Skill.eType.lessTraffic,
            values      = new List<float> {0.01f, 0.02f, 0.03f, 0.04f, 0.05f, 0.06f, 0.07f, 0.08f, 0.09f, 0.10f,
                                           0.11f, 0.12f, 0.13f, 0.14f, 0.15f, 0.16f, 0.17f, 0.18f, 0.19f, 0.2f},
            parent      = Skill.eType.extraScoreMultiplier,
            parent2     = Skill.eType.none,
            pointsReq   = 10,
            title       = "Less Traffic",
            desc        = "-{0}% traffic",
            isPercentage= true
        },
        new Skill {
            type        = Skill.eType.extraCash,
            values      = new List<float> {0.03f, 0.05f, 0.08f, 0.12f, 0.15f, 0.18f, 0.20f, 0.23f, 0.26f, 0.30f,
                                           0.33f, 0.35f, 0.38f, 0.42f, 0.45f, 0.48f, 0.51f, 0.54f, 0.57f, 0.60f,
                                           0.64f, 0.68f, 0.71f, 0.75f, 0.78f, 0.82f, 0.86f, 0.90f, 0.95f, 1.00f },
            parent      = Skill.eType.none,
            parent2     = Skill.eType.none,
            pointsReq   = 0,
            title       = "Extra Cash",
            desc        = "+{0}% cash",
            isPercentage= true
        },
        new Skill {
            type        = Skill.eType.missionCompleteCashReward,
            values      = new List<float> {25f, 50f, 75f, 100f, 125f, 150f, 175f, 200f, 225f, 265f,
                                           300f, 350f, 400f, 450f, 500f, 550f, 600f, 650f, 700f, 750f,
                                           800f, 850f, 900f, 950f, 1000f},
            parent      = Skill.eType.extraCash,
            parent2     = Skill.eType.none,
            pointsReq   = 5,
            title       = "Cash Reward For Completing Missions",
            desc        = "{0} cash"
        },
        new Skill {
            type        = Skill.eType.bikeUpgradeCostReduce,
            values      = new List<float> {0.02f, 0.04f, 0.06f, 0.08f, 0.1f, 0.12f, 0.14f, 0.16f, 0.18f, 0.2f},
            parent      = Skill.eType.missionCompleteCashReward,
            parent2     = Skill.eType.none,
            pointsReq   = 5,
            title       = "Reduce Bike Upgrade Cost",
            desc        = "-{0}% cost",
            isPercentage= true
        },
        new Skill {
            type        = Skill.eType.bikeCostReduce,
            values      = new List<float> {0.01f, 0.02f, 0.03f, 0.04f, 0.05f, 0.06f, 0.07f, 0.08f, 0.09f, 0.10f,
                                           0.11f, 0.12f, 0.13f, 0.14f, 0.15f, 0.16f, 0.17f, 0.18f, 0.19f, 0.20f},
            parent      = Skill.eType.bikeUpgradeCostReduce,
            parent2     = Skill.eType.none,
            pointsReq   = 5,
            title       = "Reduce Bike Cost",
            desc        = "-{0}% cost",
            isPercentage= true
        },
        new Skill {
            type        = Skill.eType.reviveFree,
            values      = new List<float> {1},
            parent      = Skill.eType.bikeCostReduce,
            parent2     = Skill.eType.lessTraffic,
            pointsReq   = 15,
            title       = "First Revive Is Free",
            desc        = ""
        }
    };

    /// <summary>
    /// Returns null for none and for any type missing from allSkillz, which lets AddPointTo treat a
    /// none parent as no prerequisite.
    /// </summary>
    public Skill GetSkill(Skill.eType type)
    {
        // all potential skills //

        return allSkillz.Find(s => s.type == type);
    }

    /// <summary>
    /// Looks up the value for the current point count. For example, three points in extraScore give
    /// values[2] = 0.08, and a skill with no points gives 0.
    /// </summary>
    public float GetVal(Skill.eType type)
    {
        if(skillPoints.ContainsKey(type))
        {
            Skill skill = GetSkill(type);
            return skill.values[skillPoints[type] - 1];
        }

        return 0f;
    }

    /// <summary>
    /// Returns 0 on success, -1 when no points are left, -2 when a prerequisite is short, and -3
    /// when the skill is already at its cap. type must be one of the skills in allSkillz.
    /// </summary>
    public int AddPointTo(Skill.eType type)
    {
        if (skillPointsAvailable <= 0) return -1;            

        Skill skill = GetSkill(type),
              parentSkill = GetSkill(skill.parent);

        // For example, lessTraffic needs 10 points in extraScoreMultiplier. With only 9 there, the
        // call returns -2 and nothing is spent.
        if (parentSkill != null && (!skillPoints.ContainsKey(parentSkill.type) || skillPoints[parentSkill.type] < skill.pointsReq)) return -2;

        Skill parent2Skill = GetSkill(skill.parent2);

        if (parent2Skill != null && (!skillPoints.ContainsKey(parent2Skill.type) || skillPoints[parent2Skill.type] < skill.pointsReq)) return -2;

        if (skillPoints.ContainsKey(type))
        {
            if (skillPoints[type] < skill.MaxPoints)
            {
                ++skillPoints[type];
                --skillPointsAvailable;

                // Each increment above the first point sends an analytics event with the skill and
                // its new total.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("Skill", type.ToString());
                dict.Add("Points", skillPoints[type].ToString());
                PluginManager.analytics.TrackEvent(eEvent.SkillAdded, dict);
            }
            else
            {
                return -3;
            }
        }
        else
        {
            // The first point creates the entry at 1; this path sends no analytics event.
            skillPoints.Add(type, 1);
            --skillPointsAvailable;
        }

        // Saving happens only on the success paths, after both the dictionary and the pool have
        // been updated.
        User.SaveData();
        
        return 0;
    }

    /// <summary>
    /// Hands the purchase to User.BuySkillPoint.
    /// </summary>
    public void BuyPoint()
    {
        User.BuySkillPoint();
    }
}
