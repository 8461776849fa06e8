/*
 * Keeps a per-player assignment of background IDs to the six unit kinds, and offers helpers for a
 * 3x3 pattern grid. The constructor loads the assignment from PlayerPrefs, or on first use draws a
 * random one and saves it, so later instances see the same values. The grid helpers number cells
 * 0–8, left to right and top to bottom. validPatternTransition accepts moves to touching cells
 * and, from the centre cell 4, any value. getLine names the direction of such a move.
 */
using UnityEngine;
using NinjaLock.PatternGeneration;
using System.Collections.Generic;


public class PatternLock {

	/// <summary>
	/// Background ID per unit kind, indexed by UnitType's integer value (Shogun 0 to Ninja 5).
	/// </summary>
	private int[] mappings;

	public PatternLock(){


		mappings = new int[6];

		// The Mappings key marks that the six unit keys were saved together below.
		if (PlayerPrefs.HasKey ("Mappings")) {
			mappings [0] = PlayerPrefs.GetInt ("Shogun");
			mappings [1] = PlayerPrefs.GetInt ("Archer");
			mappings [2] = PlayerPrefs.GetInt ("Sheild");
			mappings [3] = PlayerPrefs.GetInt ("Peasant");
			mappings [4] = PlayerPrefs.GetInt ("Samurai");
			mappings [5] = PlayerPrefs.GetInt ("Ninja");
		} else {
			bool valid = false;

			// Draws whole assignments until one has six distinct IDs.
			while (!valid) {
				mappings = new int[6];
				List<int> usedValues = new List<int> ();

				// Chooses the one slot, 0–5, that follows a different acceptance rule; casting a
				// float of at most 5.9 to int caps it at 5.
				int colorUnit = (int)UnityEngine.Random.Range (0f, 5.9f);

				for (int i = 0; i < mappings.Length;) {
					// IDs span 0–14 and form five groups of three (0–2, 3–5, …); a rejected draw
					// is retried, and i advances only on acceptance.
					int randomBackgroundID = (int)UnityEngine.Random.Range (0f, 14.9f);
					bool isUsed = true;
					// The colorUnit slot ignores groups and only needs an ID unequal to every
					// earlier slot's ID. Example: slots 0 and 1 hold 4 and 10, so slot 2 may take
					// 5, sharing slot 0's group. If colorUnit is 0, the loop is empty and the
					// first draw is accepted.
					if (i == colorUnit) {
						for (int j = 0; j < i; j++) {
							if (mappings [j] == randomBackgroundID) {
								isUsed = false;
								break;
							}
						}
					} else {
						// Other slots reject any ID whose group is already claimed, so the five
						// other slots land in five different groups; the colorUnit slot then
						// shares a group with exactly one of them.
						for (int j = 0; j < usedValues.Count; j++) {
							if (usedValues [j] == randomBackgroundID) {
								isUsed = false;
								break;
							}
						}
					}

					if (isUsed) {
						mappings [i] = randomBackgroundID;

						// Only the other slots claim their group; the colorUnit ID is not
						// recorded, so a later slot can draw that same ID, and the check below
						// then forces a redraw.
						if (i != colorUnit) {
							if (randomBackgroundID == 0 || randomBackgroundID == 1 || randomBackgroundID == 2) {
								usedValues.Add (0);
								usedValues.Add (1);
								usedValues.Add (2);
							} else if (randomBackgroundID == 3 || randomBackgroundID == 4 || randomBackgroundID == 5) {
								usedValues.Add (3);
								usedValues.Add (4);
								usedValues.Add (5);
							} else if (randomBackgroundID == 6 || randomBackgroundID == 7 || randomBackgroundID == 8) {
								usedValues.Add (6);
								usedValues.Add (7);
								usedValues.Add (8);
							} else if (randomBackgroundID == 9 || randomBackgroundID == 10 || randomBackgroundID == 11) {
								usedValues.Add (9);
								usedValues.Add (10);
								usedValues.Add (11);
							} else if (randomBackgroundID == 12 || randomBackgroundID == 13 || randomBackgroundID == 14) {
								usedValues.Add (12);
								usedValues.Add (13);
								usedValues.Add (14);
							}

						}
						i++;
					}

				}

				// Pairwise check for repeated IDs. A repeat restarts the whole draw with a new
				// colorUnit; break leaves only the inner loop, which suffices because valid stays
				// false.
				valid = true;
				for (int i = 0; i < mappings.Length; i++) {
					for (int j = 0; j < mappings.Length; j++) {
						if (i != j) {
							if (mappings [i] == mappings [j]) {
								valid = false;
								break;
							}
						}
					}
				}
			}



			// Saved in UnitType order, so the load branch above rebuilds the same array.
			PlayerPrefs.SetInt ("Mappings", 1);

			PlayerPrefs.SetInt ("Shogun", mappings [0]);
			PlayerPrefs.SetInt ("Archer", mappings [1]);
			PlayerPrefs.SetInt ("Sheild", mappings [2]);
			PlayerPrefs.SetInt ("Peasant", mappings [3]);
			PlayerPrefs.SetInt ("Samurai", mappings [4]);
			PlayerPrefs.SetInt ("Ninja", mappings [5]);

			PlayerPrefs.Save ();
		}

	}

	/// <summary>
	/// unitID is a UnitType cast to int; only 0–5 are in range, so None (6) falls outside the
	/// array.
	/// </summary>
	public int getMapping(int unitID){
		return mappings [unitID];
	}

	/// <summary>
	/// Nine independent draws over the six real kinds; the integer Random.Range excludes its upper
	/// bound, so None cannot appear, while repeats can.
	/// </summary>
	public UnitType[] generatePattern(){
		UnitType[] pattern;
		pattern = new UnitType[9];

		for (int i = 0; i < pattern.Length; i++) {
			pattern [i] = (UnitType)UnityEngine.Random.Range (0, 6);
		}

		return pattern;
	}

	/// <summary>
	/// Example: 3 (middle left) to 7 (bottom centre) is diagonal and returns true, while 3 to 5
	/// skips a cell and returns false.
	/// </summary>
	public bool validPatternTransition(int prev, int curr){

		switch (prev) {
		case 0: 
			if (curr == 1 || curr == 3 || curr == 4) {
				return true;
			}
			break;

		case 1: 
			if (curr == 0 || curr == 2 || curr == 3 || curr == 4 || curr == 5 ) {
				return true;
			}
			break;

		case 2: 
			if (curr == 1 || curr == 4 || curr == 5 ) {
				return true;
			}
			break;

		case 3: 
			if (curr == 0 || curr == 1 || curr == 4 || curr == 6 || curr == 7 ) {
				return true;
			}
			break;

		case 4: 
			return true;

		case 5: 
			if (curr == 1 || curr == 2 || curr == 4 || curr == 7 || curr == 8 ) {
				return true;
			}
			break;

		case 6: 
			if (curr == 3 || curr == 4 || curr == 7) {
				return true;
			}
			break;

		case 7: 
			if (curr == 3 || curr == 4 || curr == 5 || curr == 6 || curr == 8 ) {
				return true;
			}
			break;

		case 8: 
			if (curr == 4 || curr == 5  || curr == 7 ) {
				return true;
			}
			break;

		}

		return false;
	}

	/// <summary>
	/// Examples: 0 to 4 gives RIGHT_BOTTOM and 8 to 4 gives LEFT_TOP; non-touching pairs and equal
	/// cells, such as 4 to 4, give NONE.
	/// </summary>
	public LineType getLine(int prev, int curr){
		switch (prev) {
		case 0: 
			if (curr == 1) {
				return LineType.RIGHT;
			} else if (curr == 3) {
				return LineType.BOTTOM;
			} else if (curr == 4) {
				return LineType.RIGHT_BOTTOM;
			}
			break;

		case 1: 
			if (curr == 0) {
				return LineType.LEFT;
			} else if (curr == 2) {
				return LineType.RIGHT;
			} else if (curr == 3) {
				return LineType.LEFT_BOTTOM;
			} else if (curr == 4) {
				return LineType.BOTTOM;
			} else if (curr == 5) {
				return LineType.RIGHT_BOTTOM;
			}
			break;

		case 2: 
			if (curr == 1) {
				return LineType.LEFT;
			} else if (curr == 4) {
				return LineType.LEFT_BOTTOM;
			} else if (curr == 5) {
				return LineType.BOTTOM;
			}
			break;

		case 3: 
			if (curr == 0) {
				return LineType.TOP;
			} else if (curr == 1) {
				return LineType.RIGHT_TOP;
			} else if (curr == 4) {
				return LineType.RIGHT;
			} else if (curr == 6) {
				return LineType.BOTTOM;
			} else if (curr == 7) {
				return LineType.RIGHT_BOTTOM;
			}
			break;

		case 4: 
			if (curr == 0) {
				return LineType.LEFT_TOP;
			} else if (curr == 1) {
				return LineType.TOP;
			} else if (curr == 2) {
				return LineType.RIGHT_TOP;
			} else if (curr == 3) {
				return LineType.LEFT;
			} else if (curr == 5) {
				return LineType.RIGHT;
			} else if (curr == 6) {
				return LineType.LEFT_BOTTOM;
			} else if (curr == 7) {
				return LineType.BOTTOM;
			} else if (curr == 8) {
				return LineType.RIGHT_BOTTOM;
			}
			break;

		case 5: 
			if (curr == 1) {
				return LineType.LEFT_TOP;
			} else if (curr == 2) {
				return LineType.TOP;
			} else if (curr == 4) {
				return LineType.LEFT;
			} else if (curr == 7) {
				return LineType.LEFT_BOTTOM;
			} else if (curr == 8) {
				return LineType.BOTTOM;
			}
			break;

		case 6: 
			if (curr == 3) {
				return LineType.TOP;
			} else if (curr == 4) {
				return LineType.RIGHT_TOP;
			} else if (curr == 7) {
				return LineType.RIGHT;
			}
			break;

		case 7: 
			if (curr == 3) {
				return LineType.LEFT_TOP;
			} else if (curr == 4) {
				return LineType.TOP;
			} else if (curr == 5) {
				return LineType.RIGHT_TOP;
			} else if (curr == 6) {
				return LineType.LEFT;
			} else if (curr == 8) {
				return LineType.RIGHT;
			}
			break;

		case 8: 
			if (curr == 4) {
				return LineType.LEFT_TOP;
			} else if (curr == 5) {
				return LineType.TOP;
			} else if (curr == 7) {
				return LineType.LEFT;
			}
			break;
		}
		return LineType.NONE;
	}

	/// <summary>
	/// Rejects only a pattern that ends with a Peasant; patterns is not read, and units must be
	/// non-empty.
	/// </summary>
	public bool validPattern(int[] patterns, UnitType[] units){

		if (units [units.Length - 1] == UnitType.Peasant) {
			return false;
		}
		
		return true;
	}

}
