/*
 * Tracks ammunition as a total reserve plus a magazine of up to three rounds, shown by the Bullets
 * icons. Shot spends one round from both, but only when the magazine is not empty. Reloading
 * starts a 0.5 s timer, after which Update refills the magazine. Whenever the reserve is zero,
 * Update calls Loose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WeaponController : MonoBehaviour {
    public static WeaponController Instance;

    public GameObject Reload;
    public GameObject Shots;
    public GameObject Empty;
    public GameObject LabelReloading;
    public Button ButtonReloading;
    public Text TextBullets;

    public GameObject[] Bullets;
    public int BulletsCount;
    public int CurrentBullets = 3;

    private bool isReloading;
    private float timeToReload = 0.5f;
    private float timer;

    private int allBullets = 15;

    void Start () {
        ButtonReloading.onClick.AddListener(Reloading);
        Instance = this;
    }

    public void AddBullets() {
        allBullets += 12;
    }

    void Update () {
        TextBullets.text = allBullets.ToString();


        if (isReloading) {
            timer += Time.deltaTime;
            if (timer >= timeToReload) {
                isReloading = false;
                // When the reserve is under three, the magazine holds only what is left. For
                // example, with 2 rounds left, CurrentBullets becomes 2 and Bullets[0] and
                // Bullets[1] light up.
                if (allBullets < 3) {
                    CurrentBullets = allBullets;
                    for(int i = 0; i < CurrentBullets; i++) {
                        Bullets[i].SetActive(true);
                    }
                } else {

                    CurrentBullets = 3;
                    foreach (GameObject bullet in Bullets) {
                        bullet.SetActive(true);
                    }
                }
                
                LabelReloading.SetActive(false);
                timer = 0;
            }
        }

        if(allBullets == 0) {
            GameController.Instance.Loose();
        }
    }

    public void Shot() {

        if (CurrentBullets == 0) {
            Empty.GetComponent<AudioSource>().Play();
            return;
        }

        allBullets -= 1;

        Shots.GetComponent<AudioSource>().Play();
        // Turns off the highest lit icon, so the icons empty from the end.
        Bullets[CurrentBullets - 1].SetActive(false);
        CurrentBullets -= 1;
    }

    public void Reloading() {
        Reload.GetComponent<AudioSource>().Play();
        isReloading = true;
        LabelReloading.SetActive(true);
    }
}
