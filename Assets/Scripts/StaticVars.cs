/*
 * Keeps game-wide flags and player details in static fields, so any script can read or change them
 * without a reference to a component; the values last only for the running session.
 */
using System;
using UnityEngine;


[Serializable]
public class StaticVars : MonoBehaviour
{
	[NonSerialized]
	public static bool showAds = false;
	
	[NonSerialized]
	public static bool inDebugMode = false;
	
	[NonSerialized]
	public static bool tutorialMode = false;
	
	[NonSerialized]
	public static int test = 0;
	
	[NonSerialized]
	public static string platform = string.Empty;
	
	[NonSerialized]
	public static bool touchScreen = true;
	
	[NonSerialized]
	public static string playerName = "You";
	
	[NonSerialized]
	public static string playerID = string.Empty;
	
	[NonSerialized]
	public static bool menuOpen = false;
	
	/// <summary>
	/// This is the only per-instance, Unity-serialized field, so it is set in the Inspector and is
	/// not shared like the statics.
	/// </summary>
	public Texture avatar = null;
	
	[NonSerialized]
	public static Texture avatar2 = null;
	
	[NonSerialized]
	public static bool gameCenterConnected = false;
	
	public virtual void Main()
	{
	}
	
	
	
	
	
}
