/*
 * TopScores keeps at most SCORES_AMOUNT scores, highest reputation first. AddScore inserts a new
 * score and trims the list to that size. TopScoresScene builds one prefab row per stored score
 * from Persistence and highlights the row at lastScorePosition. Escape or the back button returns
 * to the Menu scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class TopScores {

    public List<Score> scores;
    private int SCORES_AMOUNT = 5;

    public TopScores() {
        // Scores list should have a fixed amount of scores
        this.scores = new List<Score>();
        // Capacity only preallocates and does not cap the count; AddScore does the trimming.
        this.scores.Capacity = SCORES_AMOUNT;
    }

    public int AddScore(Score newScore) {
        
        var position = 0;
        foreach (var score in this.scores) {
            // Stops at the first score the new one equals or beats, so ties go above older
            // entries. With reputations [90, 70, 50], a new 70 is inserted at index 1.
            if (newScore.reputation >= score.reputation) {
                break;
            }
            position++;
        }
        this.scores.Insert(position, newScore);

        if (this.scores.Count > SCORES_AMOUNT) {
            // If the new score is the lowest in a full list, it is inserted at index 5 and then
            // removed here.
            this.scores.RemoveAt(SCORES_AMOUNT);
        }
        
        // Score does not override Equals, so this is a reference search. It returns -1 when the
        // new score was trimmed off.
        var newPosition = this.scores.IndexOf(newScore);

        return newPosition;
    }
}

public class TopScoresScene : MonoBehaviour
{
    public Text titleText;
    public Text backButtonText;
    public Transform scoresBoard;

    private void Start() {
        this.titleText.text = Local.Instance.Value("top_scores");
        this.titleText.transform.GetChild(0).GetComponent<Text>().text = this.titleText.text;
        this.backButtonText.text = Local.Instance.Value("go_to_menu");

        ScoreScript scorePrefab = Resources.Load<ScoreScript>("Prefabs/Others/Score");
        TopScores scores = Persistence.Instance.TopScores;
        var position = 0;

        foreach (Score score in scores.scores) {
            // A stored position of -1 matches no row, so nothing is highlighted.
            int lastScorePosition = Persistence.Instance.lastScorePosition;
            ScoreScript scoreObject = Instantiate(scorePrefab);
            scoreObject.SetScore(position, score, position == lastScorePosition);
            // Passing false keeps the prefab's local layout under the board instead of its world
            // position.
            scoreObject.transform.SetParent(scoresBoard, false);
            position++;
        }
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.OnBackPressed();
        }
    }

    public void OnBackPressed() {
        SoundManager.Instance.PlayFx("click");
        SceneManager.LoadScene("Menu");
    }

}
