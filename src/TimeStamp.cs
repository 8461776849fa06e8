/*
 * Returns whole seconds since 1970-01-01 in UTC, truncated to int.
 */
using UnityEngine;
using System;

public class TimeStamp {

	public TimeStamp(){
	}

	public static int calculateTimeStampInSecs(){
		TimeSpan difference;

		difference = (DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1));

		return (int)difference.TotalSeconds;
	}

}
