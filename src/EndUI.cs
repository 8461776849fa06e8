/*
 * Closes a session: it starts sending queued statistics, adds the session's game and win counts
 * from the Now keys to running per-level totals, and updates the level's high score. A score equal
 * to or above the stored high score replaces it, and for levels 1 to 3 it can unlock the next
 * level. Both buttons zero the Now keys before loading another scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndUI : MonoBehaviour {

	public Text scoreValue;
	public Text highscoreValue;

	public AudioClip clickSound;

	private int level;

	private int totalGames;
	private int totalWins;
	private int totalSGames;
	private int totalSWins;

	private string sZeros;
	private string hZeros;

	void Start () {
		// SendData runs as a coroutine on this object while the rest of Start carries on.
		StartCoroutine (StatisticsUploader.SendData ());

		totalGames = PlayerPrefs.GetInt ("NowTotal");
		totalWins = PlayerPrefs.GetInt ("NowWin");
		totalSGames = PlayerPrefs.GetInt ("NowSTotal");
		totalSWins = PlayerPrefs.GetInt ("NowSWin");

		// Picks which level's keys are updated, and any value outside 1 to 4 updates nothing and
		// leaves both texts unchanged.
		int levelNowPlaying = PlayerPrefs.GetInt ("NowPlaying");

		sZeros = string.Empty;
		hZeros = string.Empty;

		switch (levelNowPlaying) {
		case 1:
			// Each case adds the session counts to cumulative keys: TP and TW for normal rounds,
			// STP and STW for stealth rounds.
			int total = PlayerPrefs.GetInt ("Level1TP");
			PlayerPrefs.SetInt ("Level1TP", total + totalGames);
			int win = PlayerPrefs.GetInt ("Level1TW");
			PlayerPrefs.SetInt ("Level1TW", win + totalWins);
			int stotal = PlayerPrefs.GetInt ("Level1STP");
			PlayerPrefs.SetInt ("Level1STP", stotal + totalSGames);
			int swin = PlayerPrefs.GetInt ("Level1STW");
			PlayerPrefs.SetInt ("Level1STW", swin + totalSWins);
			int highscore = PlayerPrefs.GetInt ("Level1Score");
			int score = PlayerPrefs.GetInt ("NowScore");
			// A tie counts as a new high score, so an equal score also reaches the unlock check.
			if (score >= highscore) {
				highscore = score;
				PlayerPrefs.SetInt ("Level1Score", highscore);
				int levelOpened = PlayerPrefs.GetInt ("Levels");
				// The unlock applies only when the level just played is the highest one open, so
				// replaying an earlier level changes nothing. For example, with Levels at 1 and a
				// score of 5, Levels and Training both become 2. The thresholds are 5, 4 and 3 for
				// levels 1 to 3.
				if (levelOpened == 1 && highscore >= 5) {
					PlayerPrefs.SetInt ("Levels", 2);
					PlayerPrefs.SetInt ("Training", 2);
				}
			}

			// These are two separate ifs, so each value pads on its own: score 3 with high score
			// 12 shows "03" and "12".
			if (score < 10) {
				sZeros = "0";
			} if (highscore < 10) {
				hZeros = "0";
			}

			scoreValue.text = sZeros + score.ToString ();
			// When the score is below the stored high score, the stored value is what is shown.
			highscoreValue.text = hZeros + highscore.ToString ();
			PlayerPrefs.Save ();
			break;
		case 2:
			total = PlayerPrefs.GetInt ("Level2TP");
			PlayerPrefs.SetInt ("Level2TP", total + totalGames);
			win = PlayerPrefs.GetInt ("Level2TW");
			PlayerPrefs.SetInt ("Level2TW", win + totalWins);
			stotal = PlayerPrefs.GetInt ("Level2STP");
			PlayerPrefs.SetInt ("Level2STP", stotal + totalSGames);
			swin = PlayerPrefs.GetInt ("Level2STW");
			PlayerPrefs.SetInt ("Level2STW", swin + totalSWins);
			highscore = PlayerPrefs.GetInt ("Level2Score");
			score = PlayerPrefs.GetInt ("NowScore");
			if (score >= highscore) {
				highscore = score;
				PlayerPrefs.SetInt ("Level2Score", highscore);
				int levelOpened = PlayerPrefs.GetInt ("Levels");
				if (levelOpened == 2 && highscore >= 4) {
					PlayerPrefs.SetInt ("Levels", 3);
					PlayerPrefs.SetInt ("Training", 3);
				}
			}

			if (score < 10) {
				sZeros = "0";
			} if (highscore < 10) {
				hZeros = "0";
			}

			scoreValue.text = sZeros + score.ToString ();
			highscoreValue.text = hZeros + highscore.ToString ();
			PlayerPrefs.Save ();
			break;
		case 3:
			total = PlayerPrefs.GetInt ("Level3TP");
			PlayerPrefs.SetInt ("Level3TP", total + totalGames);
			win = PlayerPrefs.GetInt ("Level3TW");
			PlayerPrefs.SetInt ("Level3TW", win + totalWins);
			stotal = PlayerPrefs.GetInt ("Level3STP");
			PlayerPrefs.SetInt ("Level3STP", stotal + totalSGames);
			swin = PlayerPrefs.GetInt ("Level3STW");
			PlayerPrefs.SetInt ("Level3STW", swin + totalSWins);
			highscore = PlayerPrefs.GetInt ("Level3Score");
			score = PlayerPrefs.GetInt ("NowScore");
			if (score >= highscore) {
				highscore = score;
				PlayerPrefs.SetInt ("Level3Score", highscore);
				int levelOpened = PlayerPrefs.GetInt ("Levels");
				if (levelOpened == 3 && highscore >= 3) {
					PlayerPrefs.SetInt ("Levels", 4);
					PlayerPrefs.SetInt ("Training", 4);
				}
			}

			if (score < 10) {
				sZeros = "0";
			} if (highscore < 10) {
				hZeros = "0";
			}

			scoreValue.text = sZeros + score.ToString ();
			highscoreValue.text = hZeros + highscore.ToString ();
			PlayerPrefs.Save ();
			break;
		case 4:
			total = PlayerPrefs.GetInt ("Level4TP");
			PlayerPrefs.SetInt ("Level4TP", total + totalGames);
			win = PlayerPrefs.GetInt ("Level4TW");
			PlayerPrefs.SetInt ("Level4TW", win + totalWins);
			stotal = PlayerPrefs.GetInt ("Level4STP");
			PlayerPrefs.SetInt ("Level4STP", stotal + totalSGames);
			swin = PlayerPrefs.GetInt ("Level4STW");
			PlayerPrefs.SetInt ("Level4STW", swin + totalSWins);
			highscore = PlayerPrefs.GetInt ("Level4Score");
			score = PlayerPrefs.GetInt ("NowScore");
			// Level 4 updates only the high score and has no unlock step.
			if (score >= highscore) {
				highscore = score;
				PlayerPrefs.SetInt ("Level4Score", highscore);
			}

			if (score < 10) {
				sZeros = "0";
			} if (highscore < 10) {
				hZeros = "0";
			}

			scoreValue.text = sZeros + score.ToString ();
			highscoreValue.text = hZeros + highscore.ToString ();
			PlayerPrefs.Save ();
			break;
		}
	}

	void Update () {
	
	}

	public void onMenu () {
		PlayerPrefs.SetInt ("NowScore", 0);
		PlayerPrefs.SetInt ("NowTotal", 0);
		PlayerPrefs.SetInt ("NowWin", 0);
		PlayerPrefs.SetInt ("NowSTotal", 0);
		PlayerPrefs.SetInt ("NowSWin", 0);
		PlayerPrefs.Save();

		Application.LoadLevel ("Menu");
	}

	/// <summary>
	/// Zeroes the session keys and reloads Game, whose Start reads the unchanged NowPlaying, so the
	/// same level is played again.
	/// </summary>
	public void onTryAgain () {
		PlayerPrefs.SetInt ("NowScore", 0);
		PlayerPrefs.SetInt ("NowTotal", 0);
		PlayerPrefs.SetInt ("NowWin", 0);
		PlayerPrefs.SetInt ("NowSTotal", 0);
		PlayerPrefs.SetInt ("NowSWin", 0);
		PlayerPrefs.Save();
		
		Application.LoadLevel ("Game");
	}

}
