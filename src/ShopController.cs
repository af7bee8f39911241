/*
 * Holds the coin balance and the shop panel shown between waves. Coins come from clicked coins and
 * a 200 bonus on each level-up. Buying spends 100 coins for 12 more rounds, and closing the panel
 * starts the next wave.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

    private static ShopController instance;
    public Text LabelCoins;
    public GameObject sound;
    public GameObject Shop;
    public Button ButtonClose;
    public Button ButtonBuy;
    private int coins;

    public static ShopController Instance {
        get {
            return instance;
        }
    }

    void Start () {
        instance = this;
        AchievementsManager.OnLevelUp += AchievementsManager_OnLevelUp;
        
        ButtonClose.onClick.AddListener(Close);
        ButtonBuy.onClick.AddListener(Buy);
    }

	private void AchievementsManager_OnLevelUp(int level)
	{
        AchievementsUI.Instance.ShowLevelUpNotify(level);
        coins += 200;
	}

	public void AddCoins() {
        sound.GetComponent<AudioSource>().Play();
        // Integer Random.Range excludes the upper bound, so each coin gives 10 to 29.
        coins +=  Random.Range(10, 30);
    }

    public void ShowShop() {
        Shop.SetActive(true);
    }

    void Update () {
        LabelCoins.text = coins.ToString();
	}

    private void Close() {
        Shop.SetActive(false);

        GameController.Instance.PrepareWave();
    }

    private void Buy() {
        if(coins >= 100) {
            WeaponController.Instance.AddBullets();
            coins -= 100;
        }
    }
}
