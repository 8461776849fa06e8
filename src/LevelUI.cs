/*
 * Level-select screen. On first run it seeds the per-level score and statistic keys and the
 * current-session keys with zero, and unlocks one level. It then enables as many level buttons as
 * "Levels" says and shows each level's high score padded to two digits. It also shows what is
 * needed to unlock the next chapter. Choosing a level opens that level's Help tutorial until its
 * TrainingN flag is set; otherwise it starts the Game scene with NowPlaying set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour {

	public GameObject[] buttons;
	public GameObject[] highscores;
	public Text unlockText;

	public AudioClip clickSound;

	private string zeros;

	void Start () {

		// The Levels key also serves as the first-run marker: when it is absent, every key below
		// is written once and saved.
		if (!PlayerPrefs.HasKey ("Levels")) {
			PlayerPrefs.SetInt ("Levels", 1);

			PlayerPrefs.SetInt ("Level1Score", 0);
			PlayerPrefs.SetInt ("Level2Score", 0);
			PlayerPrefs.SetInt ("Level3Score", 0);
			PlayerPrefs.SetInt ("Level4Score", 0);

			PlayerPrefs.SetInt ("Level1TP", 0);
			PlayerPrefs.SetInt ("Level2TP", 0);
			PlayerPrefs.SetInt ("Level3TP", 0);
			PlayerPrefs.SetInt ("Level4TP", 0);

			PlayerPrefs.SetInt ("Level1TW", 0);
			PlayerPrefs.SetInt ("Level2TW", 0);
			PlayerPrefs.SetInt ("Level3TW", 0);
			PlayerPrefs.SetInt ("Level4TW", 0);

			PlayerPrefs.SetInt ("Level1STP", 0);
			PlayerPrefs.SetInt ("Level2STP", 0);
			PlayerPrefs.SetInt ("Level3STP", 0);
			PlayerPrefs.SetInt ("Level4STP", 0);

			PlayerPrefs.SetInt ("Level1STW", 0);
			PlayerPrefs.SetInt ("Level2STW", 0);
			PlayerPrefs.SetInt ("Level3STW", 0);
			PlayerPrefs.SetInt ("Level4STW", 0);

			PlayerPrefs.SetInt ("NowPlaying", 0);
			PlayerPrefs.SetInt ("NowScore", 0);
			PlayerPrefs.SetInt ("NowTotal", 0);
			PlayerPrefs.SetInt ("NowWin", 0);
			PlayerPrefs.SetInt ("NowSTotal", 0);
			PlayerPrefs.SetInt ("NowSWin", 0);

			PlayerPrefs.Save ();
		}
			
		// Buttons unlock in order, so Levels = 2 enables the first two; Levels must not exceed
		// buttons.Length.
		int noOfLevels = PlayerPrefs.GetInt ("Levels");
		for (int i = 0; i < noOfLevels; i++) {
			buttons [i].GetComponent<Button> ().interactable = true;
		}


		// Scores below 10 get a leading zero, so 7 shows as "07" and 12 as "12".
		if (PlayerPrefs.GetInt ("Level1Score") < 10)
			zeros = "0";
		else
			zeros = string.Empty;
		highscores [0].GetComponent<Text> ().text = zeros + PlayerPrefs.GetInt ("Level1Score").ToString();

		if (PlayerPrefs.GetInt ("Level2Score") < 10)
			zeros = "0";
		else
			zeros = string.Empty;
		highscores [1].GetComponent<Text> ().text = zeros + PlayerPrefs.GetInt ("Level2Score").ToString();

		if (PlayerPrefs.GetInt ("Level3Score") < 10)
			zeros = "0";
		else
			zeros = string.Empty;
		highscores [2].GetComponent<Text> ().text = zeros + PlayerPrefs.GetInt ("Level3Score").ToString();

		if (PlayerPrefs.GetInt ("Level4Score") < 10)
			zeros = "0";
		else
			zeros = string.Empty;
		highscores [3].GetComponent<Text> ().text = zeros + PlayerPrefs.GetInt ("Level4Score").ToString();


		// Names the requirement for the next chapter; with four or more levels unlocked the text
		// is cleared.
		if (noOfLevels == 1) {
			unlockText.text = "Need Min 5 Points In Chapter 1 to Unlock Chapter 2";
		} else if (noOfLevels == 2) {
			unlockText.text = "Need Min 4 Points In Chapter 2 to Unlock Chapter 3";
		} else if (noOfLevels == 3) {
			unlockText.text = "Need Min 3 Points In Chapter 3 to Unlock Chapter 4";
		} else {
			unlockText.text = string.Empty;
		}

	}

	void Update () {
	
	}


	/// <summary>
	/// GetInt returns 0 for a missing key, and MenuUI also seeds the flags with 0, so an untrained
	/// level loads Help with ComeFrom = Level.
	/// </summary>
	public void onClickLevel(int level){
		bool isHelp = false;
		switch(level){
		case 1: if (PlayerPrefs.GetInt ("Training1") == 0) {
				PlayerPrefs.SetInt ("TrainLevel", level);
				PlayerPrefs.SetString ("ComeFrom", "Level");
				PlayerPrefs.Save ();
				isHelp = true;
				Application.LoadLevel ("Help");
			}
			break;
		case 2: if (PlayerPrefs.GetInt ("Training2") == 0) {
				PlayerPrefs.SetInt ("TrainLevel", level);
				PlayerPrefs.SetString ("ComeFrom", "Level");
				PlayerPrefs.Save ();
				isHelp = true;
				Application.LoadLevel ("Help");
			}
			break;
		case 3: if (PlayerPrefs.GetInt ("Training3") == 0) {
				PlayerPrefs.SetInt ("TrainLevel", level);
				PlayerPrefs.SetString ("ComeFrom", "Level");
				PlayerPrefs.Save ();
				isHelp = true;
				Application.LoadLevel ("Help");
			}
			break;
		case 4: if (PlayerPrefs.GetInt ("Training4") == 0) {
				PlayerPrefs.SetInt ("TrainLevel", level);
				PlayerPrefs.SetString ("ComeFrom", "Level");
				PlayerPrefs.Save ();
				isHelp = true;
				Application.LoadLevel ("Help");
			}
			break;
		}

		// isHelp keeps the method from also requesting the Game scene after Help was requested.
		if (!isHelp) {
			PlayerPrefs.SetInt ("NowPlaying", level);
			PlayerPrefs.Save ();
			Application.LoadLevel ("Game");
		}
	}

	/// <summary>
	/// Clears only the running-session counters before leaving; each level's LevelNScore best is
	/// kept.
	/// </summary>
	public void onBack(){
		PlayerPrefs.SetInt ("NowScore", 0);
		PlayerPrefs.SetInt ("NowTotal", 0);
		PlayerPrefs.SetInt ("NowWin", 0);
		PlayerPrefs.SetInt ("NowSTotal", 0);
		PlayerPrefs.SetInt ("NowSWin", 0);
		PlayerPrefs.Save ();
		Application.LoadLevel ("Menu");
	}



}
