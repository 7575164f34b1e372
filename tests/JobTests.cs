/*
 * Plays each job of the game in the scene built by the example, driving it with the same typed
 * commands the console loop takes. Tests use the inherited game, log, Play, SetBoard, Start,
 * boards and dir. Where saved progress matters, a test writes PlayerPrefs first and calls Start
 * afterwards. Boards are written as 25-character strings, five rows of five, in Show's print
 * order. Checks read field texts, sprite names, saved preferences and lines collected in log.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of shared/JOBS.md, played through the scene of example/.
public class JobTests : GameTest {
	/// <summary>
	/// Twenty zeros make four empty rows. Empty4.Substring(5) gives the three empty middle rows
	/// between a top and a bottom row.
	/// </summary>
	const string Empty4 = "00000000000000000000";
	/// <summary>
	/// Row 0 is "T0G00" and the rest is empty; the tests win this board with one right move.
	/// </summary>
	const string OneMoveWin = "T0G00" + Empty4;

	[Fact]
	public void J1_StartShowsTheFirstBoardOfTheCurrentDifficulty() {
		// The start-up Show wrote the board's rows to log. "L1:0" is the first difficulty at board
		// 0, with no moves or stars yet.
		Assert.Contains(Board() + "\n", log.ToString());
		Assert.Matches("^Perfect: [23]$", game.perfect.text);
		Assert.Equal("L1:0", game.levelId.text);
		Assert.Equal("Moves: 0", game.moves.text);
		Assert.Equal("0", game.starCount.text);
		Assert.All(game.boardStars, s => Assert.Equal("missing star", s.sprite.name));
		foreach( Piece piece in game.Board() ) {
			if( piece.rep ) {
				// Each piece with a rep has exactly one child, standing at height -0.6 to three
				// decimals.
				Assert.Equal(-0.6f, ((Transform)Assert.Single(piece.rep)).position.y, 3);
			}
		}
	}

	[Fact]
	public void J2_ArrowKeysSlideThePiecesAndTheyAnimateToTheirCells() {
		SetBoard("T00B0" + Empty4.Substring(5) + "00G00", 2);
		Play("right");
		// T slides right until it stops beside B, and the move counter goes to 1.
		Assert.Equal("00TB0", Board().Substring(0, 5));
		Assert.Equal("Moves: 1", game.moves.text);
		// After settling, the piece in cell [2,0] stands at (0,1,-2). Unity's Vector3 == compares
		// approximately.
		Assert.True(new Vector3(0, 1, -2) == game.Board()[2, 0].rep.position);
	}

	[Fact]
	public void J3_SwipesSlideThePiecesAndOpenAndCloseThePanel() {
		SetBoard("S0000" + Empty4.Substring(5) + "00G00", 3);
		Play("swipe right");
		Assert.Equal("0000S", Board().Substring(0, 5));
		// The edge swipe opens the panel. The later left swipe only closes it and leaves S where
		// it was.
		Play("swipe edge");
		Assert.True(StaticVars.menuOpen);
		Play("swipe left");
		Assert.False(StaticVars.menuOpen);
		Assert.Equal("0000S", Board().Substring(0, 5));
	}

	[Fact]
	public void J4_AWinShowsStarsReportsThemAndLoadsTheNextBoard() {
		// Completion0 holds a comma-separated star count per board, with board 0 at 0. Stars 9
		// plus this win's 3 gives 12, which passes the 10-star achievement.
		PlayerPrefs.SetString("Completion0", "0,3,3,3,");
		PlayerPrefs.SetInt("Stars", 9);
		Start();
		// The 1.2 s wait lets the sign-in finish (J14 checks this), so the score and achievement
		// below are reported.
		Play("wait 1.2");
		SetBoard(OneMoveWin, 1);
		Play("right", "wait 1");
		Assert.Equal("12", game.starCount.text);
		Assert.All(game.boardStars, s => Assert.Equal("star", s.sprite.name));
		Assert.Equal(3, Array.FindAll(UnityEngine.Object.FindObjectsOfType<GUITexture>(), g => g.enabled).Length);
		Assert.Contains("Play Games: score LEADERBOARD_TOTAL_STARS 12", log.ToString());
		Assert.Contains("Play Games: achievement ACHIEVEMENT_STARS_10", log.ToString());
		Assert.Contains("Sound: target finish", log.ToString());
		Temporary effect = Assert.Single(UnityEngine.Object.FindObjectsOfType<Temporary>());
		// The completion effect appears at the same position as the pieces, (0,1,-2).
		Assert.True(new Vector3(0, 1, -2) == effect.transform.position);
		// Board 0 now has 3 stars, and the list gains a 0 entry.
		Assert.StartsWith("3,3,3,3,0,", PlayerPrefs.GetString("Completion0", ""));
		// The advance to the next board waits about three seconds after the win.
		Play("wait 3");
		Assert.Equal("L1:1", game.levelId.text);
	}

	[Fact]
	public void J5_AFailPlaysTheLoseSoundBlinksRefreshAndRestoresTheBoard() {
		string failing = "S0G0T" + Empty4;
		SetBoard(failing, 1);
		Play("right");
		Assert.Contains("Sound: lose", log.ToString());
		float alpha = game.refreshButton.colors.normalColor.a;
		Play("wait 0.1");
		// Within 0.1 s the refresh button's alpha has changed, which is the blinking.
		Assert.NotEqual(alpha, game.refreshButton.colors.normalColor.a);
		Play("wait 2.5");
		// After the fail, the same board comes back and the blinking stops at alpha 1.
		Assert.Equal(failing, Board());
		Assert.Equal(1f, game.refreshButton.colors.normalColor.a);
	}

	[Fact]
	public void J6_NextAndPreviousWrapAndCancelAPendingAdvance() {
		// Previous from board 0 wraps to 49, and Next from 49 wraps back to 0.
		Play("send Previous");
		Assert.Equal("L1:49", game.levelId.text);
		Play("send Next");
		Assert.Equal("L1:0", game.levelId.text);
		SetBoard(OneMoveWin, 1);
		// Next during the pending advance after a win lands on board 1 only. Even after 4 s, the
		// win's own advance does not also happen.
		Play("right", "send Next", "wait 4");
		Assert.Equal("L1:1", game.levelId.text);
		string board = Board();
		// Restore undoes the left move and resets the move counter.
		Play("left", "send Restore");
		Assert.Equal(board, Board());
		Assert.Equal("Moves: 0", game.moves.text);
	}

	[Fact]
	public void J7_ALockedDifficultyIsRefusedAndAnOpenOneIsShown() {
		// With no saved progress, difficulty 1 stays locked and the level stays at L1:0.
		Play("send SetDifficultyLevel 1");
		Assert.Equal("L1:0", game.levelId.text);
		Assert.Equal("lock", game.player.diffLockIcons[1].GetComponent<Image>().sprite.name);
		// 3×6 + 2 = 20 stars on difficulty 0, which is enough to open difficulty 1.
		PlayerPrefs.SetString("Completion0", "3,3,3,3,3,3,2,");
		Start();
		Play("send SetDifficultyLevel 1");
		Assert.Equal("L2:0", game.levelId.text);
		Assert.False(game.player.diffLockIcons[1].GetComponent<Image>().enabled);
		Assert.Equal(1f, game.levelButtons[1].colors.normalColor.r);
		Assert.Equal(0.6f, game.levelButtons[0].colors.normalColor.r);
		Assert.Equal(0f, game.player.progressBars[0].rectTransform.rect.height);
		// The "New Level" label is fully shown and has faded to alpha 0 within 3.1 s.
		Play("send ChangeDifficultyLevel 0");
		Assert.Equal("New Level: Beginner", game.newLevel.text);
		Assert.Equal(1f, game.newLevel.canvasRenderer.GetAlpha());
		Play("wait 3.1");
		Assert.Equal(0f, game.newLevel.canvasRenderer.GetAlpha());
	}

	[Fact]
	public void J8_ProgressIsKeptAfterARestart() {
		// On a fresh start the Help button is blinking; after the restart with progress it holds
		// alpha 1.
		Assert.NotEqual(1f, HelpAlphaOverFrames());
		PlayerPrefs.SetString("Completion0", "3,3,3,3,3,3,2,");
		PlayerPrefs.SetInt("Stars", 20);
		Start();
		Play("send SetDifficultyLevel 1", "send Next", "send ToggleMusic");
		SetBoard(OneMoveWin, 1);
		Play("right");
		Start();
		// The restart keeps the board, the stars (20 + 3 = 23), the per-difficulty totals, the
		// board star and the music choice.
		Assert.Equal("L2:1", game.levelId.text);
		Assert.Equal("23", game.starCount.text);
		Assert.Equal(new[] { 20, 3 }, Player.starsDifficulty[0..2]);
		Assert.Equal("star", game.boardStars[2].sprite.name);
		Assert.Equal("music off", game.player.musicIcon.sprite.name);
		Assert.Equal(1f, HelpAlphaOverFrames());
		Play("send SetDifficultyLevel 0");
		Assert.Equal("L1:0", game.levelId.text);
	}

	/// <summary>
	/// Runs 0.1 s and reads the Help button's alpha; anything other than 1 means it is blinking.
	/// </summary>
	float HelpAlphaOverFrames() {
		Play("wait 0.1");
		return GameObject.Find("Help").GetComponent<Button>().colors.normalColor.a;
	}

	[Fact]
	public void J9_TutorialBoardsHintTheNextMoveOfAShortestSolution() {
		SetBoard("T00B0" + Empty4.Substring(5) + "00G00", 2);
		// The hints follow a two-move solution, right then up. For right, the finger heads to
		// (50,0,0).
		Assert.Equal("right", game.guide.sprite.name);
		Assert.Equal(0.5f, game.guide.canvasRenderer.GetAlpha());
		Assert.Equal(new Vector3(50, 0, 0), game.finger.GetComponent<Animate>().targetPos);
		Play("right");
		Assert.Equal("up", game.guide.sprite.name);
		Play("send Next", "send Next", "send Next", "send Next");
		Assert.Equal("L1:4", game.levelId.text);
		// By board 4 the hint is hidden.
		Assert.Equal(0f, game.guide.canvasRenderer.GetAlpha());
	}

	[Fact]
	public void J10_HelpPlaysItsAnimationThenTheTutorialReturns() {
		Play("send ShowHelp");
		Assert.Equal(0f, game.guide.canvasRenderer.GetAlpha());
		Assert.Equal(1f, GameObject.Find("HelpWrong").GetComponent<Image>().canvasRenderer.GetAlpha());
		Assert.Equal(1f, GameObject.Find("HelpRight").GetComponent<Image>().canvasRenderer.GetAlpha());
		Temporary[] help = UnityEngine.Object.FindObjectsOfType<Temporary>();
		// Help spawns five Temporary clones, the target clone among them at (1,3,-2). All are gone
		// 3.3 s later.
		Assert.Equal(5, help.Length);
		Assert.True(new Vector3(1, 3, -2) == Array.Find(help, t => t.name == "Target(Clone)").transform.position);
		Play("wait 2.3");
		Assert.Equal(0f, GameObject.Find("HelpRight").GetComponent<Image>().canvasRenderer.GetAlpha());
		// Once the help images fade, the tutorial hint returns at alpha 0.5.
		Assert.Equal(0.5f, game.guide.canvasRenderer.GetAlpha());
		Play("wait 1");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Temporary>());
	}

	[Fact]
	public void J11_TimedModeCountsStarsOnGeneratedBoardsUntilTheTimeRunsOut() {
		// Starting timed mode closes the panel. Timed boards show "Timed Mode" instead of a level
		// id.
		Play("wait 1.2", "send PanelClick", "send StartTimedMode", "wait 2");
		Assert.False(StaticVars.menuOpen);
		Assert.Equal("Timed Mode", game.levelId.text);
		Assert.Equal("Perfect: 2", game.perfect.text);
		SetBoard("S0G0T" + Empty4, 1);
		Play("right", "wait 2");
		// A failed board leaves the perfect count unchanged.
		Assert.Equal("Perfect: 2", game.perfect.text);
		for( int win = 1; win <= 2; win++ ) {
			SetBoard(OneMoveWin, 1);
			Play("right", "wait 2");
			// Each win adds 3 timed stars: 3 after the first and 6 after the second.
			Assert.Equal((3 * win).ToString(), game.timedStars.text);
		}
		// Timed stars do not add to the normal star count.
		Assert.Equal("0", game.starCount.text);
		Play("send SetMoves 4", "wait 3");
		Assert.Matches("^Perfect: [45]$", game.perfect.text);
		Play("wait 58");
		// When time runs out, the 6 timed stars are reported and shown as "x 6", and timed mode
		// ends. After 6 more seconds the game is back at L1:0.
		Assert.Contains("Play Games: score LEADERBOARD_TIMED_MODE 6", log.ToString());
		Assert.Equal("x 6", game.multiplier.text);
		Assert.False(Player.timedMode);
		Play("wait 6");
		Assert.Equal("L1:0", game.levelId.text);
	}

	[Fact]
	public void J12_ThePanelOpensClosesNavigatesAndQuits() {
		// With the panel open, the right and left keys step between boards instead of moving
		// pieces.
		Play("send PanelClick", "right");
		Assert.Equal("L1:1", game.levelId.text);
		Play("wait 0.5", "left");
		Assert.Equal("L1:0", game.levelId.text);
		Play("escape");
		Assert.False(StaticVars.menuOpen);
		Play("submit");
		Assert.True(StaticVars.menuOpen);
		// Submit opens the panel with the first level button selected, and the panel moves right
		// of its closed x of -200.
		Assert.Equal("Button", game.eventSystem.currentSelectedGameObject.name);
		Assert.True(game.panel.position.x > -200);
		Play("submit", "wait 0.3", "escape");
		Assert.False(StaticVars.menuOpen);
		// The second submit, the wait and escape leave the panel closed and Engine.quit set.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void J13_MusicTogglesAndTheChoiceIsSaved() {
		AudioSource music = game.board.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Play("send ToggleMusic");
		Assert.False(music.isPlaying);
		// Each read uses the opposite default, so passing proves the key was really written.
		Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
		Play("send ToggleMusic");
		Assert.True(music.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("Music", 0));
	}

	[Fact]
	public void J14_GooglePlaySignInScoresAndAccountChoices() {
		// A score sent before sign-in is not reported. After signing in, the player name is
		// PLAY_ACCOUNT or, when that is unset, the user name.
		game.board.SendMessage("ReportScoreAndroid", "LB 1");
		Play("wait 1.2");
		Assert.True(StaticVars.gameCenterConnected);
		Assert.Equal(Environment.GetEnvironmentVariable("PLAY_ACCOUNT") ?? Environment.UserName, StaticVars.playerName);
		game.board.SendMessage("ReportScoreAndroid", "LB 2");
		// A message without a space between name and score is not logged.
		game.board.SendMessage("ReportScoreAndroid", "LB3");
		Play("send ShowLeaderboards", "send ShowAchievements");
		Assert.DoesNotContain("score LB 1", log.ToString());
		Assert.Contains("  LB 2", log.ToString());
		Assert.DoesNotContain("LB3", log.ToString());
		Assert.Contains("Play Games achievements:", log.ToString());
		// Disconnect resets the name and avatar and saves 0; Connect saves 1 again.
		Play("send Disconnect");
		Assert.Equal("You", StaticVars.playerName);
		Assert.Equal("default avatar", StaticVars.avatar2.name);
		Assert.Equal(0, PlayerPrefs.GetInt("GameCenterConectPref", 1));
		Play("send Connect");
		Assert.True(StaticVars.gameCenterConnected);
		Assert.Equal(1, PlayerPrefs.GetInt("GameCenterConectPref", 0));
		Play("send ClearDefaultAccount");
		Assert.False(StaticVars.gameCenterConnected);
		// An empty PLAY_ACCOUNT makes the sign-in fail and saves 0. Resetting the variable to null
		// afterwards restores the user-name fallback for later checks.
		Environment.SetEnvironmentVariable("PLAY_ACCOUNT", "");
		Play("send Connect");
		Environment.SetEnvironmentVariable("PLAY_ACCOUNT", null);
		Assert.False(StaticVars.gameCenterConnected);
		Assert.Equal(0, PlayerPrefs.GetInt("GameCenterConectPref", 1));
		// Once the manager is destroyed, a cancelled sign-in no longer reaches it.
		PlayerPrefs.SetInt("GameCenterConectPref", 1);
		UnityEngine.Object.Destroy(game.board.GetComponent<AndroidNativeManager>());
		Environment.SetEnvironmentVariable("PLAY_ACCOUNT", "");
		// The manager is destroyed, so the connection singleton is called directly.
		SA_Singleton<GooglePlayConnection>.instance.connect();
		Environment.SetEnvironmentVariable("PLAY_ACCOUNT", null);
		Assert.Equal(1, PlayerPrefs.GetInt("GameCenterConectPref", 0));
	}

	[Fact]
	public void J15_AdsShowOnlyWhileShowAdsIsSet() {
		Play("send LoadInterstitialAd", "send StartInterstitialAd", "send ShowSmartBanner");
		// With showAds unset, no ad call writes anything to log.
		Assert.DoesNotContain("AdMob", log.ToString());
		Engine.Reset();
		// showAds must be set before the scene is rebuilt, the same way Main builds it.
		StaticVars.showAds = true;
		game = new Game(boards);
		game.Settle();
		Play("send ShowSmartBanner", "send HideSmartBanner", "send StartInterstitialAd");
		Assert.Contains("AdMob: SMART_BANNER banner loaded at UpperCenter", log.ToString());
		Assert.Contains("AdMob: SMART_BANNER banner shown", log.ToString());
		Assert.Contains("AdMob: SMART_BANNER banner hidden", log.ToString());
		Assert.Contains("AdMob: interstitial shown", log.ToString());
	}

	[Fact]
	public void J16_DebugKeysSolveEncodeAndWriteANewBoardSet() {
		// Each piece letter appears in this one board, which the space key solves in one move.
		string allKinds = "T0G000B0S0" + Empty4.Substring(5);
		SetBoard(allKinds, 1);
		Play("space");
		Assert.Contains("Solved in 1 moves", log.ToString());
		// The directory must exist before the p key starts writing the new board set.
		Directory.CreateDirectory("Assets/Data");
		Piece before = game.Board()[0, 0];
		Play("p");
		// P rebuilds the piece objects but keeps the same board code.
		Assert.NotSame(before, game.Board()[0, 0]);
		Assert.Equal(allKinds, Board());
		Play("wait 700");
		Assert.Contains("Done writing all generated boards", log.ToString());
		Engine.Reset();
		// A scene loaded from the written file must start on a board with a perfect count of 2 or
		// 3, as at normal start-up.
		game = new Game(Path.Combine(dir, "Assets/Data/boards.txt"));
		game.Settle();
		Assert.Contains(Board() + "\n", log.ToString());
		Assert.Matches("^Perfect: [23]$", game.perfect.text);
	}

	[Fact]
	public void J17_FontScalarScalesByTheScreenWidth() {
		// FontScalar has changed the title's starting size of 40 to 56 for this screen width.
		Assert.Equal(56, game.title.fontSize);
	}
}
