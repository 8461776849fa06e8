/*
 * Runs one timed session of a pattern-tracing game. Update steps each round through three stages
 * in order, driven by the flags drawPattern, takeInput and patternComplete: it builds a board of
 * cells from a pattern file chosen by level, records the path the player drags through the cells,
 * and then judges that path and shows a verdict. onClickNext starts the next round. The paused
 * flag freezes the countdown, and when the countdown reaches zero the session counts are saved for
 * the End scene.
 */
using NinjaLock.PatternGeneration;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Controller : MonoBehaviour {

	public GameObject[] cellObjects;

	/// <summary>
	/// Index i here matches the board position stored on each spawned Cell, and userPattern records
	/// those positions.
	/// </summary>
	public GameObject[] cellPositions;
	/// <summary>
	/// Item prefabs are stored in blocks of six per colour, in the order that getUnitIndex assumes.
	/// </summary>
	public GameObject[] cellItems;

	/// <summary>
	/// Indexed by patternLock.getLine for the segment between two board positions.
	/// </summary>
	public GameObject[] lines;

	public GameObject menuInGame;

	public Text time;
	public Text points;
	public Text msg;
	public GameObject next;

	public Material greenStreak;
	public Material redStreak;

	public AudioClip swordSound;
	public AudioClip gongSound;
	public AudioClip clickSound;

	List<GameObject> cellPrefabs;
	List<GameObject> linesPrefabs;
	PatternLock patternLock;

	/// <summary>
	/// Board units in view order, with the top and bottom rows swapped relative to pat.
	/// </summary>
	UnitType[] pattern;

	/// <summary>
	/// Positions traced so far; userUnit holds the unit IDs of the same cells in the same order.
	/// </summary>
	List<int> userPattern;
	List<int> userUnit;

	Touch touch;

	bool drawPattern;
	bool takeInput;
	bool firstInput;

	int lastPositionEntry;
	int currentPositionEntry;

	/// <summary>
	/// 0 means idle, 1 is set on button down and lasts until release, and 2 is set on release. It
	/// goes back to 0 only when a new board is drawn or a too-short trace is discarded.
	/// </summary>
	int drag = 0;

	private float timer;
	private float pauseTime;

	/// <summary>
	/// Normal and stealth rounds are counted separately, so totalGames counts only normal rounds.
	/// </summary>
	int totalGames = 0;
	int totalSGames = 0;
	int totalWins = 0;
	int totalSWins = 0;

	int score = 0;
	bool stealthMode = false;

	Pattern pat;
	int level;
	string file;

	bool paused;
	bool patternComplete;
	bool won;

	GameObject pointerCell;
	GameObject holdCell;

	/// <summary>
	/// Unpaused seconds since the current board was drawn, reported in milliseconds with each
	/// result.
	/// </summary>
	private float timeConsumed;

	private int timeSt;

	void Start () {
		AudioSource.PlayClipAtPoint (gongSound, transform.position);

		patternComplete = false;
		paused = false;
		drawPattern = true;
		takeInput = false;
		firstInput = true;
		lastPositionEntry = -1;
		currentPositionEntry = -1;
		patternLock = new PatternLock ();

		// The first Update subtracts a frame's time from 121, so the display starts at 120 after
		// truncation.
		timer = 121;

		totalGames = 0;
		totalSGames = 0;
		totalWins = 0;
		totalSWins = 0;
		score = 0;
		stealthMode = false;

		// The level picks the pattern file, and any value outside 1 to 4 leaves file unset.
		level = PlayerPrefs.GetInt ("NowPlaying");
		pattern = new UnitType[9];

		won = false;

		timeConsumed = 0;

		if (level == 1) {
			file = "patternsSnPt";
		}
		else if (level == 2) {
			file = "patternsSnPtSi";
		}
		else if (level == 3) {
			file = "patternsSnPtSiNa";
		}
		else if (level == 4) {
			file = "patternsSnPtSiNaArSd";
		}


	}

	void Update () {
		if (paused == true) {
			pauseTime += Time.deltaTime;
		}
		else {
			timeConsumed += Time.deltaTime;
			pauseTime = 0;
			timer -= Time.deltaTime;
		}


		// Pads the whole seconds to three digits: 45.7 shows "045", 7.2 shows "007" and 100.3
		// shows "100".
		string zeros = string.Empty;
		if (timer < 100f && timer >= 10f) {
			zeros = "0";
		} else if (timer < 10f) {
			zeros = "00";
		}
		time.text = zeros + ((int)timer).ToString();

		// When time runs out, the session counts are written under the Now keys that EndUI reads,
		// and then the End scene loads.
		if (timer <= 0) {
			PlayerPrefs.SetInt ("NowScore", score);
			PlayerPrefs.SetInt ("NowTotal", totalGames);
			PlayerPrefs.SetInt ("NowWin", totalWins);
			PlayerPrefs.SetInt ("NowSTotal", totalSGames);
			PlayerPrefs.SetInt ("NowSWin", totalSWins);
			PlayerPrefs.Save();

			Application.LoadLevel ("End");
		}

		if (drawPattern == true) {
			timeSt = TimeStamp.calculateTimeStampInSecs ();
			firstInput = true;
			drag = 0;
			lastPositionEntry = -1;
			stealthMode = false;
			// The float range 0 to 4.9 truncates to 0 through 4, and only draws below 1 give 0, so
			// about one round in 4.9 is stealth, and only once more than one normal round has been
			// played.
			int chance = (int)Random.Range (0f, 4.9f);
			if (totalGames > 1 && chance == 0) {
				stealthMode = true;
			}
			msg.color = Color.black;
			if (stealthMode == true) {
				msg.text = "Stealth";
			} else {
				msg.text = " ";
			}
			pattern = patternLock.generatePattern ();

			pat = PatternProvider.GetPatternFromFile(file);

			// Copies pat with the top and bottom rows swapped, so index 0 takes unit 6 and index 6
			// takes unit 0. The same swap is undone on userPattern before CheckPath.
			pattern[0] = pat.Units[6];
			pattern[1] = pat.Units[7];
			pattern[2] = pat.Units[8];
			pattern[3] = pat.Units[3];
			pattern[4] = pat.Units[4];
			pattern[5] = pat.Units[5];
			pattern[6] = pat.Units[0];
			pattern[7] = pat.Units[1];
			pattern[8] = pat.Units[2];

			userPattern = new List<int>();
			userUnit = new List<int>();

			cellPrefabs = new List<GameObject>();
			linesPrefabs = new List<GameObject>();

			for (int i = 0; i < cellPositions.Length; i++) {
				// The cell prefab comes from getMapping of the unit, and the item prefab from the
				// unit plus that cell's colour. Parenting the item to the cell makes it child 0,
				// which both the Unit lookups during input and the stealth reveal rely on.
				GameObject cellInstantiate = (GameObject)Instantiate (cellObjects [patternLock.getMapping((int)pattern[i])], cellPositions [i].transform.position, Quaternion.identity);

				int itemIndex = getUnitIndex (pattern [i], cellInstantiate.GetComponent<Cell> ().cellColor);

				GameObject item = (GameObject)Instantiate (cellItems [itemIndex], cellPositions [i].transform.position, Quaternion.identity);

				item.transform.parent = cellInstantiate.transform;

				// Lets a raycast hit be turned back into a board index.
				cellInstantiate.GetComponent<Cell> ().position = i;


				cellPrefabs.Add (cellInstantiate);

				// In stealth, items are placed at z 3 instead of -0.1, and the verdict step moves
				// them back to -0.1.
				if (stealthMode == true) {
					item.transform.position = new Vector3 (item.transform.position.x, item.transform.position.y, 3f);
				} else {
					item.transform.position = new Vector3 (item.transform.position.x, item.transform.position.y, -0.1f);
				}		
			}
			// Clearing drawPattern stops the board from being rebuilt next frame, and resetting
			// timeConsumed means only input time is measured.
			drawPattern = false;
			timeConsumed = 0;
			takeInput = true;
		}

		if (takeInput == true) {

			// drag changes only on button down or up, so it stays 1 across all frames while the
			// button is held.
			if (Input.GetMouseButtonDown(0)) {
				drag = 1;
			}

			if (Input.GetMouseButtonUp(0)) {
				drag = 2;
			}

			int cellID = 0;

			// While the button is held, the cell under the pointer is added if it isn't the
			// previous cell, hasn't been visited and its ID isn't 99. After the first cell,
			// patternLock must also accept the move from the previous position.
			if (drag == 1 && paused == false) {
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (hit) {
					cellID = hit.transform.gameObject.GetComponent<Cell>().ID;
					currentPositionEntry = hit.transform.gameObject.GetComponent<Cell> ().position;

					pointerCell = hit.transform.gameObject;

					if (firstInput == true) {
						if (lastPositionEntry != currentPositionEntry && !cellVisited (currentPositionEntry) && cellID != 99) {
							userPattern.Add (currentPositionEntry);
							int unitCode = hit.transform.GetChild (0).gameObject.GetComponent<Unit> ().ID;
							userUnit.Add (unitCode);
							lastPositionEntry = currentPositionEntry;

							holdCell = pointerCell;

							// The newest cell of the trace is tinted grey, and the previous one
							// goes back to white when a newer cell is added.
							holdCell.GetComponent<SpriteRenderer> ().color = new Color (0.75f, 0.75f, 0.75f, 1f);

							firstInput = false;
						}
					}
					else if (lastPositionEntry != currentPositionEntry && !cellVisited (currentPositionEntry) && cellID != 99 && patternLock.validPatternTransition(lastPositionEntry, currentPositionEntry)) {
						userPattern.Add (currentPositionEntry);

						int unitCode = hit.transform.GetChild (0).gameObject.GetComponent<Unit> ().ID;
						userUnit.Add (unitCode);

						// The line prefab is chosen by getLine for the pair and placed at the
						// previous cell's position.
						GameObject drawLine = (GameObject)Instantiate (lines [(int)patternLock.getLine (lastPositionEntry, currentPositionEntry)], cellPositions [lastPositionEntry].transform.position, Quaternion.identity);
						linesPrefabs.Add (drawLine);
						AudioSource.PlayClipAtPoint (swordSound, transform.position);
						
						lastPositionEntry = currentPositionEntry;


						holdCell.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

						holdCell = pointerCell;

						holdCell.GetComponent<SpriteRenderer> ().color = new Color (0.75f, 0.75f, 0.75f, 1f);	
					}
				}
			}
			else if (drag == 2 && userPattern.Count > 1 && paused == false) {
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

				if (hit) {
					cellID = hit.transform.gameObject.GetComponent<Cell>().ID;
					currentPositionEntry = hit.transform.gameObject.GetComponent<Cell> ().position;

					if (firstInput == true) {
						if (lastPositionEntry != currentPositionEntry && !cellVisited (currentPositionEntry) && cellID != 99) {
							userPattern.Add (currentPositionEntry);
							int unitCode = hit.transform.GetChild (0).gameObject.GetComponent<Unit> ().ID;
							userUnit.Add (unitCode);
							lastPositionEntry = currentPositionEntry;
							firstInput = false;
						}
					}
					else if (lastPositionEntry != currentPositionEntry && !cellVisited (currentPositionEntry) && cellID != 99 && patternLock.validPatternTransition(lastPositionEntry, currentPositionEntry)) {
						userPattern.Add (currentPositionEntry);

						int unitCode = hit.transform.GetChild (0).gameObject.GetComponent<Unit> ().ID;
						userUnit.Add (unitCode);

						GameObject drawLine = (GameObject)Instantiate (lines [(int)patternLock.getLine (lastPositionEntry, currentPositionEntry)], cellPositions [lastPositionEntry].transform.position, Quaternion.identity);
						linesPrefabs.Add (drawLine);
						lastPositionEntry = currentPositionEntry;
					}
				}


				// holdCell was set during the drag, because this branch needs userPattern to have
				// more than one entry.
				holdCell.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);

				// Swaps rows 0 and 2 back into pat's order, so a trace 0, 4, 8 becomes 6, 4, 2,
				// while positions 3 to 5 stay as they are.
				for (int i = 0; i < userPattern.Count; i++) {
					if (userPattern [i] == 0) {
						userPattern [i] = 6;
					} else if (userPattern [i] == 1) {
						userPattern [i] = 7;
					} else if (userPattern [i] == 2) {
						userPattern [i] = 8;
					} else if (userPattern [i] == 6) {
						userPattern [i] = 0;
					} else if (userPattern [i] == 7) {
						userPattern [i] = 1;
					} else if (userPattern [i] == 8) {
						userPattern [i] = 2;
					}
				}

				int errorPoint = -1;

				won = PatternProvider.CheckPath (pat, userPattern, out errorPoint);

				// A stealth win adds 2 and counts in the stealth totals, a normal win adds 1, and
				// the score shows two digits, so 7 reads "07".
				if (won) {
					string zerosPoints = string.Empty;
					if (stealthMode == true) {
						totalSGames++;
						totalSWins++;
						score = score + 2;

						if (score < 10) {
							zerosPoints = "0";
						}
						points.text = zerosPoints + score.ToString ();
					} else {
						totalGames++;
						totalWins++;
						score = score + 1;

						if (score < 10) {
							zerosPoints = "0";
						}
						points.text = zerosPoints + score.ToString ();
					}
				} else {
					if (stealthMode == true) {
						totalSGames++;
					} else {
						totalGames++;
					}
				}

				// With takeInput off, no input is read until a new board is drawn, even though
				// drag stays 2.
				patternComplete = true;
				takeInput = false;

				// Converts seconds to whole milliseconds, so 3.25 becomes 3250.
				int timeCons = (int) (timeConsumed * 1000);

// Data Uploading.....
				StatisticsUploader.AddData (timeSt, timeCons, pat, userPattern, SystemInfo.deviceUniqueIdentifier, level, won, stealthMode);

			} else if (drag == 2 && paused == false) { // Unwanted disconnections 
				// A release after zero or one cell throws the attempt away, so the next press
				// starts a fresh trace.
				firstInput = true;
				drag = 0;
				lastPositionEntry = -1;
				userPattern.Clear ();
				userUnit.Clear ();

				// holdCell is still null if no cell has been touched yet this session.
				if (holdCell != null) {
					holdCell.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
				}
			}
		}

		// The verdict is shown only once because patternComplete is cleared, and pausing stops the
		// countdown until onClickNext.
		if (patternComplete == true) {
			pause ();
			next.SetActive (true);
			patternComplete = false;

			// verdict
			if (won == true) {
				msg.color = new Color (0f, 0.75f, 0, 1);
				msg.text = "Correct";
				foreach (GameObject go in linesPrefabs) {
					// Each line prefab needs a child named "streak" with a SpriteRenderer.
					go.transform.Find ("streak").GetComponent<SpriteRenderer> ().material = greenStreak;
				}
			} else {
				msg.color = Color.red;
				msg.text = "Wrong";

				foreach (GameObject go in linesPrefabs) {
					go.transform.Find ("streak").GetComponent<SpriteRenderer> ().material = redStreak;
				}
			}

			if (stealthMode == true) {
				foreach (GameObject item in cellPrefabs) {
					float itemPositionX = item.transform.GetChild (0).transform.position.x;
					float itemPositionY = item.transform.GetChild (0).transform.position.y;

					item.transform.GetChild (0).transform.position = new Vector3 (itemPositionX, itemPositionY, -0.1f);
				}
			}
		}

	}

	/// <summary>
	/// Removes the board and lines, and drawPattern makes the next Update build a new board and
	/// reset the trace state.
	/// </summary>
	public void onClickNext () {
		next.SetActive (false);
		drawPattern = true;
		foreach (GameObject go in cellPrefabs) {
			Destroy (go);
		}
		foreach (GameObject go in linesPrefabs) {
			Destroy (go);
		}
		userPattern.Clear ();
		unPause ();
	}
	
	/// <summary>
	/// Does a linear scan over positions in view order, and is only called before the row swap.
	/// </summary>
	private bool cellVisited (int position) {
		bool cellVisited = false;
		foreach (int i in userPattern) {
			if (i == position) {
				cellVisited = true;
				break;
			}
		}
		return cellVisited;
	}

	/// <summary>
	/// The index is the unit value plus the colour's block start: PURPLE 0, RED 6, GREEN 12, BLUE
	/// 18, ORANGE 24. For example, unit 2 on GREEN gives 14, and any other colour gives 0.
	/// </summary>
	private int getUnitIndex(UnitType unit, ColorType color) {
		int unitMap = (int)unit;

		if (color == ColorType.PURPLE) {
			return unitMap;
		} else if (color == ColorType.RED) {
			return unitMap+6;
		} else if (color == ColorType.GREEN) {
			return unitMap+12;
		} else if (color == ColorType.BLUE) {
			return unitMap+18;
		} else if (color == ColorType.ORANGE) {
			return unitMap+24;
		}

		return 0;
	}

	/// <summary>
	/// Losing focus pauses the game and opens the in-game menu, while regaining focus changes
	/// nothing, so play resumes only through onClickResume.
	/// </summary>
	void OnApplicationFocus (bool focusStatus) {
		if (focusStatus != true) {
			pause ();
			menuInGame.SetActive (true);
		}
	}

	public void onClickMenuInGame () {
		pause ();
		menuInGame.SetActive (true);
	}

	public void onClickResume () {
		unPause ();
		menuInGame.SetActive (false);
	}
	/// <summary>
	/// Zeroes the session keys instead of saving the counts, then returns to the Menu.
	/// </summary>
	public void onClickQuit () {
		PlayerPrefs.SetInt ("NowScore", 0);
		PlayerPrefs.SetInt ("NowTotal", 0);
		PlayerPrefs.SetInt ("NowWin", 0);
		PlayerPrefs.SetInt ("NowSTotal", 0);
		PlayerPrefs.SetInt ("NowSWin", 0);
		PlayerPrefs.Save();

		Application.LoadLevel ("Menu");
	}

	/// <summary>
	/// Only sets the flag, which Update checks to freeze the timer and ignore drags.
	/// </summary>
	private void pause () {
		paused = true;
	}

	private void unPause () {
		paused = false;
	}
}
