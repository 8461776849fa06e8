/*
 * Help menu: the buttons for training chapters 2–4 become clickable once the saved "Training"
 * value exceeds 1, 2 and 3. Choosing one opens the Help scene for that chapter, with ComeFrom set
 * to HelpMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpMenuUI : MonoBehaviour {

	public Button Btn1;
	public Button Btn2;
	public Button Btn3;
	public Button Btn4;


	public AudioClip clickSound;


	void Start () {
		if (PlayerPrefs.GetInt ("Training") > 1) {
			Btn2.interactable = true;
		}
		if (PlayerPrefs.GetInt ("Training") > 2) {
			Btn3.interactable = true;
		}
		if (PlayerPrefs.GetInt ("Training") > 3) {
			Btn4.interactable = true;
		}
	}

	void Update () {
	
	}

	public void onClickLevel(int level){
		PlayerPrefs.SetInt ("TrainLevel", level);
		PlayerPrefs.SetString ("ComeFrom", "HelpMenu");
		PlayerPrefs.Save ();
		Application.LoadLevel ("Help");
	}

	public void onBack(){
		Application.LoadLevel ("Menu");
	}

}
