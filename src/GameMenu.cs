using UnityEngine;

public class GameMenu : MonoBehaviour {
    public static GameMenu Instance;

    // Shown by GameController.Loose when the game is lost.
    public GameObject replayRequestPanel;

    void Start () {
        Instance = this;
    }
}
