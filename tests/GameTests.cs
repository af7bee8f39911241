/*
 * Plays the game through Host as a player would, one xUnit test per behaviour, and checks the
 * resulting scene and console output. The constructor resets the scripts' static state, builds a
 * fresh scene and captures console output so sound lines can be counted. Helpers send host
 * commands, read shown objects by name, and shoot or miss in bulk; tests run one at a time because
 * the scene and counters are static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        Start();
        Console.SetOut(output);
    }

    static void Start() {
        // An empty scene, and the scripts' static state as at load.
        Player.objects.Clear();
        PonyController.killed = 0;
        AchievementsManager.CurrentXP = 0;
        foreach (Achievement achievement in AchievementsManager.achs) {
            achievement.progress = 0;
        }
        // OnLevelUp's handlers live in a private static field of that name; nulling it drops any
        // handler added during an earlier test.
        typeof(AchievementsManager).GetField("OnLevelUp", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Host.Start();
    }

    static void Run(params string[] commands) {
        foreach (string command in commands) {
            Host.Command(command);
        }
    }

    static void Wait(float seconds) {
        // Formatted invariantly to match the invariant parse in Host.Command.
        Run(FormattableString.Invariant($"wait {seconds}"));
    }

    static GameObject Shown(string name) {
        return Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    static string Text(string name) {
        return Shown(name).GetComponent<Text>().text;
    }

    static GameObject[] Ponies() {
        return Player.objects.Where(o => o.name == "Pony(Clone)").ToArray();
    }

    static int Slots(string state) {
        return Player.objects.Count(o => o.name == "EnemyCounter" && (o.GetComponent<Image>().overrideSprite ?? o.GetComponent<Image>().sprite).name == state);
    }

    // Shoots live ponies as they come, reloading when the magazine is empty.
    static void Kill(int count) {
        for (int tries = 0; count > 0; tries++) {
            // The cap turns a pony that never comes into a failed assert instead of an endless
            // loop.
            Assert.True(tries < 5000);
            // A shot pony shows DeathSprite, so only ponies still showing "Pony" are targets.
            GameObject pony = Ponies().FirstOrDefault(o => o.GetComponent<Image>().sprite.name == "Pony");
            if (pony == null) {
                Run("wait 0.1");
                continue;
            }
            if (WeaponController.Instance.CurrentBullets == 0) {
                // A click with an empty magazine scores nothing, so the gun is reloaded first,
                // which takes 0.5 s.
                Run("click ButtonReloading", "wait 0.5");
            }
            // Clicked by reference, since every clone is named Pony(Clone) and Command would take
            // the earliest, perhaps dead, one.
            Host.Click(pony);
            count--;
        }
    }

    // Spends shots on the field, reloading after every third.
    static void Miss(int count) {
        for (int shot = 1; shot <= count; shot++) {
            Run("click GameField");
            if (shot % 3 == 0) {
                Run("click ButtonReloading", "wait 0.5");
            }
        }
    }

    [Fact]
    public void StartPreparesTheFirstWave() {
        Assert.Equal(4, Slots("Alive"));
        Assert.Equal(16, Slots("Killed"));
        Assert.Equal(new[] { "0", "15", "0" }, new[] { "TextScores", "TextBullets", "LabelCoins" }.Select(Text));
    }

    [Fact]
    public void PoniesCome() {
        Run("wait 2.1");
        GameObject pony = Assert.Single(Ponies());
        Assert.Same(Shown("GameField").transform, pony.transform.parent);
        float x = pony.transform.localPosition.x;
        // The pony enters at the left, past local x -725, and moves right 100 units a second.
        Assert.True(x < -725);
        Run("wait 1");
        Assert.Equal(x + 100, pony.transform.localPosition.x, 0.1);
        // The sixth spawn tick, at 12 seconds, brings two more at 20 more speed.
        Run("wait 9.2");
        Assert.Equal(2, Ponies().Count(p => p.GetComponent<PonyController>().Velocity == 120));
        Assert.Equal(8, Ponies().Length);
    }

    [Fact]
    public void ShootingAPony() {
        // The three misses empty the magazine, so this click on the pony scores nothing.
        Run("wait 2.1", "click GameField", "click GameField", "click GameField", "click Pony(Clone)");
        Transform pony = Assert.Single(Ponies()).transform;
        Assert.Equal("0", Text("TextScores"));
        Run("click ButtonReloading", "wait 0.5", "click Pony(Clone)");
        // After the reload one shot kills: score 10, and 15 - 3 - 1 = 11 bullets left, two of them
        // in the magazine.
        Assert.Equal(new[] { "10", "Total Scores: 10", "11" }, new[] { "TextScores", "Score", "TextBullets" }.Select(Text));
        Assert.False(WeaponController.Instance.Bullets[2].activeSelf);
        Assert.Equal(3, Slots("Alive"));
        Assert.Equal("DeathSprite", pony.GetComponent<Image>().sprite.name);
        Vector3 coin = Shown("Coin(Clone)").transform.localPosition;
        Assert.Equal(pony.localPosition.x, coin.x);
        Assert.Equal(pony.localPosition.y + 2, coin.y, 0.1);
        // The next pony is shot too, so that none escapes while this one falls.
        Kill(1);
        // This wait assumes a fall of 100 units a second down to world y -510; the pony is
        // destroyed within the next 0.2 s.
        Wait((pony.position.y + 510) / 100);
        Assert.Contains(pony.gameObject, Ponies());
        Run("wait 0.2");
        Assert.DoesNotContain(pony.gameObject, Ponies());
    }

    [Fact]
    public void MissingShots() {
        Run("wait 2.1", "click GameField", "click GameField");
        Assert.Equal("13", Text("TextBullets"));
        Assert.Null(Shown("Guy"));
        Run("click GameField", "wait 0.9");
        // The third miss in a row shows Guy, who hides again about a second later.
        Assert.NotNull(Shown("Guy"));
        Run("wait 0.1");
        Assert.Null(Shown("Guy"));
        // With the magazine empty a click is no miss, and a hit starts the count again.
        Run("click GameField");
        Assert.Equal("12", Text("TextBullets"));
        // Two misses, a hit, then one miss: the hit restarted the count, so Guy stays hidden.
        Run("click ButtonReloading", "wait 0.5", "click GameField", "click GameField", "click Pony(Clone)", "click ButtonReloading", "wait 0.5", "click GameField");
        Assert.Null(Shown("Guy"));
    }

    [Fact]
    public void Reloading() {
        Run("click GameField", "click GameField", "click ButtonReloading");
        Assert.NotNull(Shown("LabelReloading"));
        Run("wait 0.5");
        Assert.Null(Shown("LabelReloading"));
        // The reload fills the magazine to 3; TextBullets counts all bullets left, magazine
        // included: 15 - 2 = 13.
        Assert.Equal(3, WeaponController.Instance.CurrentBullets);
        Assert.All(WeaponController.Instance.Bullets, bullet => Assert.True(bullet.activeSelf));
        Assert.Equal("13", Text("TextBullets"));
        // With fewer than 3 left, the magazine holds them all.
        Miss(11);
        Run("click ButtonReloading", "wait 0.5");
        // The 11 misses, reloading after shots 3, 6 and 9, spend 13 of 15, so the reload shows two
        // icons.
        Assert.Equal(new[] { true, true, false }, WeaponController.Instance.Bullets.Select(bullet => bullet.activeSelf));
        Assert.Equal("2", Text("TextBullets"));
    }

    [Fact]
    public void Coins() {
        Kill(1);
        Transform coin = Shown("Coin(Clone)").transform;
        float y = coin.localPosition.y;
        // The coin rises first, then falls below where it started.
        Run("wait 0.7");
        Assert.True(coin.localPosition.y > y);
        Run("wait 1.2");
        Assert.True(coin.localPosition.y < y);
        // Three swings take about 8.9 seconds.
        Run("wait 6.6");
        Assert.Contains(coin.gameObject, Player.objects);
        Run("wait 0.8");
        Assert.DoesNotContain(coin.gameObject, Player.objects);
        Kill(1);
        GameObject clicked = Shown("Coin(Clone)");
        Host.Click(clicked);
        Host.Click(clicked);
        // Two clicks on the same coin: the single CoinSound line shows the second adds nothing.
        Assert.InRange(int.Parse(Text("LabelCoins")), 10, 29);
        Assert.Single(output.ToString().Split(Environment.NewLine), "sound: CoinSound");
    }

    [Fact]
    public void WinningAWave() {
        Run("wait 10.1");
        Kill(3);
        Assert.Null(Shown("Shop"));
        Kill(1);
        Assert.NotNull(Shown("Shop"));
        Assert.Empty(Ponies());
        Run("wait 4");
        Assert.Empty(Ponies());
        Assert.Equal(100, AchievementsManager.CurrentXP);
    }

    [Fact]
    public void TheShop() {
        Kill(4);
        Run("click ButtonBuy");
        // With no coins the purchase does nothing: 15 - 4 = 11 bullets, 0 coins.
        Assert.Equal(new[] { "11", "0" }, new[] { "TextBullets", "LabelCoins" }.Select(Text));
        Run("send GameController FromPause", "send GameController FromPause", "send GameController FromPause", "send GameController FromPause");
        int coins = int.Parse(Text("LabelCoins"));
        Run("click ButtonBuy");
        Assert.Equal(new[] { "167", (coins - 100).ToString() }, new[] { "TextBullets", "LabelCoins" }.Select(Text));
        // Each close of the shop starts the next wave; its enemies rise by 4 and stay at 20.
        foreach (int enemies in new[] { 8, 12, 16, 20, 20 }) {
            Run("click ButtonClose");
            Assert.Null(Shown("Shop"));
            Assert.Equal(enemies, Slots("Alive"));
            Kill(enemies);
        }
    }

    [Fact]
    public void Losing() {
        void Lost() {
            Assert.NotNull(Shown("ReplayRequestPanel"));
            Run("wait 3");
            Assert.Empty(Ponies());
            Assert.Null(Shown("Shop"));
        }
        // A pony past world x 1400.
        Run("wait 2.1");
        // Waits until the first pony is 10 units short of world x 1400, at 100 units a second; 0.2
        // s later the game is lost.
        Wait((1390 - Ponies()[0].transform.position.x) / 100);
        Assert.Null(Shown("ReplayRequestPanel"));
        Run("wait 0.2");
        Lost();
        // The last bullet spent.
        Start();
        // Start rebuilt the scene; the 14 misses, reloading after shots 3, 6, 9 and 12, leave 1 of
        // 15 bullets for the next click.
        Miss(14);
        Assert.Null(Shown("ReplayRequestPanel"));
        Run("click GameField");
        Lost();
    }

    [Fact]
    public void FromPause() {
        Run("send GameController FromPause");
        // One FromPause raises the bullets from 15 to 51 and adds 30 to 87 coins with three coin
        // sounds.
        Assert.Equal("51", Text("TextBullets"));
        Assert.InRange(int.Parse(Text("LabelCoins")), 30, 87);
        Assert.Equal(3, output.ToString().Split(Environment.NewLine).Count(line => line == "sound: CoinSound"));
    }

    [Fact]
    public void Achievements() {
        void Notified(Achievement achievement) {
            Assert.Equal(achievement.text, Text("NotifyText"));
            Assert.Equal(1, achievement.progress);
        }
        Kill(4);
        Run("click ButtonClose");
        // Nine kills over two waves show no notice; the tenth shows "Kill 10 ponies".
        Kill(5);
        Assert.Null(Shown("NotifyPanel"));
        Kill(1);
        Notified(AchievementsManager.achs[0]);
        Run("wait 2", "send GameController FromPause", "click ButtonReloading", "wait 0.5");
        // FromPause supplied the bullets; nine misses show no notice, and the tenth shows "Miss 10
        // shots".
        Miss(9);
        Assert.Null(Shown("NotifyPanel"));
        Run("click GameField");
        Notified(AchievementsManager.achs[3]);
    }

    [Fact]
    public void Levels() {
        Run("send GameController FromPause");
        string coins = Text("LabelCoins");
        Kill(4);
        Run("click ButtonClose");
        Kill(8);
        Run("click ButtonClose");
        Assert.Equal(coins, Text("LabelCoins"));
        // Clearing the third wave reaches level 2: its notice shows and 200 coins are added.
        Kill(12);
        Assert.Equal("Level 2", Text("NotifyText"));
        Assert.Equal((int.Parse(coins) + 200).ToString(), Text("LabelCoins"));
        Run("wait 1.9");
        Assert.NotNull(Shown("NotifyPanel"));
        Run("wait 0.1");
        Assert.Null(Shown("NotifyPanel"));
    }
}
