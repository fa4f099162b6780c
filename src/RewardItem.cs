/*
 * Serializable reward holding a skill, a booster and a health kind, each with its own count; each
 * constructor sets one kind and its count. The accessors decide which kind the reward stands for
 * by checking counts for a positive value in a fixed order. They then return that count or a
 * display name, and each naming method uses its own order and names.
 */
using System;

[Serializable]
public class RewardItem {
    public Skills Skill;
    public int CountSkills;
    public Busters Buster;
    public int CountBusters;
    public Healths Health;
    public int CountHealth;

    public RewardItem() {
    }

    /// <summary>
    /// Fields a constructor leaves unset keep their defaults, so the reward's kind is told by which
    /// count is positive.
    /// </summary>
    public RewardItem(Skills s, int c = 1) {
        Skill = s;
        CountSkills = c;
    }

    public RewardItem(Busters b, int c = 1) {
        Buster = b;
        CountBusters = c;
    }

    /// <summary>
    /// Unlike the other two constructors, this one has no default count, so callers must pass one.
    /// </summary>
    public RewardItem(Healths b, int c) {
        Health = b;
        CountHealth = c;
    }

    /// <summary>
    /// Boosters come before skills and skills before health. Example: CountBusters 2 with
    /// CountSkills 5 returns 2. Counts of zero or below are skipped, and when all are zero the
    /// result is 0.
    /// </summary>
    public int GetCount() {
        if (CountBusters > 0)
            return CountBusters;
        if (CountSkills > 0)
            return CountSkills;
        if (CountHealth > 0)
            return CountHealth;
        return 0;
    }

    public string GetName() {
        if (CountBusters > 0)
            return Buster + string.Empty;
        if (CountSkills > 0)
            return Skill.ToString();
        if (CountHealth > 0)
            return Health + "pack1";

        return string.Empty;
    }

    public string GetNameFor() {
        // Same order and results as GetName.
        if (CountBusters > 0)
            return Buster + string.Empty;
        if (CountSkills > 0)
            return Skill.ToString();
        if (CountHealth > 0)
            return Health + "pack1";
        return string.Empty;
    }

    /// <summary>
    /// Health is checked first here, and only the Life and Money kinds have a name.
    /// </summary>
    public string GetNamesForChests() {
        // Any other health kind falls through to the booster and skill checks, and ends empty if
        // those counts are zero.
        if (CountHealth > 0 && Health==Healths.Life)
        {
            return "Life Status_ Full";
        }
        if (CountHealth > 0 && Health == Healths.Money)
        {
            return "CoinsPack1";
        }
        if (CountBusters > 0)
        {
            return Buster.ToString();
        }
        // A skill outside the five listed cases returns empty.
        if (CountSkills > 0)
            switch (Skill) {
                case Skills.SLopata:
                    return "Lopata";
                case Skills.SSvin:
                case Skills.SKozel:
                case Skills.SKistochka:
                case Skills.SMagicWand:
                    return Skill.ToString();
            }
        return string.Empty;
    }

    public string GetFrotuneName() {
        // Every health kind gets the same name here, and health is checked before boosters.
        if (CountHealth > 0)
            return "Lifepack2";
        if (CountBusters > 0)
            return Buster + string.Empty;
        if (CountSkills > 0)
            switch (Skill) {
                case Skills.SLopata:
                    return "SZayac_full";
                case Skills.SKozel:
                    return "SKozel_buy";
                case Skills.SSvin:
                    return "SSvin";
                case Skills.SKistochka:
                    return "magic_brush_simple";
                case Skills.SMagicWand:
                    return "magic_wand_simple";
            }
        return string.Empty;
    }

    public override string ToString() {
        // Lists every field, whichever count is set.
        return String.Format("s {0} c{1} b {2} c{3} h{4} h{5}", Skill, CountSkills, Buster, CountBusters, Health, CountHealth);
    }
}
