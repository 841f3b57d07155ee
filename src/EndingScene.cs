/*
 * Shared base for end-of-game screens: Start hides every panel behind an opaque white overlay,
 * saves the score, labels the button by whether that save set a new record, and then runs the
 * subclass's AnimationCoroutine to reveal the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;


public class EndingScene : MonoBehaviour {

	public GameObject transitionScreen;
	public GameObject title;
	public GameObject text;
	public GameObject stats;
	public GameObject button;

	protected float TRANSITION_TIME = 1.5f;
	protected readonly string colorText = "#c2855b";
	protected readonly string colorTextHighlight = "#E7A553";

	private bool newRecord;

	// Use this for initialization
	void Start () {

		transitionScreen.SetActive(true);
		transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, 1);


		title.SetActive(false);
		text.SetActive(false);
		stats.SetActive(false);

		button.SetActive(false);

		if (Local.Instance) {
		}
			
        // SaveScore's result is kept so GoToMenuPressed can send a new record to the top scores
        // scene instead of the menu.
        newRecord = Persistence.SaveScore();
        if (newRecord)
        {
            button.transform.GetChild(0).GetComponent<Text>().text = Local.Instance.Value("new_hi_score");
        }
        else {
			button.transform.GetChild(0).GetComponent<Text>().text = Local.Instance.Value("go_to_menu");
		}
			
		StartCoroutine(AnimationCoroutine());
	}

	public virtual IEnumerator AnimationCoroutine() {

		yield return 0;

	}

	public void GoToMenuPressed() {
		if (newRecord) {
			SceneManager.LoadScene("TopScores");
		} else {
			SceneManager.LoadScene("Menu");
		}
    }
}
