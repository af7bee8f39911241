using System;

/// <summary>
/// Achievements, XP and levels, held in memory for the run as PonyController.killed is.
/// </summary>
public static class AchievementsManager {
    // Indexed by number in id order.
    public static Achievement[] achs = {
        new Achievement("0", "Kill 10 ponies"),
        new Achievement("1", "Kill 100 ponies"),
        new Achievement("2", "Kill 1000 ponies"),
        new Achievement("3", "Miss 10 shots")
    };

    public static int CurrentXP;

    public static event Action<int> OnLevelUp;

    public static void AddProgress(string id, int amount) {
        foreach (Achievement a in achs) {
            if (a.id == id) {
                a.progress += amount;
            }
        }
    }

    public static void AddXP(int xp) {
        // One level every 300 XP, level 1 at 0 XP; each level reached raises OnLevelUp.
        int level = CurrentXP / 300 + 1;
        CurrentXP += xp;
        while (level < CurrentXP / 300 + 1) {
            level++;
            if (OnLevelUp != null) {
                OnLevelUp(level);
            }
        }
    }
}
