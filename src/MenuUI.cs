/*
 * Main menu. On first launch it sets Training to 1 and each chapter's completion flag to 0. Its
 * buttons open the Level or HelpMenu scenes, or quit.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour {

	public AudioClip clickSound;

	void Start () {
		if (!PlayerPrefs.HasKey ("Training")) {
			PlayerPrefs.SetInt ("Training", 1);

			PlayerPrefs.SetInt ("Training1", 0);
			PlayerPrefs.SetInt ("Training2", 0);
			PlayerPrefs.SetInt ("Training3", 0);
			PlayerPrefs.SetInt ("Training4", 0);

			PlayerPrefs.Save ();
		}
	}

	void Update () {
	
	}

	public void onClickStart(){
		Application.LoadLevel ("Level");
	}

	public void onClickHelp(){
		Application.LoadLevel ("HelpMenu");
	}

	public void onClickExit(){
		Application.Quit ();
	}

}
