/*
 * Shape kinds with implicit values 0 (SQUARE) to 2 (DIAMOND).
 */
using UnityEngine;

public enum ShapeType {
	SQUARE, CIRCLE, DIAMOND
}
