/*
 * Holds the shared combat tuning: static energy costs, damage, chance values and timings. Its
 * formulas scale these by a Character's power, defense, regen and health, and roll the random
 * outcomes for blocked hits, kickbacks and knockdowns.
 */
using UnityEngine;

public static class BoxerStats
{
    //Base Parameters
    static public float MAX_ENERGY = 20f;
    static public float ENERGY_PER_SECOND = 5f;

    static public float ENERGY_COST_UPPER = 2;
    static public float ENERGY_COST_DOWN = 2f;
    static public float ENERGY_COST_COMBO2X = 3f*3;
    static public float ENERGY_COST_COMBO3X = 17f;
    static public float ENERGY_COST_BLOCKED = 5f;
    static public float ENERGY_COST_BLOCKING = 1f;

    static public float ENERGY_MUL_SERIES = 1.5f;

    static public float HEALTH_DMG_UPPER = 1f;
    static public float HEALTH_DMG_DOWN = 1f;
    static public float HEALTH_DMG_COMBO2X = 5;
    static public float HEALTH_DMG_COMBO3X = 10;

    static public float CHANCE_TO_PASS = 30f;
    static public float CHANCE_TO_KICKBACK = 50f;
    static public float CHANCE_TO_KNOCKDOWN = 5f;

    static public float SERIES_TIME = 1000f;
    static public int COMBO_CHARGE_TIME = 800;
    /// <summary>
    /// A defense above the threshold stops pass-through outright. Otherwise a roll of 0 to 999
    /// against CHANCE_TO_PASS*10 (300) passes about 30% of the time. Example: power 2 gives 350, so
    /// defense 4 (400) always stops the hit.
    /// </summary>
    static public bool blockedHitPassed(Character attacker, Character opponent)
    {
        float statsComparison = 250f + 50f * attacker.power;
        if (opponent.defense * 100 > statsComparison)
        {
            return false;
        }
        return Random.Range(0, 1000) <= CHANCE_TO_PASS * 10;
    }

    /// <summary>
    /// Same shape as blockedHitPassed. Power 1 gives 400, so defense 6 (450) prevents kickback;
    /// below that, a roll of 0 to 99 succeeds when it is at most 50.
    /// </summary>
    static public bool hitCausedKickback(Character attacker, Character opponent)
    {
        float statsComparison = 350f + 50f * attacker.power;
        if (opponent.defense * 75 > statsComparison)
        {
            return false;
        }
        return Random.Range(0, 100) <= CHANCE_TO_KICKBACK;
    }

    /// <summary>
    /// Power 1 gives 60, so defense 7 (70) rules out a knockdown; otherwise roughly a 5% roll.
    /// </summary>
    static public bool hitCausedKnockdown(Character attacker, Character opponent)
    {
        float statsComparison = 50f + 10f * attacker.power;
        if (opponent.defense * 10 > statsComparison)
        {
            return false;
        }
        return Random.Range(0, 100) <= CHANCE_TO_KNOCKDOWN;
    }
    static public float getRegenSpeed(Character boxer)
    {
        return ENERGY_PER_SECOND + 0.2f * boxer.regen;
    }
    static public float getHitDamage(Character boxer, float dmg)
    {
        return dmg + 0.5f * boxer.power;
    }

    /// <summary>
    /// stat indexes GameManager.boxerStats, and the price grows linearly with its level: a stat at
    /// 3 costs 150.
    /// </summary>
    static public int getStatPrice(int stat)
    {
        return GameManager.Instance.boxerStats[stat] * 50;
    }
    /// <summary>
    /// Turns the health stat level into hit points: level 4 gives 100 + 20 = 120.
    /// </summary>
    static public float getHealth(Character boxer)
    {
        return 100 + boxer.health * 5;
    }
}
