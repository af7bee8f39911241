/*
 * Shows the current game score on this object's Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {

    Text score;

    void Start()
    {

         score = GetComponent<Text>();
    }
void Update () {
        score.text = "Total Scores: " +  GameController.Instance.scores.ToString();
    }
}
