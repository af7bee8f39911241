/*
 * Shows a text on the notify panel for two seconds: ShowNotify takes an achievement's text,
 * ShowLevelUpNotify "Level N", and Update adds each frame's deltaTime until two seconds have
 * passed, then hides the panel. Start makes the script reachable through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsUI : MonoBehaviour {
    public static AchievementsUI Instance;

    public GameObject NotifyPanel;
    public Text NotifyText;

    private bool showNotify;
    private float timerNotify;

    void Start () {
        Instance = this;
    }

    void Update () {
        if (showNotify) {
            timerNotify += Time.deltaTime;

            // The panel hides itself after 2 seconds.
            if (timerNotify >= 2f) {
                showNotify = false;
                NotifyPanel.SetActive(false);
                timerNotify = 0;
            }
        }
    }

    public void ShowNotify(Achievement a) {
        Notify(a.text);
    }

    public void ShowLevelUpNotify(int level) {
        Notify("Level " + level);
    }

    private void Notify(string text) {
        NotifyText.text = text;
        NotifyPanel.SetActive(true);
        showNotify = true;
        // A new notice restarts the full two seconds.
        timerNotify = 0;
    }
}
