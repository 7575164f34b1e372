/*
 * Keeps one player's star totals for each difficulty level in PlayerPrefs, under keys prefixed
 * with playerName. It draws progress bars and lock icons, switches music, and runs a 60-second
 * timed mode. Start allocates the per-level array and then calls Load, which parses the stored
 * comma-separated list into that array. AddStars changes the counts, then Save stores them and
 * sends leaderboard and achievement messages to other components on the same GameObject, and then
 * UpdateDisplay redraws. Timed-mode stars are counted separately and are never stored. The
 * countdown coroutine reports the final score and sends Complete when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	public static int currentDifficulty;
	public static int stars;
	public static int[] starsDifficulty;
	public static string playerName;
	public static int numBoardsPerLevel = 50;
	public static int numDifficultyLevels = 7;
	public static int starsPerDifficulty = 20;
	/// <summary>
	/// This is computed once, from the static values at field initialisation: 50 × 3 = 150.
	/// </summary>
	private int starsPerLevel = numBoardsPerLevel * 3;
	public Transform[] diffLockIcons;
	public Transform starsText;
	public Sprite currentDiffSprite;
	public Sprite lockSprite;
	public Sprite starSprite;
	public Image[] progressBars;
	public Image[] progressBars2;
	public Image musicIcon;
	public Sprite musicOn;
	public Sprite musicOff;
	bool musicToggle;
	public Text diffText;
	public GameObject timedModePanel;
	public GameObject scorePanel;
	public GameObject navigationPanel;
	public static bool timedMode;
	private float timedModeTimeStart = 60.0f;
	private float timedModeTime;
	private Coroutine timedModeCoroutine;
	public Text timedModeText;
	public static int timedModeStars;
	public Text timedModeStarsText;
	string starDiff;
	string[] starDiffArr;
	
	void Awake ()
	{
		// A duration of 0 hides the level text at once, before any fade-in.
		diffText.CrossFadeAlpha(0, 0, false);
	}
	
	void Start ()
	{
		// The array must exist before Load writes into it, and the stored string must have no more
		// than seven entries or the indexing overflows.
		starsDifficulty = new int[numDifficultyLevels];
		Load();
		UpdateDisplay();
	}
	
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Applies the current flag to the AudioSource and the icon, and stores it as 1 or 0.
	/// </summary>
	public void SetMusic ()
	{
		if(musicToggle)
		{
			PlayMusic();
			musicIcon.sprite = musicOn;
		}
		else
		{
			StopMusic();
			musicIcon.sprite = musicOff;
		}
		
		if(musicToggle)
		{
			PlayerPrefs.SetInt(playerName + "Music", 1);
		}
		else
		{
			PlayerPrefs.SetInt(playerName + "Music", 0);
		}
	}
	
	public void ToggleMusic ()
	{
		musicToggle = !musicToggle;
		SetMusic();
	}
	
	void PlayMusic ()
	{
		GetComponent<AudioSource>().Play();
	}
	
	void StopMusic ()
	{
		GetComponent<AudioSource>().Stop();
	}
	
	/// <summary>
	/// An entry that is not a number makes int.Parse throw. Music defaults to 1 (on), so it is off
	/// only when the stored value is 0.
	/// </summary>
	public void Load ()
	{
		stars = PlayerPrefs.GetInt(playerName + "Stars", 0);
		starDiff = PlayerPrefs.GetString(playerName + "StarsDifficulty", "0,0,0,0,0,0,0");
		starDiffArr = starDiff.Split(",".ToCharArray());
		for(int i = 0; i < starDiffArr.Length; i++)
		{
			starsDifficulty[i] = int.Parse(starDiffArr[i]);
		}
		currentDifficulty = PlayerPrefs.GetInt(playerName + "CurrentDifficulty", 0);
		musicToggle = !(PlayerPrefs.GetInt(playerName + "Music", 1) == 0);
		SetMusic();
	}
	
	/// <summary>
	/// Each threshold is checked on its own, so 25 timed stars reports the 10, 15 and 20
	/// achievements. Reports are sent again on every save once a threshold has been reached.
	/// </summary>
	void Save ()
	{
		if(timedMode)
		{
			if(timedModeStars >= 10)
				SendMessage("ReportProgress", "ACHIEVEMENT_TIMED_10", SendMessageOptions.DontRequireReceiver);
			if(timedModeStars >= 15)
				SendMessage("ReportProgress", "ACHIEVEMENT_TIMED_15", SendMessageOptions.DontRequireReceiver);
			if(timedModeStars >= 20)
				SendMessage("ReportProgress", "ACHIEVEMENT_TIMED_20", SendMessageOptions.DontRequireReceiver);
			if(timedModeStars >= 30)
				SendMessage("ReportProgress", "ACHIEVEMENT_TIMED_30", SendMessageOptions.DontRequireReceiver);
			if(timedModeStars >= 40)
				SendMessage("ReportProgress", "ACHIEVEMENT_TIMED_40", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			PlayerPrefs.SetInt(playerName + "Stars", stars);
			// Joins the counts with commas, for example {3,0,0,0,0,0,0} becomes "3,0,0,0,0,0,0",
			// which is the same format Load parses.
			string starsTemp = string.Empty;
			for(int i = 0; i < starsDifficulty.Length; i++)
			{
				starsTemp += starsDifficulty[i].ToString();
				if(i < starsDifficulty.Length-1)
					starsTemp += ",";
			}
			PlayerPrefs.SetString(playerName + "StarsDifficulty", starsTemp);
			PlayerPrefs.SetInt(playerName + "CurrentDifficulty", currentDifficulty);
			
			SendMessage("ReportScoreAndroid", "LEADERBOARD_TOTAL_STARS " + stars.ToString(), SendMessageOptions.DontRequireReceiver);
			// Reports the count of the last level, at index 6.
			SendMessage("ReportScoreAndroid", "LEADERBOARD_LAST_DIFFICULTY_STARS " + starsDifficulty[starsDifficulty.Length - 1].ToString(), SendMessageOptions.DontRequireReceiver);
			
			//if 10 stars
			if(stars >= 10)
				SendMessage("ReportProgress", "ACHIEVEMENT_STARS_10", SendMessageOptions.DontRequireReceiver);
			//if 50 stars
			if(stars >= 50)
				SendMessage("ReportProgress", "ACHIEVEMENT_STARS_50", SendMessageOptions.DontRequireReceiver);
			//if 100 stars
			if(stars >= 100)
				SendMessage("ReportProgress", "ACHIEVEMENT_STARS_100", SendMessageOptions.DontRequireReceiver);
			//if 200 stars
			if(stars >= 200)
				SendMessage("ReportProgress", "ACHIEVEMENT_STARS_200", SendMessageOptions.DontRequireReceiver);
			//if extreme level done
			if(starsDifficulty[numDifficultyLevels-2] >= starsPerDifficulty)
				SendMessage("ReportProgress", "ACHIEVEMENT_EXTREME_LEVEL", SendMessageOptions.DontRequireReceiver);
			//solid level
			for(int i = 0; i < starsDifficulty.Length; i++)
			{
				// Sends one message for each level that has reached 150 stars.
				if(starsDifficulty[i] >= starsPerLevel)
					SendMessage("ReportProgress", "ACHIEVEMENT_SOLID_LEVEL", SendMessageOptions.DontRequireReceiver);
			}
			//all level!
			if(stars >= starsPerLevel * numDifficultyLevels)
				SendMessage("ReportProgress", "ACHIEVEMENT_ALL_LEVELS", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The bars are drawn from the stored string, not from the array, so Save must run first
	/// whenever the counts change; AddStars does this.
	/// </summary>
	void UpdateDisplay ()
	{
		if(timedMode)
		{
			timedModeStarsText.text = timedModeStars.ToString();
		}
		else
		{
			CheckLocks();
			starDiff = PlayerPrefs.GetString(playerName + "StarsDifficulty", "0,0,0,0,0,0,0");
			starDiffArr = starDiff.Split(",".ToCharArray());
			Text text = (Text)starsText.GetComponent("Text");
			text.text = string.Empty + stars;
			float margin = 2;
			// Usable height is 250 − 4 = 246.
			float height = 250 - 2 * margin;
			
			for(int i = 0; i < starDiffArr.Length; i++)
			{
				float starsTemp = Mathf.Min(float.Parse(starDiffArr[i]), starsPerDifficulty);
				// Example: 10 of 20 stars gives newY = 2 + 246 × 0.5 = 125, so the rect spans from
				// 125 up to 248. The rect shrinks to size 0 when the level has 20 stars.
				float newY = margin + height * (starsTemp/starsPerDifficulty);
				progressBars[i].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, newY, margin + height - newY);
			}
			for(int i = 0; i < starDiffArr.Length; i++)
			{
				// The second bar measures the same count against the full 150 stars rather than
				// the 20 needed to unlock.
				float starsTemp = Mathf.Min(float.Parse(starDiffArr[i]), starsPerLevel);
				print("Difficulty " + i + ": Completed " + starsTemp + "/" + starsPerDifficulty + "/" + starsPerLevel);
				float newY = margin + height * (starsTemp/starsPerLevel);
				progressBars2[i].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, newY, margin + height - newY);
			}
		}
	}
	
	/// <summary>
	/// Level i is unlocked when i is 0 or the level before it has at least 20 stars. An unlocked
	/// level shows the star icon at 150 stars and hides the icon below that. The selected level's
	/// button is tinted white and the others light blue.
	/// </summary>
	void CheckLocks ()
	{
		for(int i = 0; i < numDifficultyLevels; i++)
		{
			Image image = diffLockIcons[i].GetComponent<Image>();
			if(i == 0 || starsDifficulty[i-1] >= starsPerDifficulty)
			{
				int starsTemp = starsDifficulty[i];
				if(starsTemp >= starsPerLevel)
				{
					image.sprite = starSprite;
					image.enabled = true;
				}
				else
				{
					image.enabled = false;
				}
			}
			else
			{
				image.sprite = lockSprite;
				image.enabled = true;
			}
			if(currentDifficulty == i)
			{
				Button button = progressBars[i].GetComponentInParent<Button>();
				ColorBlock colors = button.colors;
				colors.normalColor = new Color(1f, 1f, 1f);
				button.colors = colors;
			}
			else
			{
				Button button = progressBars[i].GetComponentInParent<Button>();
				ColorBlock colors = button.colors;
				colors.normalColor = new Color(0.6f, 0.7f, 1f);
				button.colors = colors;
			}
		}
	}
	
	/// <summary>
	/// Any level below 1 is never locked. diffLevel must not exceed the array length, or the
	/// previous-level lookup is out of range.
	/// </summary>
	public bool IsLocked (int diffLevel)
	{
		if(diffLevel < 1 || starsDifficulty[diffLevel-1] >= starsPerDifficulty)
		{
			return false;
		}
		return true;	
	}
	
	public void AddStars (int numStars)
	{
		if(timedMode)
		{
			timedModeStars += numStars;
		}
		else
		{
			stars += numStars;
			starsDifficulty[currentDifficulty] += numStars;
		}
		// Save must run before UpdateDisplay, because the display reads the stored string.
		Save();
		UpdateDisplay();
	}
	
	/// <summary>
	/// Only changes the selection and shows the button's label. The text fades in over 1 s and
	/// starts fading out 3 s later. It neither leaves timed mode nor tells the board, and the new
	/// level is stored only on the next Save.
	/// </summary>
	public void ChangeDifficultyLevel (string lvl)
	{
		CheckLocks();
		int difficultyLevel = int.Parse(lvl);
		if(!IsLocked(difficultyLevel))
		{
			currentDifficulty = difficultyLevel;
			UpdateDisplay();
			
			Text text = progressBars[difficultyLevel].rectTransform.parent.GetComponentInChildren<Text>();
			diffText.text = "New Level: " + text.text;
			diffText.CrossFadeAlpha(1, 1, false);
			StartCoroutine(hideLevelText(3f));
		}
	}
	
	IEnumerator hideLevelText (float waitTime) 
	{
		yield return new WaitForSeconds(waitTime);
		diffText.CrossFadeAlpha(0, 1, false);
	}
	
	/// <summary>
	/// Leaves timed mode first. SetBoardDifficulty is sent with the default options, so Unity logs
	/// an error if no component receives it.
	/// </summary>
	public void SetDifficultyLevel (string lvl)
	{
		int difficultyLevel = int.Parse(lvl);
		if(!IsLocked(difficultyLevel))
		{
			SetTimedMode(false);
			currentDifficulty = difficultyLevel;
			UpdateDisplay();
			SendMessage("SetBoardDifficulty", lvl);
		}
	}
	
	/// <summary>
	/// While timed, hides the previous and next buttons and every score-panel child whose name
	/// starts with "Star".
	/// </summary>
	public void SetTimedMode (bool val)
	{
		timedMode = val;
		
		timedModePanel.SetActive(val);
		foreach(Transform child in navigationPanel.transform)
		{
			if(child.gameObject.name == "Button_previous" || child.gameObject.name == "Button_next")
			{
				child.gameObject.SetActive(!val);
			}
		}
		foreach(Transform child in scorePanel.transform)
		{
			if(child.gameObject.name.StartsWith("Star"))
			{
				child.gameObject.SetActive(!val);
			}
		}
		
		if(!val && timedModeCoroutine != null)
		{
			StopCoroutine(timedModeCoroutine);
		}
	}
	
	public void StartTimedMode ()
	{
		// Stopping the earlier countdown keeps two timers from running at once.
		if(timedModeCoroutine != null)
		{
			StopCoroutine(timedModeCoroutine);
		}
		SetTimedMode(true);
		timedModeStars = 0;
		timedModeTime = timedModeTimeStart;
		SendMessage("SetTimerBoard");
		UpdateDisplay();
		if(StaticVars.touchScreen) SendMessage("PanelClick");
		timedModeCoroutine = StartCoroutine(TimedMode(timedModeTime));
	}
	
	/// <summary>
	/// Counts down by frame time and shows one decimal place. When the count reaches 0 or below, it
	/// reports the score, sends Complete and leaves timed mode.
	/// </summary>
	public IEnumerator TimedMode (float time)
	{
		float timer = time;
		while(timer > 0)
		{
			timer -= Time.deltaTime;
			timedModeText.text = timer.ToString("f1");
			yield return null;
		}
		SendMessage("ReportScoreAndroid", "LEADERBOARD_TIMED_MODE " + timedModeStars.ToString(), SendMessageOptions.DontRequireReceiver);
		SendMessage("Complete", timedModeStars);
		SetTimedMode(false);
	}
}
