using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that example/ builds, with its own PlayerPrefs file and working folder,
// and reads what the game printed from its own log.
public abstract class GameTest : IDisposable {
	protected static readonly string boards = Find("Assets/Data/boards.txt");
	protected readonly string dir = Directory.CreateTempSubdirectory("game").FullName;
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;
	protected Game game;

	protected GameTest() {
		Directory.SetCurrentDirectory(dir);
		PlayerPrefs.path = Path.Combine(dir, "PlayerPrefs.json");
		Console.SetOut(log);
		Start();
	}

	// A fresh start of the program: the scene and the static state are new, saved progress stays.
	protected void Start() {
		Engine.Reset();
		StaticVars.menuOpen = StaticVars.gameCenterConnected = StaticVars.showAds = Player.timedMode = false;
		StaticVars.touchScreen = true;
		StaticVars.playerName = "You";
		game = new Game(boards);
		game.Settle();
	}

	protected void Play( params string[] commands ) {
		foreach( string command in commands ) {
			game.Run(command);
		}
	}

	// Sets the live board from its text code, as a board of the set would be.
	protected void SetBoard( string code, int perfect ) {
		game.gameBoard.SendMessage("SetBoard", new BoardPair { boardString = code, boardMoves = perfect });
		game.Settle();
	}

	protected string Board() {
		return game.gameBoard.GetBoardString(game.Board());
	}

	static string Find( string path ) {
		string d = AppContext.BaseDirectory;
		while( !File.Exists(Path.Combine(d, path)) ) {
			d = Path.GetDirectoryName(d);
		}
		return Path.Combine(d, path);
	}

	public void Dispose() {
		Engine.Reset();
		Console.SetOut(stdout);
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		Directory.Delete(dir, true);
	}
}
