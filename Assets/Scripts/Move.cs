using UnityEngine;
using System.Collections.Generic;

// Object used to create board solutions for the hint system
public class Move {
	public Piece[,] board;
	public int numMoves;
	public List<MoveDirection> moveSequence;
	/// <summary>
	/// The board is stored by reference, not copied.
	/// </summary>
	public Move(Piece[,] b, int m){
		board = b;
		numMoves = m;
		moveSequence = new List<MoveDirection>();
	}
	public Move(Piece[,] b, int m, List<MoveDirection> seq){
		board = b;
		numMoves = m;
		// The list is copied, so later changes to seq do not affect this move.
		moveSequence = new List<MoveDirection>();
		foreach(MoveDirection d in seq){
			moveSequence.Add(d);
		}
	}
}
/// <summary>
/// Marked Serializable so Unity can serialize board strings and their move counts.
/// </summary>
[System.Serializable]
public class BoardPair {
	public string boardString;
	public int boardMoves;
	public BoardPair(){}
}
// Outcome of a slide: NoChange when nothing moved, Win when the target dropped into the goal, Fail
// when another piece did.
public enum MoveResult { NoChange, Standard, Win, Fail }
// The four directions index GameBoard.movements, so None comes last.
public enum MoveDirection { Left, Right, Up, Down, None }
// The solution lengths, in moves, that one difficulty's boards are drawn from. A struct, so the
// elements of a new Range array can be filled in place.
public struct Range {
	public int start;
	public int end;
}
