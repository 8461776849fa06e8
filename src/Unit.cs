/*
 * Component that attaches a UnitType and an integer ID to a scene object.
 */
using UnityEngine;
using NinjaLock.PatternGeneration;

public class Unit : MonoBehaviour {

	public UnitType unitType;

	public int ID;
	void Start () {
	
	}

	void Update () {
	
	}
}
