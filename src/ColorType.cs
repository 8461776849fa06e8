/*
 * Five cell colours; their order picks the six-slot block Help reads in units.
 */
using UnityEngine;

public enum ColorType {
	PURPLE, RED, GREEN, BLUE, ORANGE
}
