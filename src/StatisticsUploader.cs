using UnityEngine;
using NinjaLock.PatternGeneration;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queues each checked round and posts the queue to the statistics server. A round leaves the
/// queue only once the server has taken it.
/// </summary>
public class StatisticsUploader {

	public static string serverUrl = "http://localhost:5080/statistics";

	private static List<WWWForm> rounds = new List<WWWForm> ();

	public static void AddData (int timeStamp, int timeConsumed, Pattern pattern, List<int> path, string deviceId, int level, bool won, bool stealthMode) {
		WWWForm form = new WWWForm ();
		form.AddField ("timeStamp", timeStamp.ToString ());
		form.AddField ("timeConsumed", timeConsumed.ToString ());
		form.AddField ("pattern", pattern.GetCode ().ToString ());
		form.AddField ("path", string.Join (",", path));
		form.AddField ("device", deviceId);
		form.AddField ("level", level.ToString ());
		form.AddField ("won", won.ToString ());
		form.AddField ("stealth", stealthMode.ToString ());
		rounds.Add (form);
	}

	public static IEnumerator SendData () {
		while (rounds.Count > 0) {
			WWW www = new WWW (serverUrl, rounds [0]);
			yield return www;

			if (www.error != null) {
				Debug.Log ("Statistics not sent: " + www.error);
				yield break;
			}
			rounds.RemoveAt (0);
		}
	}
}
