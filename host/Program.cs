// The engine player's part, and no more: builds in code the scene that the scripts' public fields
// name, wires those fields, runs the player loop and takes typed commands, one a line
// (wait SECONDS, click NAME, send NAME METHOD), printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
    /// <summary>
    /// Seconds per frame: every frame the host runs advances Time.deltaTime by this much.
    /// </summary>
    const float Step = 0.02f;

    static void Main() {
        Console.Write(Start());
        // Reads until standard input ends, writing each command's screen as soon as it has run.
        for (string line; (line = Console.ReadLine()) != null;) {
            Console.Write(Command(line));
        }
    }

    /// <summary>
    /// GameObject's constructor adds the object to Player.objects, so each object made here joins
    /// the player loop and the screen unless removed; a hidden object also hides its children from
    /// activeInHierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool shown = true) {
        GameObject o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.SetActive(shown);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() {
        return Make(name, parent).AddComponent<T>();
    }

    // Art is a blank placeholder: a sprite with only a name.
    static Sprite Art(string name) {
        return new Sprite { name = name };
    }

    static GameObject Sound(string name) {
        return Add<AudioSource>(name).gameObject;
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public static string Start() {
        // The frame that follows runs each shown script's Start, then its FixedUpdate and Update.
        Build();
        return Frame();
    }

    static void Build() {
        GameObject canvas = Make("Canvas");
        canvas.transform.localPosition = new Vector3(960, 540, 0);
        GameObject field = Make("GameField", canvas);
        // Rect is a struct held in a field, so this assignment reaches the field's own
        // RectTransform.
        field.GetComponent<RectTransform>().rect.height = 1080;

        // Prefabs stay out of the running scene.
        GameObject coin = Make("Coin");
        coin.AddComponent<Button>();
        coin.AddComponent<CoinController>();
        GameObject pony = Make("Pony");
        pony.AddComponent<Image>().sprite = Art("Pony");
        pony.AddComponent<Button>();
        pony.AddComponent<Animator>();
        PonyController ponyController = pony.AddComponent<PonyController>();
        ponyController.Coin = coin;
        ponyController.DeathSprite = Art("DeathSprite");
        // Out of Player.objects, the prefabs never start, update, show or answer a command; copies
        // made with Instantiate join the loop as Coin(Clone) and Pony(Clone).
        Player.objects.Remove(coin);
        Player.objects.Remove(pony);

        GameController game = Add<GameController>("GameController");
        game.GameField = field;
        game.ShotMis = field.AddComponent<Button>();
        game.Pony = new[] { pony };
        game.TextScores = Add<Text>("TextScores", canvas);
        // Index 0 is the killed sprite, so all 20 counter slots start as killed.
        game.State = new[] { Art("Killed"), Art("Alive") };
        game.EnemyCounter = Enumerable.Range(0, 20).Select(i => {
            Image slot = Add<Image>("EnemyCounter", canvas);
            slot.sprite = game.State[0];
            return slot.gameObject;
        }).ToArray();
        game.Guy = Make("Guy", canvas, false);

        WeaponController weapon = Add<WeaponController>("WeaponController");
        weapon.Reload = Sound("Reload");
        weapon.Shots = Sound("Shots");
        weapon.Empty = Sound("Empty");
        weapon.LabelReloading = Make("LabelReloading", canvas, false);
        weapon.ButtonReloading = Add<Button>("ButtonReloading", canvas);
        weapon.TextBullets = Add<Text>("TextBullets", canvas);
        weapon.Bullets = Enumerable.Range(0, 3).Select(i => Make("Bullet", canvas)).ToArray();

        ShopController shop = Add<ShopController>("ShopController");
        shop.LabelCoins = Add<Text>("LabelCoins", canvas);
        shop.sound = Sound("CoinSound");
        shop.Shop = Make("Shop", canvas, false);
        // Children of the hidden Shop, so no command reaches them until Shop is shown.
        shop.ButtonBuy = Add<Button>("ButtonBuy", shop.Shop);
        shop.ButtonClose = Add<Button>("ButtonClose", shop.Shop);

        Add<Text>("Score", canvas).gameObject.AddComponent<Score>();
        AchievementsUI achievements = Add<AchievementsUI>("AchievementsUI");
        achievements.NotifyPanel = Make("NotifyPanel", canvas, false);
        achievements.NotifyText = Add<Text>("NotifyText", achievements.NotifyPanel);
        Add<GameMenu>("GameMenu").replayRequestPanel = Make("ReplayRequestPanel", canvas, false);
    }

    public static string Command(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Read with the invariant culture, so the decimal separator is always a point.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
            // Whole frames only: wait 2.1 runs 105 frames of 0.02 s, and a negative time runs
            // none; no further frame follows, unlike click and send.
            for (int frame = 0; frame < Math.Round(seconds / Step); frame++) {
                Player.Frame(Step);
            }
            return Screen();
        }
        // Any other shape, including a wait whose number does not parse, gets the usage line.
        if (!(words.Length == 2 && words[0] == "click" || words.Length == 3 && words[0] == "send")) {
            return "commands: wait SECONDS, click NAME, send NAME METHOD\n";
        }
        // Hidden objects can't be targeted, and among shown objects with one name the earliest
        // made wins, as Player.objects keeps creation order.
        GameObject target = Player.objects.FirstOrDefault(o => o.name == words[1] && o.activeInHierarchy);
        if (target == null) {
            return "nothing shown is named " + words[1] + "\n";
        }
        if (words[0] == "click") {
            return Click(target);
        }
        // As a button wired in a scene would call it.
        foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>()) {
            // Only public parameterless methods are found; each script on the object that has one
            // is called, and the others are skipped.
            script.GetType().GetMethod(words[2], Type.EmptyTypes)?.Invoke(script, null);
        }
        return Frame();
    }

    /// <summary>Clicks the object's Button; the frame that takes the click then runs.</summary>
    public static string Click(GameObject target) {
        target.GetComponent<Button>()?.onClick.Invoke();
        return Frame();
    }

    // Runs the frame that takes a start, click or call, and shows its screen.
    static string Frame() {
        Player.Frame(Step);
        return Screen();
    }

    static string Screen() {
        // One line per shown object in creation order: name, text, image sprite with
        // overrideSprite first, and world position rounded to whole units; missing parts are left
        // out, and a blank line ends the screen.
        return string.Concat(Player.objects.Where(o => o.activeInHierarchy).Select(o => {
            Image image = o.GetComponent<Image>();
            Vector3 position = o.transform.position;
            string[] parts = { o.name, o.GetComponent<Text>()?.text, (image?.overrideSprite ?? image?.sprite)?.name, $"({position.x:0}, {position.y:0})" };
            return string.Join(" ", parts.Where(part => part != null)) + "\n";
        })) + "\n";
    }
}
