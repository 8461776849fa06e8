/*
 * Eight compass directions for a link between grid cells, plus NONE.
 */
using UnityEngine;

public enum LineType {
	TOP, RIGHT_TOP, RIGHT, RIGHT_BOTTOM, BOTTOM, LEFT_BOTTOM, LEFT, LEFT_TOP, NONE
}
