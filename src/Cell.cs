using UnityEngine;

/// <summary>
/// Holds a board cell's background colour and an ID, both set in the Inspector (ID 99 marks a cell
/// that can't be traced), and its place 0–8 on the board, set by Controller when it deals the cell.
/// </summary>
public class Cell : MonoBehaviour {

	public ColorType cellColor;

	public int ID;

	public int position;
}
