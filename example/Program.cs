// The start: it does the engine's part for the game's scripts. It builds the scene in code, wires
// every field, loads it, and runs the player loop from typed commands (see README.md), printing
// what the screen shows after each.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps every object the constructor builds and wires, so that Show and the tests can read what
/// the player sees without searching the scene.
/// </summary>
public class Game {
	/// <summary>
	/// These are the labels of the seven difficulty buttons, in button order. Show uses one index i
	/// for levelNames, levelButtons, the lock icons and Player.starsDifficulty, so all four must
	/// keep the same length and order.
	/// </summary>
	public static readonly string[] levelNames = { "Beginner", "Easy", "Normal", "Hard", "Expert", "Extreme", "Master" };
	public GameObject board;
	public GameBoard gameBoard;
	public Player player;
	public Text moves, perfect, levelId, starCount, timer, timedStars, newLevel, multiplier;
	public Image guide, finger, helpRight, helpWrong;
	public Image[] boardStars = new Image[3];
	public Button refreshButton;
	public Button[] levelButtons = new Button[7];
	public EventSystem eventSystem;
	public RectTransform panel;
	public GUIText title;

	/// <summary>
	/// Builds the scene in dependency order. The canvas UI and the prefabs come first, then the
	/// board object, whose components take references to both. boardFile is the path GameBoard
	/// later reads its board set from.
	/// </summary>
	public Game( string boardFile ) {
		// Every object below is created between BeginLoad and EndLoad, so all fields are wired
		// before EndLoad is reached.
		Engine.BeginLoad();
		Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
		eventSystem = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
		// The title starts at size 40. The FontScalar added with it rescales that by screen width,
		// which J17 sees as 56.
		title = new GameObject("Title", typeof(GUIText), typeof(FontScalar)).GetComponent<GUIText>();
		title.fontSize = 40;

		Transform scorePanel = UI<Image>("ScorePanel", canvas).transform;
		moves = UI<Text>("Moves", scorePanel);
		perfect = UI<Text>("Perfect", scorePanel);
		levelId = UI<Text>("LevelID", scorePanel);
		starCount = UI<Text>("StarCount", scorePanel);
		for( int i = 0; i < boardStars.Length; i++ ) {
			boardStars[i] = UI<Image>("Star" + (i + 1), scorePanel);
		}
		Image timedPanel = UI<Image>("TimedModePanel", canvas);
		// The timed panel stays hidden until timed mode starts. Show prints the timed line only
		// while this panel is active.
		timedPanel.gameObject.SetActive(false);
		timer = UI<Text>("TimedTime", timedPanel.transform);
		timedStars = UI<Text>("TimedStars", timedPanel.transform);
		newLevel = UI<Text>("NewLevel", canvas);
		multiplier = UI<Text>("StarsMultiplier", canvas);
		Text failText = UI<Text>("FailText", canvas);
		helpRight = UI<Image>("HelpRight", canvas);
		helpWrong = UI<Image>("HelpWrong", canvas);
		guide = UI<Image>("MovementGuide", canvas);
		finger = UI<Image>("Finger", canvas);
		// With twoD set, Settle ignores this animation, so the finger's hint motion never keeps
		// the loop waiting.
		finger.gameObject.AddComponent<Animate>().twoD = true;
		refreshButton = UI<Button>("Refresh", canvas);
		// Show reports the refresh button as blinking whenever the alpha of its normal colour
		// drops below 1.
		refreshButton.gameObject.AddComponent<Blinker>();
		Button helpButton = UI<Button>("Help", canvas);
		helpButton.gameObject.AddComponent<Blinker>();
		Image musicIcon = UI<Image>("MusicIcon", canvas);
		Transform navigation = UI<Image>("NavigationPanel", canvas).transform;
		GameObject previous = UI<Button>("Button_previous", navigation).gameObject;
		GameObject next = UI<Button>("Button_next", navigation).gameObject;

		// The side panel is 400 by 720 and starts at x = -200. J12 treats any x greater than -200
		// as the panel having moved open.
		panel = UI<Image>("SidePanel", canvas).rectTransform;
		panel.rect = new Rect(0, 0, 400, 720);
		panel.position = new Vector3(-200, 360, 0);
		Image[] bars = new Image[7], bars2 = new Image[7];
		Transform[] locks = new Transform[7];
		for( int i = 0; i < 7; i++ ) {
			// The first button is named plain "Button" and the rest "Button 1" to "Button 6". J12
			// checks the selection after opening the panel by the name "Button".
			levelButtons[i] = UI<Button>(i == 0 ? "Button" : "Button " + i, panel);
			bars[i] = UI<Image>("Progress", levelButtons[i].transform);
			bars2[i] = UI<Image>("Progress2", levelButtons[i].transform);
			locks[i] = UI<Image>("Lock", levelButtons[i].transform).transform;
			UI<Text>("Label", levelButtons[i].transform).text = levelNames[i];
		}

		Transform goal = Prefab("Goal", typeof(Animate));
		Transform target = Prefab("Target", typeof(Animate));
		Transform barrier = Prefab("Barrier", typeof(Animate));
		Transform blocker = Prefab("Blocker", typeof(Animate));
		Transform effect = Prefab("CompletionEffect", typeof(Temporary));
		effect.GetComponent<Temporary>().life = 2f;
		Transform veil = Prefab("HelpVeil", typeof(Temporary));
		veil.GetComponent<Temporary>().life = 6f;
		// The star prefab starts disabled because Show and the tests count enabled GUITextures as
		// completion stars. An enabled prefab would add one to every count.
		Transform star = Prefab("Star", typeof(GUITexture));
		star.GetComponent<GUITexture>().enabled = false;

		// All game scripts sit on this one object, so one SendMessage from Run reaches every one
		// of them.
		board = new GameObject("Board", typeof(AudioSource), typeof(Player), typeof(GameBoard), typeof(Completion), typeof(GUIControl), typeof(AndroidNativeManager));
		board.transform.localScale = new Vector3(6f, 0.2f, 6f);
		// J13 checks this music source's isPlaying when music is toggled.
		board.GetComponent<AudioSource>().clip = new AudioClip { name = "music" };

		player = board.GetComponent<Player>();
		player.diffLockIcons = locks;
		player.starsText = starCount.transform;
		player.currentDiffSprite = Asset<Sprite>("current");
		player.lockSprite = Asset<Sprite>("lock");
		player.starSprite = Asset<Sprite>("level star");
		player.progressBars = bars;
		player.progressBars2 = bars2;
		player.musicIcon = musicIcon;
		player.musicOn = Asset<Sprite>("music on");
		player.musicOff = Asset<Sprite>("music off");
		player.diffText = newLevel;
		player.timedModePanel = timedPanel.gameObject;
		player.scorePanel = scorePanel.gameObject;
		player.navigationPanel = navigation.gameObject;
		player.timedModeText = timer;
		player.timedModeStarsText = timedStars;

		gameBoard = board.GetComponent<GameBoard>();
		gameBoard.goal = goal;
		gameBoard.target = target;
		gameBoard.barrier = barrier;
		gameBoard.blocker = blocker;
		gameBoard.completion = effect;
		gameBoard.skin = Asset<GUISkin>("skin");
		gameBoard.movesText = moves;
		gameBoard.movesTargetText = perfect;
		gameBoard.targetFinishSound = Asset<AudioClip>("target finish");
		gameBoard.helpVeil = veil;
		gameBoard.helpRight = helpRight;
		gameBoard.helpWrong = helpWrong;
		gameBoard.MovementGuide = guide;
		// The order is left, right, up, down. The hint shown in the guide is one of these sprites,
		// and Show prints it by name.
		gameBoard.movements = new[] { Asset<Sprite>("left"), Asset<Sprite>("right"), Asset<Sprite>("up"), Asset<Sprite>("down") };
		gameBoard.Finger = finger;
		// The boards are read from the path given to the constructor, relative to the working
		// directory.
		gameBoard.boardFile = new TextAsset { name = "boards", path = boardFile };
		gameBoard.refreshButton = refreshButton.gameObject;
		gameBoard.starDisplay = boardStars;
		gameBoard.starSprite = Asset<Sprite>("star");
		gameBoard.starMissingSprite = Asset<Sprite>("missing star");
		gameBoard.ID_Text = levelId;

		Completion completion = board.GetComponent<Completion>();
		completion.star = star;
		completion.winSound = Asset<AudioClip>("win");
		completion.loseSound = Asset<AudioClip>("lose");
		completion.starCheckSound = Asset<AudioClip>("star check");
		completion.failText = failText;
		completion.starsText = multiplier;

		GUIControl gui = board.GetComponent<GUIControl>();
		gui.panel = panel;
		gui.canvas = canvas.GetComponent<Canvas>();
		gui.myEventSystem = eventSystem;
		gui.helpButton = helpButton.gameObject;
		gui.myButton = new[] { previous, next };
		board.GetComponent<AndroidNativeManager>().defaulttexture = Asset<Texture>("default avatar");
		Engine.EndLoad();
	}

	/// <summary>
	/// Every UI element gets a RectTransform plus component T, and is parented under the given
	/// transform. Scripts and tests look many of these up by name, for example "Help" and
	/// "HelpWrong".
	/// </summary>
	static T UI<T>( string name, Transform parent ) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
		go.transform.parent = parent;
		return go.GetComponent<T>();
	}
	/// <summary>
	/// The returned transform is what the board and completion fields hold as their prefab.
	/// Engine.MakePrefab is called only after the height is set.
	/// </summary>
	static Transform Prefab( string name, Type script ) {
		GameObject go = new GameObject(name, script);
		go.transform.position = new Vector3(0, 1, 0); // at the height a piece stands on the board
		Engine.MakePrefab(go);
		return go.transform;
	}
	/// <summary>
	/// Makes an empty object of type T that carries only a name. Assets are told apart by that
	/// name, as in a lock icon whose sprite.name is "lock".
	/// </summary>
	static T Asset<T>( string name ) where T : UnityEngine.Object, new() {
		return new T { name = name };
	}

	// One typed command: a key, a swipe, a message to the board object, or game time passing.
	public void Run( string line ) {
		// RemoveEmptyEntries keeps repeated spaces from producing empty words. A blank line
		// becomes "" and falls to the usage text.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch( word.Length == 0 ? "" : word[0] ) {
		// The key is held for exactly one frame and then cleared, so the scripts read it as a
		// single press.
		case "left": case "right": case "up": case "down": case "space": case "p": case "escape":
			Input.keys.Add(word[0]);
			Frames(1);
			Input.keys.Clear();
			break;
		case "submit":
			Input.buttonsDown.Add("Submit");
			Frames(1);
			Input.buttonsDown.Clear();
			break;
		case "swipe":
			Swipe(word[1]);
			break;
		case "send":
			// Only word[2] is passed as the argument, as a string; any further words are dropped.
			// For example, "send SetMoves 4" passes "4".
			if( word.Length > 2 ) {
				board.SendMessage(word[1], word[2]);
			} else {
				board.SendMessage(word[1]);
			}
			break;
		case "wait":
			// Seconds are turned into whole frames by dividing by Engine.frameTime and truncating.
			// With a frame time of 0.05, "wait 0.12" would run 2 frames.
			Frames((int)(float.Parse(word[1]) / Engine.frameTime));
			break;
		case "quit":
			// Quit and the usage text both return before Settle, so no frames run for them.
			Engine.quit = true;
			return;
		default:
			Console.WriteLine("Commands: left right up down, swipe left|right|up|down|edge, submit, escape, space, p, send NAME [ARG], wait SECONDS, quit");
			return;
		}
		// Every frame-running command ends here, so the following Show sees the pieces at rest.
		Settle();
	}

	// A swipe across a fifth of the screen from its middle; "edge" is a right swipe from the left edge.
	void Swipe( string direction ) {
		// For example, on a screen 1000 wide a left swipe goes from x 500 to 300, and "edge"
		// starts at x 10. Any word other than left, up or down swipes right.
		Vector2 from = new Vector2(Screen.width * (direction == "edge" ? 0.01f : 0.5f), Screen.height * 0.5f);
		float d = Screen.width * 0.2f;
		Vector2 to = direction == "left" ? new Vector2(from.x - d, from.y) : direction == "up" ? new Vector2(from.x, from.y + d)
			: direction == "down" ? new Vector2(from.x, from.y - d) : new Vector2(from.x + d, from.y);
		// Began, Moved and Ended each get a frame of their own, with only that touch present.
		Touch(from, TouchPhase.Began);
		Touch(to, TouchPhase.Moved);
		Touch(to, TouchPhase.Ended);
	}
	void Touch( Vector2 position, TouchPhase phase ) {
		Input.touches.Add(new Touch { position = position, phase = phase });
		Frames(1);
		Input.touches.Clear();
	}

	/// <summary>
	/// Stops early once Engine.quit is set, so waits after a quit do nothing.
	/// </summary>
	public static void Frames( int count ) {
		for( int n = 0; n < count && !Engine.quit; n++ ) {
			Engine.Frame();
		}
	}
	// Runs on until the pieces have stopped.
	public void Settle() {
		// Ends after three frames in a row with no 3D Animate moving, or after 600 frames. If
		// motion stops on frame 10, frames 10, 11 and 12 count as still and the loop ends.
		// Screen-space (twoD) animations are never waited for.
		for( int still = 0, n = 0; still < 3 && n < 600; n++ ) {
			Frames(1);
			still = Array.Exists(UnityEngine.Object.FindObjectsOfType<Animate>(), a => !a.twoD && a.IsAnimating()) ? 0 : still + 1;
		}
	}

	public Piece[,] Board() {
		// Reads GameBoard's private static field "board" by reflection; GetValue(null) works
		// because the field is static. Renaming that field breaks this method and every test that
		// uses it.
		return (Piece[,])typeof(GameBoard).GetField("board", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// What the screen shows, the board in GameBoard's own print order.
	public string Show() {
		StringBuilder s = new StringBuilder();
		// GetBoardString yields the cells row by row. The first 25 characters are cut into five
		// rows of five.
		string code = gameBoard.GetBoardString(Board());
		for( int j = 0; j < 5; j++ ) {
			s.AppendLine(code.Substring(5 * j, 5));
		}
		s.Append(moves.text + " | " + perfect.text + " | " + levelId.text + " | Stars: " + starCount.text);
		// Board stars are counted by comparing each image's sprite to the very starSprite object.
		s.AppendLine(" | Board stars: " + Array.FindAll(boardStars, i => i.sprite == gameBoard.starSprite).Length + "/3");
		int shown = Array.FindAll(UnityEngine.Object.FindObjectsOfType<GUITexture>(), g => g.enabled).Length;
		if( shown > 0 ) {
			s.AppendLine("Completion: " + shown + " star(s)" + (multiplier.canvasRenderer.GetAlpha() > 0 ? " " + multiplier.text : ""));
		}
		if( helpWrong.canvasRenderer.GetAlpha() > 0 || helpRight.canvasRenderer.GetAlpha() > 0 ) {
			s.AppendLine("Help: " + (helpWrong.canvasRenderer.GetAlpha() > 0 ? "wrong " : "") + (helpRight.canvasRenderer.GetAlpha() > 0 ? "right" : ""));
		}
		if( guide.canvasRenderer.GetAlpha() > 0 ) {
			s.AppendLine("Hint: " + guide.sprite);
		}
		if( player.timedModePanel.activeSelf ) {
			s.AppendLine("Timed: " + timer.text + " s left, stars " + timedStars.text);
		}
		if( newLevel.canvasRenderer.GetAlpha() > 0 ) {
			s.AppendLine(newLevel.text);
		}
		if( refreshButton.colors.normalColor.a < 1 ) {
			s.AppendLine("Refresh button blinking");
		}
		s.Append("Levels:");
		for( int i = 0; i < 7; i++ ) {
			Image lockIcon = player.diffLockIcons[i].GetComponent<Image>();
			// The current difficulty's button has a normal colour red of exactly 1 and is marked
			// with "*". J7 shows the others at 0.6.
			s.Append(" " + levelNames[i] + (levelButtons[i].colors.normalColor.r == 1f ? "*" : "") + " " + Player.starsDifficulty[i]
				+ (lockIcon.enabled ? " (" + lockIcon.sprite + ")" : "") + (i < 6 ? "," : "\n"));
		}
		s.Append("Panel " + (StaticVars.menuOpen ? "open" : "closed") + " | Player: " + StaticVars.playerName + (StaticVars.gameCenterConnected ? " (signed in)" : ""));
		return s.ToString();
	}

	/// <summary>
	/// Settles once before the first Show. The loop then ends on quit or at the end of input.
	/// </summary>
	public static void Main() {
		Game game = new Game("Assets/Data/boards.txt");
		game.Settle();
		Console.WriteLine(game.Show());
		string line;
		while( !Engine.quit && (line = Console.ReadLine()) != null ) {
			game.Run(line);
			Console.WriteLine(game.Show());
		}
	}
}
