/*
 * Runs a sliding-piece puzzle on a 5×5 grid: each swipe or arrow key slides every slidable piece
 * as far as it can along one axis, and a move wins when the target piece drops into the goal cell
 * and fails when any other piece does. Boards come from a serialized set read at start, indexed
 * per difficulty, with each board's star count kept in PlayerPrefs; timed mode instead generates
 * random boards until a breadth-first solver reports the wanted minimum move count. The live grid
 * is a static Piece array whose cells carry scene instances. A move changes the array first, then
 * AnimatePrefabs tweens the instances, and the longest tween time holds off further input. Restore
 * rebuilds the live grid from the loaded initialBoard, and the same solver supplies the first-move
 * hint shown on early tutorial boards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class GameBoard : MonoBehaviour {

	public static int MaxInt = int.MaxValue;

	/// <summary>
	/// Height of every piece above the board's transform position, added by GetPos to each cell
	/// position.
	/// </summary>
	public float boardHeightOffset = 1f;
	// timer related
	public int[] timerMoves = {2, 2, 2,
                              3, 3, 3, 
	                          4, 4,
	                          5, 5,
	                          6, 6,
	                          7, 7};
	/// <summary>
	/// Column and row of the goal cell. GenerateBoard and FillBoard set them, and AnimatePrefabs
	/// and TriggerCompletion use them as the spot that pieces fall into; the defaults are the
	/// centre of the 5×5 grid.
	/// </summary>
	private int goalPosi = 2;
	private int goalPosj = 2;
	/// <summary>
	/// When true, MakeInstance gives every spawned piece a reflected child copy.
	/// </summary>
	public bool mirror = true;
	/// <summary>
	/// Index into timerMoves for the current timed board. Each win raises it by one, clamped to the
	/// last index, so the required move count climbs from 2 to 7 and then stays at 7.
	/// </summary>
	public int timedModeIter;
	/// <summary>
	/// Move bounds set by SetMoves. maxMoves, 15 by default, is also the search cap that
	/// ShowNextMove passes to Solve for tutorial hints.
	/// </summary>
	private int minMoves = 3;
	private int maxMoves = 15;
	/// <summary>
	/// World units per second; AnimatePrefab divides the travel distance by it to get each tween's
	/// duration.
	/// </summary>
	public float animationSpeed = 8f;
    /// <summary>
    /// Tutorial hints run only on boards whose index is below maxTutorialBoards, in difficulties
    /// below maxTutorialDiff, and outside timed mode.
    /// </summary>
    private int maxTutorialDiff = 4;
    private int maxTutorialBoards = 4;

	// random board options
	private Range[] levelRanges;

	public Transform goal;
	public Transform target;
	public Transform barrier;
	public Transform blocker;
	public Transform completion;
	public GUISkin skin = null;
	/// <summary>
	/// Grid size shared by the live board, initialBoard and every generated board.
	/// </summary>
	private static int boardSizeX = 5, boardSizeY = 5;
	/// <summary>
	/// Live grid the player moves. It is static, and Restore replaces it wholesale rather than
	/// editing it in place.
	/// </summary>
	private static Piece[,] board = new Piece[boardSizeX,boardSizeY];
	/// <summary>
	/// The board as loaded or generated, kept unchanged so Restore can rebuild the live grid from
	/// it; ClearReps destroys its instances before a new board is filled in.
	/// </summary>
	private Piece[,] initialBoard;
	public static bool animating = false;
	/// <summary>
	/// Minimum number of moves that solves the current board, shown as the Perfect target and used
	/// to grade stars.
	/// </summary>
	private int boardMoves;
	public Text movesText;
	public Text movesTargetText;
	private float pieceWidth;
	private float pieceHeight;
	/// <summary>
	/// Seconds left on the longest running piece tween. Update counts it down each frame and
	/// ignores moves until it reaches zero; the level panel also reuses it as a repeat delay.
	/// </summary>
	private float maxAnimTime = 0.0f;
    /// <summary>
    /// Seconds left on the target piece's tween, so the completion effect and the next timed board
    /// wait until the target has landed.
    /// </summary>
    private float targetAnimTime = 0.0f;
	private int playerMoves = 0;
	/// <summary>
	/// Directions of the last solution Solve found. It is only overwritten on success, so after a
	/// failed search it can still hold an earlier solution.
	/// </summary>
	private List<MoveDirection> solveSequence;

	/// <summary>
	/// Pause between level switches while an arrow key is held with the panel open.
	/// </summary>
	private float levelChangeDelay = 0.3f;
	/// <summary>
	/// Guards the debug board-set generator so that a held key starts it only once.
	/// </summary>
	private bool generatingBoardSet = false;
    public AudioClip targetFinishSound;

	public Transform helpVeil;
	public Image helpRight;
	public Image helpWrong;

	// swpie detection
	private Vector2 startPos;
	private Vector2 direction;
	/// <summary>
	/// Set when a touch ends, telling the next frame with no tween running to act on direction.
	/// </summary>
	private bool directionChosen;
	/// <summary>
	/// Cleared once a swipe is acted on, so Moved or Ended events after that are ignored until a
	/// new touch begins.
	/// </summary>
	private bool validTouch = false;
	/// <summary>
	/// Fraction of the screen width, at the left edge, where a rightward swipe sends PanelClick
	/// instead of moving the board.
	/// </summary>
	private float panelSwipeWidth = 0.05f;
	/// <summary>
	/// Shortest drag in pixels that counts as a swipe: 3.5% of the screen width, about 38 pixels on
	/// a 1080-wide screen.
	/// </summary>
	private float minSwipeDistance = Screen.width * 0.035f;

	// menu button sizing and positioning
	private GUIStyle buttonStyle;
	private Rect retryRect = new Rect( Screen.width * 0.2f, Screen.height * 0.78f, Screen.width * 0.25f, Screen.height * 0.15f );
	private Rect nextRect = new Rect( Screen.width * 0.55f, Screen.height * 0.78f, Screen.width * 0.25f, Screen.height * 0.15f );
	
	// tutorial graphics related
	public Image MovementGuide;
	public Sprite[] movements;
	public Image Finger;
	/// <summary>
	/// Resting local position of the finger image; ShowNextMove starts and ends its swipe demo 50
	/// units either side of it.
	/// </summary>
	private Vector3 fingerHome;

	/// <summary>
	/// The zero-duration fades make the images invisible on the first frame. fingerHome is captured
	/// here, before ShowNextMove ever moves the finger.
	/// </summary>
	void Awake () { // fade out images that should be hidden
		helpRight.CrossFadeAlpha(0.0f, 0.0f, false);
		helpWrong.CrossFadeAlpha(0.0f, 0.0f, false);
		MovementGuide.CrossFadeAlpha(0, 0, false);
		Finger.CrossFadeAlpha(0, 0, false);
		fingerHome = Finger.rectTransform.localPosition;
		print("Finger home pos: " + fingerHome);

	}

	// boardSet and boardSetCompletion have same dimensions
    private ArrayList[] boardSet;
	/// <summary>
	/// Boxed star counts, with one list per difficulty and one entry per board in boardSet.
	/// ReadBoardSet allocates the lists empty and Load fills them.
	/// </summary>
	private ArrayList[] boardSetCompletion;

    /// <summary>
    /// Serialized board set in the format WriteBoardSet produces; ReadBoardSet reads it through its
    /// bytes.
    /// </summary>
    public TextAsset boardFile;

	public GameObject refreshButton;

    /// <summary>
    /// Breadth-first frontier used by Solve, rebuilt on every call.
    /// </summary>
    Queue<Move> moveQueue;
    /// <summary>
    /// Pieces that slid into the goal on this board. MovePiece takes them off the grid and appends
    /// them here, so AnimatePrefabs can still tween them into the goal cell. Solver moves append
    /// here too, and the rep checks skip entries without an instance.
    /// </summary>
    List<Piece> goalPieceList;

	void Start () {
        FillDifficultyRanges();
		buttonStyle = new GUIStyle(skin.button);
		// Integer arithmetic scales the font from 48 at a 906-pixel-wide screen; for example, a
		// width of 1812 gives 96, and any remainder is truncated.
		buttonStyle.fontSize = 48 * Screen.width/906;

		// Cell size is the board's scale divided by the cell count plus one. For example, 5 cells
		// on a 12-unit board get 2 units each, leaving 2 units as margin.
		pieceWidth = transform.localScale.x / (board.GetLength(0)+1);
		pieceHeight = transform.localScale.z / (board.GetLength(1)+1);
        goalPieceList = new List<Piece>();
		initialBoard = new Piece[boardSizeX,boardSizeY];
		FillWithEmpty(board);
		FillWithEmpty(initialBoard);

        // The order here matters: Load needs the completion lists that ReadBoardSet allocates, and
        // LoadBoard needs the currentBoardIndex that Load fills.
        ReadBoardSet();
		Load();
		LoadBoard();
	}

	/// <summary>
	/// Board position within each difficulty, saved per player and wrapped into range by LoadBoard.
	/// </summary>
	private int[] currentBoardIndex;

	void Load () {
        currentBoardIndex = new int[Player.numDifficultyLevels];
        for (int d = 0; d < Player.numDifficultyLevels; d++)
        {
            currentBoardIndex[d] = PlayerPrefs.GetInt(Player.playerName + "CurrentBoardIndex" + d, 0);
        }

		string starsDifficulty = string.Empty;
		for( int d=0; d<boardSetCompletion.Length; d++ ) {
			string boardCompletion = PlayerPrefs.GetString(Player.playerName+"Completion"+d, string.Empty);
			// Completion strings are comma-separated star counts, one per board, and a missing or
			// empty entry counts as 0. For example, "3,0,2," splits into 3, 0, 2 and an empty
			// string, so the fourth and later boards get 0.
			string[] starsInd = boardCompletion.Split(",".ToCharArray());
			int starsInDifficulty = 0;
			
			for( int i=0; i<boardSet[d].Count; i++ ) {
				string starString = "0";
				if( i < starsInd.Length && starsInd[i].Length > 0 ) {
					starString = starsInd[i];
				}
				// int.Parse throws on any entry that is not a number.
				int stars = int.Parse(starString);
				starsInDifficulty += stars;

				boardSetCompletion[d].Add(stars);
			}
			
			// Builds the per-difficulty totals without a trailing comma, such as "5,0,3", and
			// stores them for Player to read.
			if( d < boardSetCompletion.Length-1 ) {
				starsDifficulty += starsInDifficulty.ToString() + ",";
			} else {
				starsDifficulty += starsInDifficulty.ToString();
			}
		}

		PlayerPrefs.SetString(Player.playerName+"StarsDifficulty", starsDifficulty);

		GetComponent<Player>().Load(); // Load from player must come after all completion loading
	}

	void Save () {
        for (int d = 0; d < Player.numDifficultyLevels; d++)
        {
            PlayerPrefs.SetInt(Player.playerName + "CurrentBoardIndex" + d, currentBoardIndex[d]);
        }
		// Each count is written followed by a comma, as in "3,0,2,"; Load reads the trailing empty
		// entry back as 0.
		for( int d=0; d<boardSetCompletion.Length; d++ ) {
			ArrayList boardCompletion = boardSetCompletion[d];
			string stars = string.Empty;
			foreach( int starsInd in boardCompletion ) {
				stars += string.Empty+starsInd+",";
			}
			PlayerPrefs.SetString(Player.playerName+"Completion"+d, stars);
		}
	}

	private void SetBoard( BoardPair boardPair ) {
		boardMoves = boardPair.boardMoves;
		// ClearReps must run before FillBoard, which overwrites the cells and creates fresh
		// instances; otherwise the previous board's objects would stay in the scene.
		ClearReps(initialBoard);
		movesTargetText.text = "Perfect: " + boardPair.boardMoves;
		FillBoard(initialBoard, boardPair.boardString);
		print(boardPair.boardString);
		Print(initialBoard);

        UpdateCompletionStarsDisplay();

		// Restore builds the live grid and the tutorial state from initialBoard, and Save then
		// stores the new index.
		Restore();
		Save();
	}

	public void LoadBoard() {
        if (boardSet.Length >= Player.currentDifficulty)
        {
            Save(); // save prev board
            // The index wraps both ways, so Next and Previous cycle. With 150 boards per level,
            // 150 becomes 0 and -1 becomes 149.
            if (currentBoardIndex[Player.currentDifficulty] >= Player.numBoardsPerLevel)
            {
                currentBoardIndex[Player.currentDifficulty] = 0;
            }
            if (currentBoardIndex[Player.currentDifficulty] < 0)
            {
                currentBoardIndex[Player.currentDifficulty] = Player.numBoardsPerLevel - 1;
            }

            // Each entry of the deserialized set is a boxed BoardPair.
            BoardPair boardPair = (BoardPair)boardSet[Player.currentDifficulty][currentBoardIndex[Player.currentDifficulty]];

            SetBoard(boardPair);

            // Shows a label such as "L2:7" for difficulty index 1, board 7.
            ID_Text.text = "L" + (Player.currentDifficulty + 1).ToString() + ":" + currentBoardIndex[Player.currentDifficulty].ToString();
        }
	}
    public Image[] starDisplay;
    public Sprite starSprite;
    public Sprite starMissingSprite;

    public void SetCompletion(int diff, int index, int numStars) {
        // Stars only ever rise. A stored 1 followed by a new 3 stores 3 and sends AddStars with 2;
        // a new 2 after a stored 3 changes nothing.
        int starDiff = numStars - (int)boardSetCompletion[diff][index];
        if (starDiff > 0)
        {
            boardSetCompletion[diff][index] = numStars;
            SendMessage("AddStars", starDiff);
        }
    }

    // update stars display to show which levels have been completed based on board completion stars on current board
    public void UpdateCompletionStarsDisplay()
    {
        // Lights the first currentStars images; for example, 2 stars on a three-image display
        // shows two filled stars and one empty.
        int currentStars = (int)boardSetCompletion[Player.currentDifficulty][currentBoardIndex[Player.currentDifficulty]];
        for (int i = 0; i < starDisplay.Length; i++)
        {
            if (currentStars > i)
            {
                starDisplay[i].sprite = starSprite;
            }
            else
            {
                starDisplay[i].sprite = starMissingSprite;
            }
        }
    }

	/// <summary>
	/// Cancels a pending auto-advance. A win clears it and starts NextBoard; if Next, Previous or
	/// Restore sets it during the pause, NextBoard skips the advance and clears the flag.
	/// </summary>
	bool autoAdvanceOverride = false;

	IEnumerator NextBoard(float pauseTime) {
		yield return new WaitForSeconds(pauseTime);
        if (!autoAdvanceOverride)
        {
            currentBoardIndex[Player.currentDifficulty]++;
            LoadBoard();
        }
        else
        {
            autoAdvanceOverride = false;
        }
	}

	/// <summary>
	/// Advance used by the panel buttons. Unlike NextBoard, it ignores autoAdvanceOverride.
	/// </summary>
	IEnumerator NextBoard2( float pauseTime ) {
		yield return new WaitForSeconds(pauseTime);
		currentBoardIndex[Player.currentDifficulty]++;
		LoadBoard();
	}

	IEnumerator PrevBoard( float pauseTime ) {
		yield return new WaitForSeconds(pauseTime);
		currentBoardIndex[Player.currentDifficulty]--;
		LoadBoard();
	}

	public Text ID_Text;
	IEnumerator NewBoard( float pauseTime, int minMoves, int maxMoves ) {
		yield return new WaitForSeconds(pauseTime);
		boardMoves = 0;

		// Piece counts come from int Random.Range, whose upper bound is exclusive: 1–4 barriers
		// and 1–4 blockers, or 2–6 of each when maxMoves is above 6.
		int numBarriersMin = 1;
		int numBarriersMax = 5;
		int numBlockerMin = 1;
		int numBlockerMax = 5;
		if( maxMoves > 6 ) {
			numBarriersMin = 2;
			numBarriersMax = 7;
			numBlockerMin = 2;
			numBlockerMax = 7;
		}

		// Regenerates until the solver's minimum lies within [minMoves, maxMoves]. Solve is capped
		// at maxMoves+1 and returns the cap when it finds no solution, so an unsolved board reads
		// as too long and is retried; for a 3-move timed board the cap is 4.
		while( boardMoves < minMoves || boardMoves > maxMoves ) {
			// Destroys the previous attempt's instances, because GenerateBoard creates new ones
			// each time.
			ClearReps(initialBoard);
			initialBoard = GenerateBoard(boardSizeX,boardSizeY, 
			                             Random.Range (numBarriersMin,numBarriersMax), 
			                             Random.Range (numBlockerMin,numBlockerMax), true);
			boardMoves = Solve( CopyBoard(initialBoard,false), maxMoves+1 );
			movesTargetText.text = "Perfect: " + boardMoves;
			ID_Text.text = "Timed Mode";
			// Yields one frame per attempt, so a long search does not freeze the game.
			yield return null;
		}
		Restore();
		print("Target moves: " + boardMoves);
	}

	public void Next() { // the level panel functions
		StartCoroutine(NextBoard2(0.0f));
        // StartCoroutine runs NextBoard2 only up to its first yield, so this flag is set before
        // the index changes and cancels any pending auto-advance.
        autoAdvanceOverride = true;
	}

	public void Previous() {
		StartCoroutine(PrevBoard(0.0f));
        autoAdvanceOverride = true;
	}

	public void Restore () {
		// move current pieces to their home spots
        autoAdvanceOverride = true;
		// Resets the move counter shown to the player.
		playerMoves = 0;
		movesText.text = "Moves: " + playerMoves;
		// Copies the initial layout, with its reps, into the live grid; InitPrefabs then snaps
		// each rep back to its cell position.
		board = CopyBoard(initialBoard,true);
        // Forgets the pieces that fell into the goal without destroying their instances.
        ClearGoalList(false);
		InitPrefabs();
		StaticVars.tutorialMode = false;
        // With both limits at 4, tutorial hints cover boards 0–3 of difficulties 0–3.
        if (currentBoardIndex[Player.currentDifficulty] < maxTutorialBoards && Player.currentDifficulty < maxTutorialDiff
            && !Player.timedMode)
		{
            print("Tutorial Mode Started");
            StaticVars.tutorialMode = true;
            StartCoroutine(ShowNextMove(0));
            MovementGuide.CrossFadeAlpha(0.5f, 2f, false);
            Finger.CrossFadeAlpha(0.5f, 2f, false);
		}
		else
		{
            print("No Tutorial Mode on this board");
            StaticVars.tutorialMode = false;
            HideTutorial(0.25f);
		}
	}

	/// <summary>
	/// Only a move that changed the grid is logged, animated and counted; a NoChange result costs
	/// the player nothing.
	/// </summary>
	private void DoMove( MoveResult res ) {
		if (res != MoveResult.NoChange) {
			Print(board);
			AnimatePrefabs();
			playerMoves += 1;
			movesText.text = "Moves: " + playerMoves;
		}
	}

	void Update () {
		MoveResult res = MoveResult.NoChange;
		// Both timers count down every frame and may go negative; the checks below treat any value
		// at or below zero as finished.
		maxAnimTime = maxAnimTime - Time.deltaTime;
        targetAnimTime = targetAnimTime - Time.deltaTime;

		// touch controls
		if(Input.touchCount > 0) {
			// Only the first touch is tracked. Began records the origin, Moved updates the drag
			// vector and Ended marks the swipe ready; the move itself waits until the tweens have
			// finished.
			Touch touch = Input.GetTouch(0);
			if( touch.phase == TouchPhase.Began ) {
				startPos = touch.position;
				directionChosen = false;
				direction = new Vector2(0, 0);
				validTouch = true;
			}
			else if( touch.phase == TouchPhase.Moved) {
				if( validTouch ){
					direction = touch.position-startPos;
				}
			}
			else if( touch.phase == TouchPhase.Ended) {
				if( validTouch ){
					directionChosen = true;
				}
			}
		} 

		// move board
		if( maxAnimTime <= 0.0f && directionChosen) {
			// The dominant axis wins, ties go to the horizontal axis, and drags shorter than
			// minSwipeDistance are dropped.
			validTouch = false;
			float horizontalSwipe = direction.x;
			float verticalSwipe = direction.y;
			if( Mathf.Abs (horizontalSwipe) >= Mathf.Abs(verticalSwipe)) {
				if( Mathf.Abs (horizontalSwipe) > minSwipeDistance ) {
					if( horizontalSwipe < 0 ) { // swipe left
						// With the level panel open, a left swipe sends PanelClick instead of
						// sliding the board.
						if( StaticVars.menuOpen ) {
							SendMessage("PanelClick");
						} else {
							res = SlideLeftRight(board, -1);
							DoMove(res);
						}
					} else {
						if( !StaticVars.menuOpen ) {
							// A rightward swipe that starts in the left 5% of the screen sends
							// PanelClick instead of sliding the board.
							if( startPos.x < panelSwipeWidth * Screen.width ) {
								SendMessage("PanelClick");
							} else { // swipe right
								res = SlideLeftRight(board, 1);
								DoMove(res);
							}
						}
					}
				}
			} else	if( !StaticVars.menuOpen && Mathf.Abs (verticalSwipe) > minSwipeDistance ){
				if( verticalSwipe < 0 ) { // swipe down
					res = SlideUpDown(board, -1);
					DoMove(res);
				} else { // swipe up
					res = SlideUpDown(board, 1);
					DoMove(res);
				}
			}
			// Consumes the swipe whether or not it moved anything.
			directionChosen = false;
		}

		if( !StaticVars.menuOpen && maxAnimTime <= 0.0f ) {
			// key controls
			if( Input.GetAxis("Horizontal") != 0 ) {
				// Key input is read every frame but acts only after maxAnimTime runs out, so a
				// held key repeats one slide per finished animation.
				res = SlideLeftRight(board, (int)Mathf.Sign (Input.GetAxis("Horizontal")));
				DoMove(res);
			} else if( Input.GetAxis("Vertical") != 0 ) {
				res = SlideUpDown(board, (int)Mathf.Sign (Input.GetAxis("Vertical")));
				DoMove(res);
			} else if (Input.GetKey("left")) {
				res = SlideLeftRight(board,-1);
				DoMove(res);
			} else if (Input.GetKey("right")) {
				res = SlideLeftRight(board,1);
				DoMove(res);
			} else if (Input.GetKey("up")) {
				res = SlideUpDown(board,1);
				DoMove(res);
			} else if (Input.GetKey("down")) {
				res = SlideUpDown(board,-1);
				DoMove(res);
			}
		}
		
		// level panel navigation
		if( StaticVars.menuOpen && maxAnimTime < 0.0f ) {
			// Panel navigation needs the panel open; it uses maxAnimTime as its repeat timer.
			if( Input.GetAxis("Horizontal") != 0 ) {
				if( Input.GetAxis("Horizontal") < 0 ) {
					Previous();
				} else {
					Next();
				}
				maxAnimTime = levelChangeDelay; // delay switching levels so you don't just skip all levels with a single arrow key
			} else if (Input.GetKey("left")) {
				Previous();
				maxAnimTime = levelChangeDelay;
			} else if (Input.GetKey("right")) {
				Next();
				maxAnimTime = levelChangeDelay;
			}
		}

		// A loss awards 0 stars. In timed mode a new board of the current step's length follows
		// once the target's tween ends; otherwise the refresh button blinks and the board is
		// restored after 2.5 s.
		if( res == MoveResult.Fail ) {
			print("Fail!");
			int stars = 0;
			res = MoveResult.NoChange;
			SendMessage("Complete",stars);

			if( Player.timedMode ) {
                StartCoroutine(NewBoard(targetAnimTime, timerMoves[timedModeIter], timerMoves[timedModeIter]));
            } else {
				// generic level stuff
				HideTutorial(0.5f);
				refreshButton.SendMessage("StartBlink");
				StartCoroutine(RefreshDelayed(2.5f));
			}
		} else if( res == MoveResult.Win ) {
			// Stars are graded against boardMoves: exactly the minimum gives 3, up to 3 moves over
			// gives 2, and anything more gives 1. With boardMoves 5, 5 moves earns 3 stars, 6–8
			// earn 2, and 9 or more earn 1.
			int stars = 1;
			if( playerMoves == boardMoves ) {
				stars = 3;
			} else if( playerMoves <= (boardMoves+3) ) {
				stars = 2;
			}
			if( Player.timedMode ) {
				StartCoroutine( CompleteFastDelayed(targetAnimTime,stars) );

				// Timed wins add their stars directly and advance timedModeIter, clamped at the
				// last entry.
				timedModeIter++;
				timedModeIter = Mathf.Min (timedModeIter, (timerMoves.Length-1));

                SendMessage("AddStars", stars);
				StartCoroutine( NewBoard(targetAnimTime, timerMoves[timedModeIter], timerMoves[timedModeIter]) );
			} else {
				// completing a level with however many stars
				SendMessage("Complete",stars);
                // Read before SetCompletion, whose AddStars message can raise the total, so the
                // check below can see whether this win crossed starsPerDifficulty.
                int currentDiffStars = Player.starsDifficulty[Player.currentDifficulty];

				SetCompletion(Player.currentDifficulty,currentBoardIndex[Player.currentDifficulty],stars);
				UpdateCompletionStarsDisplay();

				// TriggerCompletion waits for the target to land before spawning the completion
				// effect.
				StartCoroutine(TriggerCompletion());
				
				Save();
				HideTutorial(0.5f);

                // when a level is sufficiently completed, auto advance 1 level to the next
                if (Player.currentDifficulty < Player.numDifficultyLevels - 1)
                {
                    // On any difficulty but the last, crossing the threshold with this win
                    // switches to the next difficulty, which is passed as a string.
                    if (currentDiffStars < Player.starsPerDifficulty && Player.starsDifficulty[Player.currentDifficulty] >= Player.starsPerDifficulty)
                    {
                        int newDiff = Player.currentDifficulty + 1;
                        SendMessage("ChangeDifficultyLevel", "" + newDiff);
                    }
                }

                // Cleared before the advance is scheduled, so a Next, Previous or Restore during
                // the 4 s pause cancels it.
                autoAdvanceOverride = false;
				StartCoroutine(NextBoard(4.0f));
			}
		} else if (StaticVars.tutorialMode && !Player.timedMode && res == MoveResult.Standard) {
            StartCoroutine(ShowNextMove(maxAnimTime));
		}

		res = MoveResult.NoChange; // dont count previous flow as a swipe move

		// debug
		if (Input.GetKey ("space")) {
			int numMoves = Solve(board, 10);
			print ("Solved in " + numMoves + " moves");
		}

		// debug
		if( Input.GetKey ("p") ) {
			// encode and message with a string
			string boardCode = GetBoardStringEnc(board);
			FillBoardEnc(board, boardCode);

			// test board generation (set should run after this click)
			if( !generatingBoardSet ) {
				generatingBoardSet = true;
				StartCoroutine( GenerateBoardSet(2, 10, 15000, 150) );
			}
		}
	}

	public void ShowHelp() {
		StartCoroutine(AnimateHelp());
	}

	IEnumerator CompleteFastDelayed(float delayTime, int numStars) {
		yield return new WaitForSeconds(delayTime);
		SendMessage("CompleteFast",numStars);
	}

	/// <summary>
	/// Restores the board after the delay and stops the blink that started on failure.
	/// </summary>
	IEnumerator RefreshDelayed(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		Restore();
		refreshButton.SendMessage("StopBlink");
	}

	IEnumerator AnimateHelp () {
		MovementGuide.CrossFadeAlpha(0, 0, false);
		Finger.CrossFadeAlpha(0, 0, false);
		
		// Demo: copies of a blocker and a target are placed 2 units above cells (1,2) and (1,0)
		// and slide onto goal copies at (3,2) and (3,0). The blocker's slide is followed by the
		// wrong marker and the target's by the right marker.
		Transform blockerHelp = Instantiate(blocker);
		Transform targetHelp = Instantiate(target);
		Transform goalHelp1 = Instantiate(goal);
		Transform goalHelp2 = Instantiate(goal);
		Transform veil = Instantiate(helpVeil);
		Vector3 yOffset = new Vector3(0,2f,0);
		blockerHelp.position = GetPos(1,2) + yOffset;
		targetHelp.position = GetPos(1,0) + yOffset;
		goalHelp1.position = GetPos(3,2) + yOffset;
		goalHelp2.position = GetPos(3,0) + yOffset;

		Temporary t1 = blockerHelp.gameObject.AddComponent<Temporary>();
		Temporary t2 = targetHelp.gameObject.AddComponent<Temporary>();
		Temporary t3 = goalHelp1.gameObject.AddComponent<Temporary>();
		Temporary t4 = goalHelp2.gameObject.AddComponent<Temporary>();
		float helpTime = 6.0f;
		float helpAnimTime = 1.5f;
		t1.life = helpTime;
		t2.life = helpTime;
		t3.life = helpTime;
		t4.life = helpTime;
		
		Animate anim1 = blockerHelp.GetComponent<Animate>();
		Animate anim2 = targetHelp.GetComponent<Animate>();
		anim1.targetPos = GetPos(3,2)+yOffset;
		anim2.targetPos = GetPos(3,0)+yOffset;
		anim1.animationTime = helpAnimTime;
		anim2.animationTime = helpAnimTime;
		anim1.StartAnimation();
		// Each step waits helpAnimTime (1.5 s), so the target's slide starts after the blocker's
		// ends; the markers stay up for another 2.25 s.
		yield return new WaitForSeconds(helpAnimTime);
		helpWrong.CrossFadeAlpha(1.0f, 0.5f, false);
		anim2.StartAnimation();
		yield return new WaitForSeconds(helpAnimTime);
		helpRight.CrossFadeAlpha(1.0f, 0.5f, false);
		yield return new WaitForSeconds(helpAnimTime*1.5f);
		helpWrong.CrossFadeAlpha(0.0f, 0.5f, false);
		helpRight.CrossFadeAlpha(0.0f, 0.5f, false);

		
		// Ends with the same tutorial decision that Restore makes.
		if( currentBoardIndex[Player.currentDifficulty] < maxTutorialBoards && Player.currentDifficulty < maxTutorialDiff
           && !Player.timedMode ) {
            print("Tutorial Mode Started");
			StaticVars.tutorialMode = true;
			StartCoroutine(ShowNextMove(0));
			MovementGuide.CrossFadeAlpha(0.5f,2,false);
			Finger.CrossFadeAlpha(0.5f,2,false);
		} else {
            print("No Tutorial Mode on this board");
			StaticVars.tutorialMode = false;
			HideTutorial(0.25f);
		}
	}

	/// <summary>
	/// Polls each frame until the target's tween has run out, then spawns the completion effect on
	/// the goal cell.
	/// </summary>
	IEnumerator TriggerCompletion() {
		while( targetAnimTime > 0.0f ) {
			yield return null;
		}
		Instantiate(completion,GetPos(goalPosi,goalPosj),Quaternion.identity);
	}
	
	/// <summary>
	/// Because the mirrored copy is parented to the returned instance, destroying that instance, as
	/// ClearReps does, removes both.
	/// </summary>
	private Transform MakeInstance( Transform prefab, bool mirror ) {
		float boardY = transform.position.y + transform.localScale.y;
		Transform go = Instantiate(prefab);
		if( mirror ) {
			Transform go2 = Instantiate(prefab);
			go2.localScale = new Vector3(-1f*go2.localScale.x, -1f*go2.localScale.y, -1f*go2.localScale.z);
			// Reflects the copy's height around the top of the board: y' = boardY − (y − boardY).
			// The copy is parented to the original so it moves with it.
			go2.position = new Vector3(go2.position.x, boardY - (go2.position.y-boardY), go2.position.z);
			go2.parent = go;
		}
		return go; // dont return go2 even in mirror mode because only ONE is needed
	}

	private Piece[,] GenerateBoard( int boardX, int boardY, int numBarriers, int numBlockers, bool makeInstances ) {
		Piece[,] newBoard = new Piece[boardX,boardY];
		FillWithEmpty(newBoard);

        // Destroys the instances of pieces that fell into the goal on the previous board.
        ClearGoalList(true);

        goalPosi = Random.Range(1, boardX-1); //inclusive start, exclusive end? odd bahaviors with Random.Range compared to every other language
        goalPosj = Random.Range(1, boardY-1);
        // The target always starts at corner (0,0), and the goal goes in an interior cell, 1–3 on
        // each axis of a 5×5 grid.
        if (makeInstances)
        {
            newBoard[goalPosi, goalPosj] = new Goal(MakeInstance(goal, mirror));
            newBoard[0, 0] = new Target(MakeInstance(target, mirror));
        }
        else
        {
            newBoard[goalPosi, goalPosj] = new Goal();
            newBoard[0, 0] = new Target();
        }
		for( int n=0; n<numBarriers; n++ ) {
			int tries = 10;
			// Each piece gets up to 10 random draws to find an empty cell and is skipped if all of
			// them land on occupied cells, so a board can hold fewer pieces than requested.
			while( tries > 0 ) { // place barrier spot at random position, otherwise resample
				int rX = Random.Range(0,boardX);
				int rY = Random.Range(0,boardY);
				tries--;
				if( newBoard[rX,rY].IsEmpty() ) {
					tries = 0;
					if( makeInstances ) {
						newBoard[rX,rY] = new Barrier(MakeInstance(barrier, mirror));
					} else {
						newBoard[rX,rY] = new Barrier();
					}
				}
			}
		}
		for( int n=0; n<numBlockers; n++ ) {
			int tries = 10;
			while( tries > 0 ) { // place blockers spot at random position, otherwise resample
				int rX = Random.Range(0,boardX);
				int rY = Random.Range(0,boardY);
				tries--;
				if( newBoard[rX,rY].IsEmpty() ) {
					tries = 0;
					if( makeInstances ) {
						newBoard[rX,rY] = new Blocker(MakeInstance(blocker, mirror));
					} else {
						newBoard[rX,rY] = new Blocker();
					}
				}
			}
		}
		return newBoard;
	}

	/// <summary>
	/// Every cell must hold a Piece, because the slide, copy and print code uses members of every
	/// cell without null checks.
	/// </summary>
	private void FillWithEmpty( Piece[,] board ) {
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				board[i,j] = new Piece();
			}
		}
	}

	/// <summary>
	/// Destroys each cell's scene instance, mirror child included; the array keeps its Piece
	/// objects.
	/// </summary>
	private void ClearReps( Piece[,] board ) {
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				if( board[i,j].rep ) {
					Destroy(board[i,j].rep.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// With destroy false, the list is only emptied and the instances stay in the scene.
	/// </summary>
	private void ClearGoalList( bool destroy ) {
		if( destroy ) {
			foreach( Piece piece in goalPieceList ) {
				if( piece.rep ) {
					Destroy(piece.rep.gameObject);
				}
			}
		}
		goalPieceList.Clear();
	}

	/// <summary>
	/// Places each instance at its cell at once, with no tween.
	/// </summary>
	private void InitPrefabs() {
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				if( board[i,j].rep ) {
					board[i,j].rep.transform.position = GetPos(i,j);
				}
			}
		}
	}

	/// <summary>
	/// Duration is distance divided by animationSpeed; for example, 4 units at 8 per second takes
	/// 0.5 s. A rep already at its cell is left alone, and the method returns 0.
	/// </summary>
	private float AnimatePrefab( Transform rep, int i, int j ) {
		float animTime = 0.0f;
		Animate anim = rep.GetComponent<Animate>();
		Vector3 newPos = GetPos(i,j);
		Vector3 oldPos = rep.transform.position;
		if( newPos != oldPos ) {
			anim.targetPos = newPos;
			animTime = (newPos-oldPos).magnitude/animationSpeed;
			anim.animationTime = animTime;
			anim.StartAnimation();
		}
		return animTime;
	}

	private void AnimatePrefabs() {
		// Only slidable pieces are tweened. maxAnimTime ends as the longest duration, and the
		// piece whose text is "T" sets targetAnimTime.
		maxAnimTime = 0.0f;
		float animTime = 0.0f;
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				if (board[i,j].rep && board[i,j].slidable) {
					animTime = AnimatePrefab(board[i,j].rep, i, j);
					if( animTime > maxAnimTime ) {
						maxAnimTime = animTime;
					}
                    if (board[i, j].text == "T")
                    {
                        targetAnimTime = animTime;
                    }
				}
			}
		}
		// Pieces that left the grid through the goal tween to the goal cell, and the target among
		// them also gets the finish sound.
		foreach( Piece piece in goalPieceList ) {
			if( piece.rep ) {
				animTime = AnimatePrefab(piece.rep, goalPosi, goalPosj);
				if( animTime > maxAnimTime ) {
					maxAnimTime = animTime;
				}
                if (piece.text == "T")
                {
                    targetAnimTime = animTime;
                    Animate anim = piece.rep.GetComponent<Animate>();
                    anim.finishSound = targetFinishSound;
                }
			}
		}
	}

	private Vector3 GetPos (int i, int j) {
		// Centres the grid on the transform. For 5 cells the centre index is 2, so cell 0 sits two
		// piece widths to the negative side and cell 4 two widths to the positive side; the row
		// index j maps to z.
		float cvi = 0.5f*board.GetLength(0)-0.5f;
		float cvj = 0.5f*board.GetLength(1)-0.5f;
		Vector3 offset = new Vector3((i-cvi)*pieceWidth, boardHeightOffset, (j-cvj)*pieceHeight);
		return transform.position + offset;
	}

	/// <summary>
	/// Logs one line per row, built from each piece's text.
	/// </summary>
	private void Print(Piece[,] board) { // debug helper function
		string str = string.Empty;
		for( int j=0; j<board.GetLength(1); j++ ) {
			string strRow = string.Empty;
			for( int i=0; i<board.GetLength(0); i++ ) {
				strRow += board[i,j].text;
			}
			str += strRow + "\n";
		}
		print(str);
	}

	private void HideTutorial( float time ) {
		MovementGuide.CrossFadeAlpha(0, time, false);
		Finger.CrossFadeAlpha(0, time, false);
	}

	IEnumerator ShowNextMove( float pauseTime ) {
		yield return new WaitForSeconds(pauseTime);
		// Solves the live grid with the maxMoves cap. A result below the cap means a solution
		// exists, and solveSequence[0] is its first move.
		int movesLeft = Solve(board,maxMoves);
		print ("Solved for " + movesLeft + " moves left"); // minmoves should be 3 for this to work to help user understand tutorial (at end of tutorial you have solved for 1 move left)
		if( movesLeft < maxMoves && solveSequence.Count > 0 ) {
			// The guide sprite is chosen by using the MoveDirection value as an index.
			MovementGuide.sprite = movements[(int)solveSequence[0]];
			Animate anim = Finger.GetComponent<Animate>();
			Vector3 horMove = new Vector3(50,0,0);
			Vector3 verMove = new Vector3(0,50,0);
			// Stops any running finger swipe, so the new one starts from its own starting point.
			if( anim.IsAnimating() ) {
				anim.StopAnimation();
			}
			// The finger starts 50 units behind fingerHome and animates to 50 units ahead in the
			// move's direction; for Left, it runs from +50 to −50 on x.
			switch (solveSequence[0]) {
			case MoveDirection.Left:
				Finger.rectTransform.localPosition = fingerHome+horMove;
				anim.targetPos = fingerHome-horMove;
				break;
			case MoveDirection.Right:
				Finger.rectTransform.localPosition = fingerHome-horMove;
				anim.targetPos = fingerHome+horMove;
				break;
			case MoveDirection.Up:
				Finger.rectTransform.localPosition = fingerHome-verMove;
				anim.targetPos = fingerHome+verMove;
				break;
			case MoveDirection.Down:
				Finger.rectTransform.localPosition = fingerHome+verMove;
				anim.targetPos = fingerHome-verMove;
				break;
			}
			anim.StartAnimation();
		}
	}

	private MoveResult SlideLeftRight( Piece[,] board, int dir ) {
		MoveResult res = MoveResult.Standard;

		bool isMoved = false;

		// move every slidable piece
		for( int j=0; j<board.GetLength (1); j++ ) {
			// Each row is scanned starting next to the destination edge, so pieces nearer that
			// edge move before those behind them. With dir −1, bx runs from 1 to 4; with dir +1,
			// it runs from 3 to 0; the edge column itself is never the moving cell.
			for( int i=1; i<board.GetLength (0); i++ ) {
				int bx;
				if( dir > 0 ) {
					bx = board.GetLength(0)-1-i;
				} else {
					bx = i;
				}
				if( board[bx,j].slidable ) {
					int newx = bx;
					// Walks from the neighbouring cell towards the edge. A goal cell ends the walk
					// on the goal itself, so the piece drops in; a solid cell leaves the piece one
					// step short of it; with neither, the piece reaches the edge. For example,
					// sliding left with the piece at x=3 and a solid cell at x=1 gives newx=2.
					for( int k=i-1; k>=0; k-- ) { // go backwards
						int ax;
						if( dir > 0 ) {
							ax = board.GetLength(0)-1-k;
						} else {
							ax = k;
						}
						newx = ax;
						if( board[ax,j].goal ) {
							break;
						} else {
							if( board[ax,j].solid ) {
								newx = ax-dir; // move back 1 if there's something in the way
								break;
							}
						}
					}
					if( newx != bx ) {
						MoveResult movRes = MovePiece(board,bx,j,newx,j);
						// The combined result is Fail if any piece failed, else Win if any piece
						// won, else Standard.
						if( res != MoveResult.Fail ) { // if one piece doesn't fall off and win, still continue darn it
							if( res != MoveResult.Win || movRes == MoveResult.Fail ) {
								res = movRes; // once failed it stays failed
							}
						}
						isMoved = true;
					}
				}
			}
		}

		// If no piece moved, the result is NoChange, which Update ignores and Solve does not
		// queue.
		if( !isMoved ) {
			res = MoveResult.NoChange;
		}

		return res;
	}

	private MoveResult SlideUpDown( Piece[,] board, int dir ) {
		MoveResult res = MoveResult.Standard;
		
		bool isMoved = false;
		
		// move every slidable piece
		for( int i=0; i<board.GetLength (0); i++ ) {
			for( int j=1; j<board.GetLength (1); j++ ) {
				int by;
				if( dir > 0 ) {
					by = board.GetLength(1)-1-j;
				} else {
					by = j;
				}
				if( board[i,by].slidable ) {
					int newy = by;
					for( int k=j-1; k>=0; k-- ) { // go backwards
						int ay;
						if( dir > 0 ) {
							ay = board.GetLength(1)-1-k;
						} else {
							ay = k;
						}
						newy = ay;
						if( board[i,ay].goal ) {
							break;
						} else {
							if( board[i,ay].solid ) {
								newy = ay-dir;
								break;
							}
						}
					}
					if( newy != by ) {
						MoveResult movRes = MovePiece(board,i,by,i,newy);
						
						if( res != MoveResult.Fail ) { // if one piece doesn't fall off and win, still continue darn it
							if( res != MoveResult.Win || movRes == MoveResult.Fail ) {
								res = movRes; // once failed it stays failed
							}
						}
						isMoved = true;
					}
				}
			}
		}

		if( !isMoved ) {
			res = MoveResult.NoChange;
		}
		
		return res;
	}

	/// <summary>
	/// A piece entering the goal leaves the grid without replacing the goal cell. A target gives
	/// Win and anything else gives Fail, and the piece joins goalPieceList for animation; in every
	/// case the source cell becomes empty.
	/// </summary>
	private MoveResult MovePiece( Piece[,] board, int i0, int j0, int i1, int j1 ) {
		MoveResult res = MoveResult.Standard;
		if( !board[i1,j1].goal ) {
			board[i1,j1] = board[i0,j0];
		}
		else {
			if(board[i0,j0].target) {
				res = MoveResult.Win;
			}else {
				res = MoveResult.Fail;
			}
            goalPieceList.Add(board[i0, j0]);
		}
		board[i0,j0] = new Piece();
		return res;
	}

	/// <summary>
	/// Builds a fresh array on each call. copyReps chooses Piece.Copy over CopyNoRep, and the
	/// solver always asks for CopyNoRep.
	/// </summary>
	private Piece[,] CopyBoard( Piece[,] board, bool copyReps ) {
		Piece[,] newBoard = new Piece[board.GetLength(0),board.GetLength(1)];
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength (0); i++ ) {
				if( copyReps ) {
					newBoard[i,j] = board[i,j].Copy();
				} else {
					newBoard[i,j] = board[i,j].CopyNoRep();
				}
			}
		}
		return newBoard;
	}

	/// <summary>
	/// With copyReps, each cell is copied across unchanged; otherwise each piece's Mirror is called
	/// with the matching cell of newBoard.
	/// </summary>
	private void MirrorBoard( Piece[,] board, Piece[,] newBoard, bool copyReps ) {
		int w = board.GetLength (0);
		// mirror right side board arrangement to the horizontally flipped left side board arrangement
		for( int j=0, h=board.GetLength(1); j<h; j++ ) {
			for( int i=0; i<w; i++ ) {
				if( copyReps ) {
					newBoard[i,j] = board[i,j].Copy();
				} else {
					board[i,j].Mirror(newBoard[i,j]);
				}
			}
		}
	}

	// returns the minimum number of moves to win, or maxMoves if no solution is found in less than maxMoves
	private int Solve( Piece[,] board, int maxMoves ) {
		moveQueue = new Queue<Move>();
		// Breadth-first search. States come out in order of move count, so the first winning slide
		// gives the minimum. A state's numMoves is its depth, children are queued only while that
		// depth is below maxMoves, and slides ending in Fail or NoChange are dropped.
		Move newMove = new Move(board,0);
		moveQueue.Enqueue(newMove);
		bool success = false;
		int minMoves = 0;
		int numMoves = 0;
		MoveDirection prevMove = MoveDirection.None;
		while( !success && moveQueue.Count > 0 && numMoves < maxMoves ) {
			newMove = moveQueue.Dequeue();
			numMoves = newMove.numMoves+1;
			if ( newMove.moveSequence.Count > 0 ) {
				prevMove = newMove.moveSequence[newMove.moveSequence.Count-1];
			}

			// After a horizontal move only vertical slides are tried, and after a vertical move
			// only horizontal ones, so the root tries all four directions and every later state
			// tries two.
			if( prevMove != MoveDirection.Left && prevMove != MoveDirection.Right ) {
				// slide right
				Piece[,] rightBoard = CopyBoard(newMove.board,false);
				MoveResult resR = SlideLeftRight(rightBoard, 1);
				if( resR == MoveResult.Standard && numMoves < maxMoves ) {
					Move newMoveR = new Move(rightBoard,numMoves,newMove.moveSequence);
					newMoveR.moveSequence.Add(MoveDirection.Right);
					moveQueue.Enqueue(newMoveR);
				} else if( resR == MoveResult.Win ) {
					newMove.moveSequence.Add(MoveDirection.Right);
					success = true;
					// continue with success set ends the loop, leaving newMove as the winning
					// parent with the final direction added to its sequence.
					continue;
				}
				// slide left
				Piece[,] leftBoard = CopyBoard(newMove.board,false);
				MoveResult resL = SlideLeftRight(leftBoard, -1);
				if( resL == MoveResult.Standard && numMoves < maxMoves ) {
					Move newMoveL = new Move(leftBoard,numMoves,newMove.moveSequence);
					newMoveL.moveSequence.Add(MoveDirection.Left);
					moveQueue.Enqueue(newMoveL);
				} else if( resL == MoveResult.Win ) {
					newMove.moveSequence.Add(MoveDirection.Left);
					success = true;
					continue;
				}
			}
			if( prevMove != MoveDirection.Up && prevMove != MoveDirection.Down ) {
				// slide up
				Piece[,] upBoard = CopyBoard(newMove.board,false);
				MoveResult resU = SlideUpDown(upBoard, 1);
				if( resU == MoveResult.Standard && numMoves < maxMoves ) {
					Move newMoveU = new Move(upBoard,numMoves,newMove.moveSequence);
					newMoveU.moveSequence.Add(MoveDirection.Up);
					moveQueue.Enqueue(newMoveU);
				} else if ( resU == MoveResult.Win ) {
					newMove.moveSequence.Add(MoveDirection.Up);
					success = true;
					continue;
				}
				// slide down
				Piece[,] downBoard = CopyBoard(newMove.board,false);
				MoveResult resD = SlideUpDown(downBoard, -1);
				if( resD == MoveResult.Standard && numMoves < maxMoves ) {
					Move newMoveD = new Move(downBoard,numMoves,newMove.moveSequence);
					newMoveD.moveSequence.Add(MoveDirection.Down);
					moveQueue.Enqueue(newMoveD);
				} else if( resD == MoveResult.Win ) {
					newMove.moveSequence.Add(MoveDirection.Down);
					success = true;
					continue;
				}
			}
		}
		// For example, a win found while expanding a depth-2 state returns 3. With no win, the cap
		// itself is returned, which callers read as unsolved.
		if( success ) {
			solveSequence = newMove.moveSequence;
			minMoves = numMoves;
		} else {
			minMoves = maxMoves;
		}
		return minMoves;
	}

	/// <summary>
	/// Concatenates each piece's text row by row with i varying fastest, the same order FillBoard
	/// reads; GenerateBoardSet uses the result as a unique key.
	/// </summary>
	public string GetBoardString( Piece[,] board ) {
		string str = string.Empty;
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				str += board[i,j].text;
			}
		}
		return str;
	}

	public string GetBoardStringEnc( Piece[,] board ) {
		string str = string.Empty;
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				str += board[i,j].bin;
			}
		}
		// add extra zeros to make it exactly divisible by 8 (to get Base64 string)
		str += "00000";
		// For the 5×5 grid with the 3-character codes that FillBoardEnc reads, 75 bits plus 5 make
		// 80, giving 10 bytes and a 16-character Base64 string.
		int numBytes = (str.Length/8);
		byte[] bytes = new byte[numBytes];
		for( int i = 0; i < numBytes; ++i) {
			bytes[i] = System.Convert.ToByte(str.Substring(8 * i, 8), 2);
		}
		
		return System.Convert.ToBase64String (bytes);
	}

	public void FillBoardEnc( Piece[,] board, string boardCode ) {
		// Expands each byte back to 8 binary digits, restoring the leading zeros that
		// Convert.ToString drops; for example, 5 becomes "00000101".
		byte[] bytes = System.Convert.FromBase64String(boardCode);
		string str = string.Empty;
		foreach( byte b in bytes ) {
			str += System.Convert.ToString(b, 2).PadLeft(8, '0');
		}
		// Each cell is the piece whose 3-bit bin code stands at its place, in GetBoardString's order.
		Piece[] kinds = { new Piece(), new Barrier(), new Blocker(), new Goal(), new Target() };
		string code = string.Empty;
		// Cells read 3 bits each from the start of the string, so the trailing padding bits are
		// never read.
		for( int n=0; n<board.Length; n++ ) {
			foreach( Piece kind in kinds ) {
				if( kind.bin == str.Substring(3*n, 3) ) {
					code += kind.text;
				}
			}
		}
		FillBoard(board, code);
	}

	public void FillBoard( Piece[,] board, string boardCode ) {
		for( int j=0; j<board.GetLength(1); j++ ) {
			for( int i=0; i<board.GetLength(0); i++ ) {
				// Cell (i, j) reads character i + j×width; for example, (2,1) on a 5-wide board
				// reads index 7. Characters outside the five cases leave the cell as it was, and
				// every non-empty piece gets new scene instances.
				switch( boardCode[i+j*board.GetLength(0)] ) {
				case '0':
					board[i,j] = new Piece();
					break;
				case 'S':
                    board[i, j] = new Blocker(MakeInstance(blocker, mirror));
					break;
				case 'G':
					board[i,j] = new Goal(MakeInstance(goal, mirror));
					// Records where the goal is, for the goal tween and the completion effect.
					goalPosi = i;
					goalPosj = j;
					break;
				case 'B':
                    board[i, j] = new Barrier(MakeInstance(barrier, mirror));
					break;
				case 'T':
                    board[i, j] = new Target(MakeInstance(target, mirror));
					break;
				}
			}
		}
	}

	public IEnumerator GenerateBoardSet( int minGenMoves, int maxGenMoves, int numGenerations, int numBoardsPerLevel ) {
        // One bucket per solution length, keyed by board string so that duplicate boards are
        // rejected.
        Dictionary<int, Dictionary<string, int>> boardDict = new Dictionary<int,Dictionary<string,int>>();
        for (int i = minGenMoves; i <= maxGenMoves; i++)
        {
            boardDict.Add(i, new Dictionary<string, int>());
        }
        int boardsGenerated = 0;
        // Loops until numGenerations boards have been accepted in total across all lengths,
        // yielding one frame per attempt; boards that are unsolved or out of range are discarded.
        while (boardsGenerated < numGenerations) {
			Piece[,] newBoard = GenerateBoard(boardSizeX, boardSizeY, Random.Range(2,5), Random.Range(2,5), false);
            // The cap of maxGenMoves+1 makes unsolved boards fail the range test.
            int boardMoves = Solve(CopyBoard(newBoard, false), maxGenMoves+1);
            string code = GetBoardString(newBoard);
            if (boardMoves >= minGenMoves && boardMoves <= maxGenMoves && !boardDict[boardMoves].ContainsKey(code)) {
                boardDict[boardMoves].Add(code, 0);
				boardsGenerated++;
				if( boardsGenerated % 200 == 0 ) {
					for (int n = minGenMoves; n <= maxGenMoves; n++) {
						print ("Completed " + boardDict[n].Count + "/" + numGenerations + " boards for " + n + " moves");
					}
				}
            }
			yield return null;
		}
		print("*** Completed all generated boards ***");
        for (int n = minGenMoves; n <= maxGenMoves; n++)
        {
            print("Completed " + boardDict[n].Count + "/" + numGenerations + " boards for " + n + " moves");
        }

		int maxTries = 6;
		int tries = 0;
        // fill boardSet with random selections of each move list (from boardDict)
        boardSet = new ArrayList[levelRanges.Length];
        for (int n = 0; n < levelRanges.Length; n++)
        {
            boardSet[n] = new ArrayList();
            for (int i = 0; i < numBoardsPerLevel; i++)
            {
                // The level's range end is inclusive here, hence end+1 for int Random.Range; level
                // 6, for example, draws 8, 9 or 10.
                int ind = Random.Range(levelRanges[n].start, levelRanges[n].end + 1);
                tries = 0;
                // Up to 6 redraws are made when the drawn bucket is empty. If all of them fail,
                // the slot is skipped and the level ends up with fewer boards.
                while (boardDict[ind].Count < 1 && tries < maxTries) {
					ind = Random.Range(levelRanges[n].start, levelRanges[n].end + 1);
					tries++;
				}
				if( tries < maxTries ) {
					BoardPair pair = new BoardPair();
					// Takes the bucket's first entry and removes it, so no board appears twice
					// anywhere in the set.
					Dictionary<string,int>.Enumerator iter = boardDict[ind].GetEnumerator();
					iter.MoveNext();
					pair.boardString = iter.Current.Key;
					pair.boardMoves = ind;
					boardSet[n].Add(pair);
					boardDict[ind].Remove(pair.boardString);
				}
            }
        }

		print ("*** Completed board set ***");
		for( int i=0; i<boardSet.Length; i++ ) {
			print ("Completed " + boardSet[i].Count + "/" + numBoardsPerLevel + " boards for level " + i);
		}
		WriteBoardSet();
		print ("Done writing all generated boards");
		generatingBoardSet = false;
	}

    /// <summary>
    /// Overwrites the data file with the whole boardSet using BinaryFormatter, the format
    /// ReadBoardSet expects.
    /// </summary>
    public void WriteBoardSet()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        using (Stream stream = File.Open("Assets/Data/boards.txt", FileMode.Create))
        {
			print("Writing boards");
            binaryFormatter.Serialize(stream, boardSet);
        }
    }

    public void ReadBoardSet()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();

        // need to use registered bundle files for android build
        byte[] bytes = boardFile.bytes;

        // Deserializes the set from the assigned TextAsset's bytes rather than from a file path.
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            boardSet = (ArrayList[])binaryFormatter.Deserialize(stream);
        }
        // Creates one empty completion list per difficulty; Load then appends one entry per board.
        boardSetCompletion = new ArrayList[boardSet.Length];

        for (int i = 0; i < boardSet.Length; i++)
        {
            boardSetCompletion[i] = new ArrayList();
        }
    }
	
	/// <summary>
	/// int.Parse throws on a string that is not a number. For example, "4" asks for a board whose
	/// minimum is 4 or 5, and it also changes ShowNextMove's search cap.
	/// </summary>
	public void SetMoves ( string numMovesStr ) { // this is also used solely by timer board
		int numMoves = int.Parse(numMovesStr);
		minMoves = numMoves;
		maxMoves = numMoves+1;
		StartCoroutine( NewBoard(0.0f, minMoves, maxMoves) );
	}

	/// <summary>
	/// Entries are assigned in place without construction, which works because Range is a value
	/// type. Seven entries are set, so numDifficultyLevels must be at least 7; neighbouring ranges
	/// share their end move counts.
	/// </summary>
	private void FillDifficultyRanges() {
		levelRanges = new Range[Player.numDifficultyLevels];
		levelRanges[0].start = 2;
		levelRanges[0].end = 3;
		levelRanges[1].start = 3;
		levelRanges[1].end = 4;
		levelRanges[2].start = 4;
		levelRanges[2].end = 5;
		levelRanges[3].start = 5;
		levelRanges[3].end = 6;
		levelRanges[4].start = 6;
		levelRanges[4].end = 7;
		levelRanges[5].start = 7;
		levelRanges[5].end = 8;
		levelRanges[6].start = 8;
		levelRanges[6].end = 10;
	}
	
	/// <summary>
	/// Restarts the timed sequence at its first entry, a 2-move board.
	/// </summary>
	public void SetTimerBoard () { // individual function used to set timer board
		timedModeIter = 0;
        StartCoroutine(NewBoard(0.0f, timerMoves[timedModeIter], timerMoves[timedModeIter]));
	}

    /// <summary>
    /// Reloads the stored board for Player.currentDifficulty.
    /// </summary>
    public void SetBoardDifficulty(string lvl)
    {
        LoadBoard();
    }
}
