/*
 * Shows a smoothed frame time and frame rate in small dark-blue text along the bottom-left of the
 * screen.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	private float deltaTime;

	void Update () {
		// Moves one tenth of the way toward each new frame time, which damps single-frame spikes.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI () {
		int width = Screen.width, height = Screen.height;
		GUIStyle style = new GUIStyle ();

		Rect rect = new Rect (0, height-(height*0.025f), width, height * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = height * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format ("   {0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label (rect, text, style);
	}
}
