/*
 * Shows the result of a level with star icons and sounds. Start places totalStars star copies side
 * by side. Complete and CompleteFast choose the display by count. Zero or fewer plays loseSound.
 * Up to three reveals that many stars through ShowStars, then hides them. More than three runs
 * ShowStarsMultiplier, which shows a single star with a counting "x N" label, plays winSound,
 * holds, hides everything and sends "LoadBoard". CompleteFast uses showTimeFast and no win sound
 * on the ShowStars path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Completion : MonoBehaviour {
	public Transform star;
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip starCheckSound;
	public Text failText;
	public Text starsText;
	private static int totalStars = 3;
	private Transform[] stars;
	public string winText = "Success!";
	public string loseText = "Failed!";
	public float showTime = 1.25f;
	public float showTimeFast = 0.1f;
	public float starWidth = 0.15f;
	public float multShowTime = 1.5f;
	public float multiHoldTime = 4.0f;
	void Awake(){
		// Alpha 0 over zero seconds hides the label at once, so the multiplier view can fade it
		// in.
		starsText.CrossFadeAlpha (0, 0, true);
	}
	void Start () {
		stars = new Transform[totalStars];
		for(int i = 0; i < totalStars; i++){
			// Positions are viewport fractions. With 3 stars of width 0.15, x is 0.275, 0.425 and
			// 0.575 at height 0.65. The pixel size scales with the screen, e.g. 162 px on a 1080
			// px-wide screen.
			stars[i] = Instantiate(star, new Vector3(0.5f - 0.5f*totalStars*starWidth + i*starWidth, 0.65f, 0.0f), Quaternion.identity);
			float realStarWidth = Screen.width*starWidth;
			stars[i].GetComponent<GUITexture>().pixelInset = new Rect(0, 0, realStarWidth, realStarWidth);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// Shows stars based on how many are completed
	IEnumerator ShowStars(int numStars, float showTime, bool playSound){
		float timer = 0.0f;
		int numStarsToShow = 0;
		Debug.Log("Will show: " + numStars + " stars!");
		
		
		if(playSound && winSound){
			GetComponent<AudioSource>().PlayOneShot(winSound);
		}
		// The loop lasts numStars*showTime. The count is min(n, floor(1 + n*t/showTime)). For n=2
		// and showTime 1.25, one star shows at t=0, the second at t>=0.625, and all are hidden at
		// 2.5 s.
		while(timer < numStars*showTime){
			int newNumStarsToShow = Mathf.Min(numStars, (int)Mathf.Floor(1 + numStars*timer/showTime));
			if(newNumStarsToShow > numStarsToShow){
				Debug.Log("Now showing: " + newNumStarsToShow + " stars!");
				
				numStarsToShow = newNumStarsToShow;
				stars[numStarsToShow-1].GetComponent<GUITexture>().enabled = true;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		for(int i = 0; i < totalStars; i++){
			stars[i].GetComponent<GUITexture>().enabled = false;
		}
	}
	// Show stars for level completion
	IEnumerator ShowStarsMultiplier(int numStars, float showTime, float holdTime){
		for(int i = 0; i < totalStars; i++){
			stars[i].GetComponent<GUITexture>().enabled = false;
		}
		float timer = 0.0f;
		int numStarsToShow = 0;
		Debug.Log("Will show: " + numStars + " stars!");
		
		stars[0].GetComponent<GUITexture>().enabled = true;
		starsText.text = "x 0";
		starsText.CrossFadeAlpha (1, 0.5f, false);
		
		while(timer < showTime){
			// Same count formula, but over only showTime. For n=5 and showTime 1.5, the label
			// climbs from x 1 to x 5, which is reached at t>=1.2.
			int newNumStarsToShow = Mathf.Min(numStars, (int)Mathf.Floor(1 + numStars*timer/showTime));
			if(newNumStarsToShow > numStarsToShow){
				Debug.Log("Now showing: " + newNumStarsToShow + " stars!");
				
				numStarsToShow = newNumStarsToShow;
			}
			starsText.text = "x " + newNumStarsToShow.ToString();
			// The check sound restarts whenever the previous clip has finished, so it repeats
			// while the count runs.
			if(starCheckSound && !GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().PlayOneShot(starCheckSound);
			}
			timer += Time.deltaTime;
			yield return null;
		}
		// Pauses half of showTime before the win sound, then holds for holdTime before fading out
		// and sending LoadBoard to this object's components.
		yield return new WaitForSeconds(showTime*0.5f);

		if(winSound){
			GetComponent<AudioSource>().PlayOneShot(winSound);
		}
		yield return new WaitForSeconds(holdTime);
		for(int i = 0; i < totalStars; i++){
			stars[i].GetComponent<GUITexture>().enabled = false;
		}
		starsText.CrossFadeAlpha (0, 0.5f, false);
		SendMessage("LoadBoard");
	}
	//Close level
	IEnumerator Fail(float showTime){
		yield return null;
	}
	
	public void Complete(int numStars){
		// Counts above totalStars can't be drawn as separate icons, so they use the multiplier
		// display.
		if(numStars > 0){
			if(numStars > totalStars){
				StartCoroutine(ShowStarsMultiplier(numStars, multShowTime, multiHoldTime));
			} else {
				StartCoroutine(ShowStars(numStars, showTime, true));
			}
		} else if(loseSound){
			GetComponent<AudioSource>().PlayOneShot(loseSound);
		}
	}
	public void CompleteFast(int numStars){
		if(numStars > 0){
			if(numStars > totalStars){
				StartCoroutine(ShowStarsMultiplier(numStars, multShowTime, multiHoldTime));
			} else {
				StartCoroutine(ShowStars(numStars, showTimeFast, false));
			}
		} else if(loseSound){
			GetComponent<AudioSource>().PlayOneShot(loseSound);
		}
	}
}
