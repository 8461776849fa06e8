/*
 * Builds a tutorial screen for the training level stored under "TrainLevel". It places a
 * background prefab under each background anchor, using the saved unit-to-background mapping from
 * PatternLock. It then reads the colour of each unit kind's first placed background to choose a
 * coloured unit prefab for every unit anchor. Backgrounds must be placed before units, because
 * unit selection reads the Cell on the background copy. The step panels are then walked by
 * onClickContinue. When a level's last panel is dismissed, completion is saved and the scene
 * changes to Game or Menu depending on "ComeFrom".
 */
using UnityEngine;
using NinjaLock.PatternGeneration;
using SimpleJSON;


public class Help : MonoBehaviour {



	public GameObject[] unitPeasants;
	public GameObject[] unitShoguns;
	public GameObject[] unitSamurais;
	public GameObject[] unitNinjas;
	public GameObject[] unitSheilds;
	public GameObject[] unitArchers;

	public GameObject[] bgPeasants;
	public GameObject[] bgShoguns;
	public GameObject bgSamuris;
	public GameObject bgNinjas;
	public GameObject bgSheilds;
	public GameObject bgArchers;

	/// <summary>
	/// Unit prefabs in blocks of six per colour, indexed by getUnitIndex as colour block times six
	/// plus the UnitType value.
	/// </summary>
	public GameObject[] units;
	/// <summary>
	/// Background prefabs indexed by the IDs PatternLock.getMapping returns, which lie in 0–14.
	/// </summary>
	public GameObject[] bgs;

	/// <summary>
	/// Tutorial panels: level 1 uses 1–7, level 2 uses 8–9, level 3 uses 10–11 and level 4 uses
	/// 12–14.
	/// </summary>
	public GameObject[] steps;

	public AudioClip clickSound;

	private int level;

	private PatternLock patternLock;
	/// <summary>
	/// Scratch reference to the latest instantiated object, reused by every spawn in Start.
	/// </summary>
	private GameObject holder;

	void Start () {

		level = PlayerPrefs.GetInt ("TrainLevel");
		// Constructing PatternLock loads the saved mappings, or generates and saves new ones if
		// none exist yet.
		patternLock = new PatternLock ();


		for (int i = 0; i < bgPeasants.Length; i++) {
			// The copy is parented to its anchor, so shrinking the anchor to 0.55 on the next
			// lines also shrinks the background.
			holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Peasant)], bgPeasants [i].transform.position, Quaternion.identity);
			holder.transform.parent = bgPeasants [i].transform;
			bgPeasants [i].transform.localScale = new Vector3 (0.55f, 0.55f, 1);
		}

		for (int i = 0; i < bgShoguns.Length; i++) {
			holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Shogun)], bgShoguns [i].transform.position, Quaternion.identity);
			holder.transform.parent = bgShoguns [i].transform;
			bgShoguns [i].transform.localScale = new Vector3 (0.55f, 0.55f, 1);
		}

		holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Samurai)], bgSamuris.transform.position, Quaternion.identity);
		holder.transform.parent = bgSamuris.transform;
		bgSamuris.transform.localScale = new Vector3 (0.55f, 0.55f, 1);

		holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Ninja)], bgNinjas.transform.position, Quaternion.identity);
		holder.transform.parent = bgNinjas.transform;
		bgNinjas.transform.localScale = new Vector3 (0.55f, 0.55f, 1);

		holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Shield)], bgSheilds.transform.position, Quaternion.identity);
		holder.transform.parent = bgSheilds.transform;
		bgSheilds.transform.localScale = new Vector3 (0.55f, 0.55f, 1);

		holder = (GameObject)Instantiate (bgs [patternLock.getMapping((int)UnitType.Archer)], bgArchers.transform.position, Quaternion.identity);
		holder.transform.parent = bgArchers.transform;
		bgArchers.transform.localScale = new Vector3 (0.55f, 0.55f, 1);



		for (int i = 0; i < unitPeasants.Length; i++) {
			// Colour comes from the first peasant anchor's child 0, which is the background just
			// placed, so it must carry a Cell; all peasant units therefore share one prefab.
			int index = getUnitIndex (UnitType.Peasant, bgPeasants [0].transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitPeasants [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitPeasants [i].transform;

		}

		for (int i = 0; i < unitShoguns.Length; i++) {
			int index = getUnitIndex (UnitType.Shogun, bgShoguns [0].transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitShoguns [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitShoguns [i].transform;

		}


		for (int i = 0; i < unitSamurais.Length; i++) {
			// Single-anchor kinds read their colour the same way, from child 0 of their one
			// background anchor.
			int index = getUnitIndex (UnitType.Samurai, bgSamuris.transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitSamurais [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitSamurais [i].transform;
		}

		for (int i = 0; i < unitNinjas.Length; i++) {
			int index = getUnitIndex (UnitType.Ninja, bgNinjas.transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitNinjas [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitNinjas [i].transform;
		}

		for (int i = 0; i < unitSheilds.Length; i++) {
			int index = getUnitIndex (UnitType.Shield, bgSheilds.transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitSheilds [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitSheilds [i].transform;
		}

		for (int i = 0; i < unitArchers.Length; i++) {
			int index = getUnitIndex (UnitType.Archer, bgArchers.transform.GetChild (0).GetComponent<Cell> ().cellColor);
			holder = (GameObject)Instantiate (units [index], unitArchers [i].transform.position, Quaternion.identity);
			holder.transform.parent = unitArchers [i].transform;
		}

		// Shows the first panel of the chosen level; a level outside 1–4 shows none.
		switch (level) {
		case 1: steps [1].SetActive (true);
			break;
		case 2: steps [8].SetActive (true);
			break;
		case 3: steps [10].SetActive (true);
			break;
		case 4: steps [12].SetActive (true);
			break;
		}




	}

	void Update () {
	
	}

	/// <summary>
	/// Receives the number of the panel being dismissed, hides it and shows the next in the same
	/// level's chain; panels 7, 9, 11 and 14 end levels 1–4 and set saveState instead.
	/// </summary>
	public void onClickContinue(int stepNo){

		bool saveState = false;
		switch (stepNo) {
		case 1: 
			steps [1].SetActive (false);
			steps [2].SetActive (true);
			break;
		case 2: 
			steps [2].SetActive (false);
			steps [3].SetActive (true);
			break;
		case 3: 
			steps [3].SetActive (false);
			steps [4].SetActive (true);
			break;
		case 4:
			steps [4].SetActive (false);
			steps [5].SetActive (true);
			break;
		case 5:
			steps [5].SetActive (false);
			steps [6].SetActive (true);
			break;
		case 6:
			steps [6].SetActive (false);
			steps [7].SetActive (true);
			break;
		case 7:
			steps [7].SetActive (false);
			saveState = true;
			break;
		case 8: 
			steps [8].SetActive (false);
			steps [9].SetActive (true);
			break;
		case 9: 
			steps [9].SetActive (false);
			saveState = true;
			break;
		case 10: 
			steps [10].SetActive (false);
			steps [11].SetActive (true);
			break;
		case 11: 
			steps [11].SetActive (false);
			saveState = true;
			break;
		case 12: 
			steps [12].SetActive (false);
			steps [13].SetActive (true);
			break;
		case 13:
			steps [13].SetActive (false);
			steps [14].SetActive (true);
			break;
		case 14:
			steps [14].SetActive (false);
			saveState = true;
			break;

		}


		// Stores TrainingN = 1 for the current level; LevelUI reads this flag to skip the tutorial
		// on later visits.
		if (saveState) {
			if (level == 1) {
				PlayerPrefs.SetInt ("Training1", 1);
				PlayerPrefs.Save ();
			} else if (level == 2) {
				PlayerPrefs.SetInt ("Training2", 1);
				PlayerPrefs.Save ();
			} else if (level == 3) {
				PlayerPrefs.SetInt ("Training3", 1);
				PlayerPrefs.Save ();
			} else if (level == 4) {
				PlayerPrefs.SetInt ("Training4", 1);
				PlayerPrefs.Save ();
			}

			// From the level list, play goes straight into the chosen level via NowPlaying; from
			// anywhere else, such as the help menu, it returns to Menu.
			if (PlayerPrefs.GetString ("ComeFrom").Equals ("Level")) {
				PlayerPrefs.SetInt ("NowPlaying", level);
				PlayerPrefs.Save ();
				Application.LoadLevel ("Game");
			} else {
				Application.LoadLevel ("Menu");
			}
		}

	}

	/// <summary>
	/// Example: Ninja (5) in GREEN gives 5 + 12 = 17, and Shogun (0) in PURPLE gives 0. A value
	/// outside ColorType's five members returns 0.
	/// </summary>
	private int getUnitIndex(UnitType unit, ColorType color){
		int index = (int)unit;

		if (color == ColorType.PURPLE) {
			return index;
		} else if (color == ColorType.RED) {
			return index + 6;
		} else if (color == ColorType.GREEN) {
			return index + 12;
		} else if (color == ColorType.BLUE) {
			return index + 18;
		} else if (color == ColorType.ORANGE) {
			return index + 24;
		}
		return 0;
	}

}
