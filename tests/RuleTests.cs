/*
 * Checks the game's rules on board 49: each test sets a layout, presses keys through Play, and
 * reads the printed board, the move counter, the log and PlayerPrefs. The tests cover slides, the
 * solver, star grades, unlocking the next difficulty and reading saved progress.
 */
using System;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, played on board 49 of the first difficulty, which has no tutorial.
public class RuleTests : GameTest {
	// Five rows, j = 0 first, as GameBoard prints them.
	static string Rows( string rows ) {
		return rows.Replace("/", "");
	}

	void SetBoard49( string rows, int perfect ) {
		// Steps back to board 49 first, the index of Completion0 that the star test reads back.
		Play("send Previous");
		SetBoard(Rows(rows), perfect);
	}

	[Theory]
	[InlineData("S0000/00000/00000/00000/00000", "right", "0000S/00000/00000/00000/00000", "")]
	[InlineData("0S0B0/00000/00000/00000/00000", "right", "00SB0/00000/00000/00000/00000", "")]
	[InlineData("0S00S/00000/00000/00000/00000", "left", "SS000/00000/00000/00000/00000", "")]
	[InlineData("S0000/00000/00000/00000/00000", "up", "00000/00000/00000/00000/S0000", "")]
	[InlineData("00000/0B000/00000/00000/0S000", "down", "00000/0B000/0S000/00000/00000", "")]
	[InlineData("TB000/00000/00000/00000/00000", "right", "TB000/00000/00000/00000/00000", "")]
	[InlineData("S0G00/00000/00000/00000/00000", "right", "00G00/00000/00000/00000/00000", "Sound: lose")]
	[InlineData("T0G00/00000/00000/00000/00000", "right", "00G00/00000/00000/00000/00000", "Sound: win")]
	[InlineData("TSG00/00000/00000/00000/00000", "right", "00G00/00000/00000/00000/00000", "Sound: lose")]
	public void PiecesSlideToTheWallBeforeASolidPieceOrIntoTheGoal( string rows, string key, string expected, string sound ) {
		SetBoard49(rows, 1);
		Play(key);
		Assert.Equal(Rows(expected), Board());
		// A key that leaves the board unchanged counts no move.
		Assert.Equal(rows == expected ? "Moves: 0" : "Moves: 1", game.moves.text);
		Assert.Contains(sound, log.ToString());
		Assert.DoesNotContain(sound == "Sound: lose" ? "Sound: win" : "Sound: lose", log.ToString());
	}

	/// <summary>
	/// In the second case a B blocks each open side of T, so nothing can move and the report shows
	/// the solver's limit, 10.
	/// </summary>
	[Theory]
	[InlineData("T00B0/00000/00000/00000/00G00", "Solved in 2 moves")]
	[InlineData("TB000/B0000/00G00/00000/00000", "Solved in 10 moves")]
	public void SolveFindsTheShortestCountOrStopsAtItsLimit( string rows, string solved ) {
		SetBoard49(rows, 1);
		Play("space");
		Assert.Contains(solved, log.ToString());
	}

	/// <summary>
	/// Perfect play is up to row 4, then right into G.
	/// </summary>
	const string TwoMoves = "T0000/00000/00000/00000/00G00";

	void Win( params string[] moves ) {
		SetBoard49(TwoMoves, 2);
		Play(moves);
		Play("wait 4.1");
	}

	[Fact]
	public void StarsAreThreeAtPerfectTwoWithinThreeMoreElseOneAndOnlyTheBestCounts() {
		// Each right-left pair goes out and back, so six moves are four over the perfect 2, past
		// the margin of three, for one star.
		Win("right", "left", "right", "left", "up", "right");
		Assert.Equal("1", game.starCount.text);
		Win("right", "left", "up", "right");
		Assert.Equal("2", game.starCount.text);
		Win("up", "right");
		Assert.Equal("3", game.starCount.text);
		Win("right", "left", "up", "right");
		Assert.Equal("3", game.starCount.text);
		Assert.Equal("3", PlayerPrefs.GetString("Completion0", "").Split(',')[49]);
	}

	[Theory]
	[InlineData("3,3,3,3,3,3,0,", "L2:")]
	[InlineData("3,3,3,3,3,3,2,", "L1:")]
	public void TheNextDifficultyComesOnlyWhenTwentyStarsAreFirstCrossed( string completion, string level ) {
		// Six threes make 18, so a three-star win lifts the total to 21 and opens L2; with a 2 in
		// place of the 0 the total already stood at 20, so the level stays L1.
		PlayerPrefs.SetString("Completion0", completion);
		Start();
		Win("up", "right");
		Assert.StartsWith(level, game.levelId.text);
	}

	[Fact]
	public void SavedProgressStringsAreRead() {
		// Empty fields count as zero, so difficulty 1 holds 2 + 0 + 1 = 3 stars.
		PlayerPrefs.SetString("Completion1", "2,,1,");
		Start();
		Assert.Equal(3, Player.starsDifficulty[1]);
		Assert.Equal("0,3,0,0,0,0,0", PlayerPrefs.GetString("StarsDifficulty", ""));
		PlayerPrefs.SetString("StarsDifficulty", "1,2,3");
		game.player.Load();
		Assert.Equal(new[] { 1, 2, 3, 0 }, Player.starsDifficulty[0..4]);
	}
}
