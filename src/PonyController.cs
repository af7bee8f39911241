/*
 * Drives one pony enemy. It runs right at Velocity, and if it passes x 1400 it is destroyed and
 * the game is lost. A click while a round is loaded kills it: the listener is removed, a coin
 * spawns in its place, the kill and score counters update, and the pony then falls until it is
 * below y -520. Every pony also destroys itself once the wave's kills reach the wave size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PonyController : MonoBehaviour {
    public GameObject Coin;
    public int Velocity;
    public Sprite DeathSprite;

    private bool isAlive;
    private Image character;
    private Animator anim;
    private Button button;

    /// <summary>
    /// Static, so the count is shared by all ponies across waves. Achievements are reported when it
    /// reaches exactly 10, 100 and 1000.
    /// </summary>
    public static int killed;

    private void Start () {
        isAlive = true;
        anim = this.GetComponent<Animator>();
        character = this.GetComponent<Image>();
        button = this.GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

	private void FixedUpdate () {
        if (GameController.Instance.KilledEnemy >= GameController.Instance.AllEnemy) {
            Destroy(this.gameObject);
        }

        if (isAlive) { 
            // The escape and fall limits test world position, while the coin and spawn placement
            // use local position.
            if (transform.position.x > 1400f) {
                Destroy(this.gameObject);
                GameController.Instance.Loose();
            }
            transform.Translate(Vector2.right * Time.deltaTime * Velocity);
        } else {
            if(transform.position.y < -520f) {
                Destroy(this.gameObject);
            }
            transform.Translate(Vector2.down * Time.deltaTime * 100);
        }
        
	}

    private void OnClick() {
        if (WeaponController.Instance.CurrentBullets == 0) {
            return;
        }
        button.onClick.RemoveListener(OnClick);
        CreateCoin();
        GameController.Instance.MissStreak = 0;
        isAlive = false;
        anim.Stop();
        character.sprite = DeathSprite;

        GameController.Instance.AlivePonyCount -= 1;
        GameController.Instance.KilledEnemy += 1;
        GameController.Instance.ChangeCounter();

        GameController.Instance.scores += 10;
        killed ++;
        if (killed == 10) {

            AchievementsManager.AddProgress("0", 1);
			AchievementsUI.Instance.ShowNotify(AchievementsManager.achs[0]);
		}
        if(killed == 100) {

            AchievementsManager.AddProgress("1", 1);
			AchievementsUI.Instance.ShowNotify(AchievementsManager.achs[1]);
		}
        if(killed == 1000) {

            AchievementsManager.AddProgress("2", 1);
			AchievementsUI.Instance.ShowNotify(AchievementsManager.achs[2]);
		}
        // The round is spent through the same Shot call used for a missed click.
        WeaponController.Instance.Shot();
    }

    private void CreateCoin() {

        GameObject coin = Instantiate(Coin);
        coin.transform.parent = GameController.Instance.GameField.transform;
        coin.transform.localScale = new Vector3(1f, 1f, 1f);
		coin.transform.localPosition = this.transform.localPosition;

    }
}
