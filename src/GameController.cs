/*
 * Runs the wave loop of the game. While a wave is in play it spawns ponies on a timer and counts
 * kills against the wave size, and it opens the shop once the kills reach that size. Other
 * controllers reach it through the static Instance set in Start. Closing the shop calls
 * PrepareWave, which grows and restarts the wave. Losing sets play to false and marks every enemy
 * as killed, so the remaining ponies remove themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public Text TextScores;
    public Sprite[] State;
    public GameObject[] EnemyCounter;
    public GameObject Guy;
    public Button ShotMis;
    public int AlivePonyCount;
    public GameObject[] Pony;
	public GameObject GameField;

    public static GameController Instance;

    private float startPosition = -725f;
    private float offsetPosition = 200f;
    private float timer;
    private float timeToSpawn = 2f;
    private int itterations;
    private int ponyVelocity = 100;
    private int enemyInWave = 4;
    private int wave = 1;
    private float timerGuy;

    public int scores;
    public int KilledEnemy;
    public int AllEnemy;

    public int MissStreak;
    private bool showGuy;

    public int TotalKilled;

    private bool play = true;

    private int missAll;

    void Start () {
        Instance = this;

        ShotMis.onClick.AddListener(MissShot);

        PrepareWave();
	}
	void Update () {
        timer += Time.deltaTime;

        TextScores.text = scores.ToString();

        EndWave();

        if (showGuy) {
            timerGuy += Time.deltaTime;

            if (timerGuy >= 1f) {
                showGuy = false;
                Guy.SetActive(false);
                timerGuy = 0;
            }

        }

       CreateEnemy();
	}

    private void CreateEnemy() {
        // Each 2 s tick spawns one pony, and every sixth tick also raises the speed by 20 and adds
        // two more ponies further left. For example, ticks 1 to 5 spawn one pony each, and tick 6
        // spawns three, the last two at speed 120.
        if (timer >= timeToSpawn && play) {
            itterations += 1;
            if (KilledEnemy < AllEnemy) {
                SpawnPony(Random.Range(-200, -100));
            }
            if (itterations > 5 && play) {
                ponyVelocity += 20;
                itterations = 0;
                if (KilledEnemy < AllEnemy) {
                    SpawnPony(Random.Range(-300, -200));
                    SpawnPony(Random.Range(-200, -100));
                }
                
                itterations = 0;
            }
            timer = 0f;
        }
    }

    public void Loose() {
        play = false;
        // With kills equal to the wave size, every pony destroys itself on its next FixedUpdate.
        // Because play is already false, EndWave does not open the shop.
        KilledEnemy = AllEnemy;

        GameMenu.Instance.replayRequestPanel.SetActive(true);
    }

    public void SpawnPony(float offset) {
		float half = GameField.GetComponent<RectTransform>().rect.height / 2f;
		// Keeps the pony at least 70 units inside the top and bottom edges of the field.
		float up = Random.Range(-half + 70, half - 70);

        GameObject pony = Instantiate(Pony[Random.Range(0, Pony.Length)]);
        pony.GetComponent<PonyController>().Velocity = ponyVelocity;
		pony.transform.parent = GameField.transform;
		pony.transform.localScale = new Vector3(1f, 1f, 1f);
		pony.transform.localPosition = new Vector3(startPosition + offset, up, 0);

        AlivePonyCount += 1;
    }

    private void MissShot() {

        // A background click counts as a miss only while a round is loaded. The tenth miss overall
        // reports achievement 3. Every third miss in a row shows Guy, and Update hides him again
        // after one second; a hit resets the streak.
        if (WeaponController.Instance.CurrentBullets == 0) {
            return;
        }
        missAll++;
        MissStreak += 1;
        WeaponController.Instance.Shot();
        if(missAll == 10) {
            AchievementsManager.AddProgress("3", 1);
			AchievementsUI.Instance.ShowNotify(AchievementsManager.achs[3]);
        }
        if (MissStreak >= 3) {
            ShowGuy();
            MissStreak = 0;
        }
    }

    private void ShowGuy() {
        showGuy = true;

        Guy.SetActive(true);
    }

    public void EndWave() {
        if (KilledEnemy >= AllEnemy && play) {
            AchievementsManager.AddXP(100);
            print(AchievementsManager.CurrentXP);
            play = false;

            ShopController.Instance.ShowShop();
        }
    }

    public void PrepareWave() {
        // From 0 the wave grows by 4 per wave (4, 8, 12, 16, 20) and then stays at 20. Twenty is
        // the upper limit ChangeCounter loops to, and the loop below indexes EnemyCounter by
        // AllEnemy.
        if (AllEnemy < 20) {
            AllEnemy += enemyInWave;
        }

        KilledEnemy = 0;

        play = true;

        for (int i = 0; i < AllEnemy; i++) {
            EnemyCounter[i].GetComponent<Image>().overrideSprite = State[1];
        }
    }

    public void ChangeCounter() {
        // Icons from index AllEnemy - KilledEnemy up to 19 get State[0]. For example, with 8
        // enemies and 3 kills, icons 5 through 19 are set.
        for (int i = AllEnemy - KilledEnemy; i < 20; i++) {
            EnemyCounter[i].GetComponent<Image>().overrideSprite = State[0];
        }
    }

    /// <summary>
    /// Adds three lots of 12 rounds and three coin rewards.
    /// </summary>
    public void FromPause() {
        WeaponController.Instance.AddBullets();
        WeaponController.Instance.AddBullets();
        WeaponController.Instance.AddBullets();
        ShopController.Instance.AddCoins();
        ShopController.Instance.AddCoins();
        ShopController.Instance.AddCoins();
    }
}
