/*
 * Describes board cells and a board-state node. A Piece carries four flags, a one-character text
 * code, a three-bit bin code and an optional scene Transform, rep. The Barrier, Blocker, Goal and
 * Target subclasses preset these: B/001 is fixed and solid, S/010 slides and is solid, G/011 is a
 * non-solid goal, and T/100 is a sliding solid target. An empty cell is "0"/"000". Copy keeps rep
 * and CopyNoRep drops it. BoardState pairs a board array with four references named by direction.
 */
using UnityEngine;

//Board states and pieces
public class BoardState {
	public Piece[,] board;
	public BoardState left;
	public BoardState right;
	public BoardState up;
	public BoardState down;
}
public class Piece {
	public bool slidable;
	public bool solid;
	public bool goal;
	public bool target;
	public string text;
	public string bin;
	public Transform rep;
	public Piece(){
		slidable = false;
		solid = false;
		goal = false;
		target = false;
		text = "0";
		bin = "000";
	}
	/// <summary>
	/// Unlike the parameterless constructor, this leaves rep null.
	/// </summary>
	public Piece(bool slidable, bool solid, bool goal, bool target, string text, string bin){
		this.slidable = slidable;
		this.solid = solid;
		this.goal = goal;
		this.text = text;
		this.bin = bin;
		this.target = target;
	}
	public Piece(bool slidable, bool solid, bool goal, bool target, string text, string bin, Transform rep){
		this.slidable = slidable;
		this.solid = solid;
		this.goal = goal;
		this.text = text;
		this.bin = bin;
		this.rep = rep;
		this.target = target;
	}
	//Copy methods
	public Piece Copy(){
		return new Piece(slidable,solid,goal,target,text,bin,rep);
	}
	public Piece CopyNoRep(){
		return new Piece(slidable,solid,goal,target,text,bin);
	}
	/// <summary>
	/// Copies the contents into an existing piece but leaves p.rep alone, so that piece keeps its
	/// own scene object.
	/// </summary>
	public void Mirror(Piece p){
		p.slidable = slidable;
		p.solid = solid;
		p.goal = goal;
		p.text = text;
		p.bin = bin;

		p.target = target;
	}
	//Returns if piece is empty
	public bool IsEmpty(){
		// Emptiness depends only on the text code, not on the flags.
		return text.Equals("0");
	}
}
public class Barrier : Piece {
	public Barrier(Transform rep){
		slidable = false;
		solid = true;
		target = false;
		goal = false;
		text = "B";
		bin = "001";
		this.rep = rep;
	}
	public Barrier(){
		slidable = false;
		solid = true;
		target = false;
		goal = false;
		text = "B";
		bin = "001";
	}
}
public class Blocker : Piece {
	public Blocker(Transform rep){
		slidable = true;
		solid = true;
		goal = false;
		target = false;
		text = "S";
		bin = "010";
		this.rep = rep;
	}
	public Blocker(){
		slidable = true;
		solid = true;
		goal = false;
		target = false;
		text = "S";
		bin = "010";
	}
}
public class Goal : Piece {
	public Goal(Transform rep){
		slidable = false;
		solid = false;
		goal = true;
		target = false;
		text = "G";
		bin = "011";
		this.rep = rep;
	}
	public Goal(){
		slidable = false;
		solid = false;
		goal = true;
		target = false;
		text = "G";
		bin = "011";
	}
}
public class Target : Piece {
	public Target(Transform rep){
		slidable = true;
		solid = true;
		goal = false;
		target = true;
		text = "T";
		bin = "100";
		this.rep = rep;
	}
	public Target(){
		slidable = true;
		solid = true;
		goal = false;
		target = true;
		text = "T";
		bin = "100";
	}
}
