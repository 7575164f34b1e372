/*
 * Request states and action types use implicit numbering starting at 0.
 */
using UnityEngine;

public enum FBAppRequestState {
	
	Pending,
	Deleted
}

public enum FBAppRequestActionType {
	Send,
	AskFor,
	Turn,
	Undefined
}

public enum FacebookProfileImageSize { large, normal, small, square }
