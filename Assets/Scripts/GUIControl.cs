/*
 * Runs the menu side panel and the controller and keyboard input. Start records the closed x
 * position and sets the open x to half the panel width times the canvas scale. On a player's first
 * run, it also sends StartBlink to the help button. Update toggles the panel on Submit and closes
 * the panel or quits on Escape. PanelClick flips the open state and StaticVars.menuOpen, sets a
 * target x and starts AnimatePanel unless it is already running. The leaderboard and achievement
 * buttons forward by SendMessage to any component on this GameObject that defines those methods.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIControl : MonoBehaviour {
	public RectTransform panel;
	public Canvas canvas;
	public UnityEngine.EventSystems.EventSystem myEventSystem;
	private bool panelOpen;
	public float panelClosePos;
	public float panelOpenPos;
	private float panelTargetPos;
	private bool panelActive;
	public float animationSpeed = 1.0f;
	private bool TVflag = false;
	private bool gameCenterFlag = false;

	public GameObject helpButton;
	private float timer = 0f;
	private float timerTime = 0.3f;
	public GameObject[] myButton;
	void Start () {
		panelOpen = false;
		panelClosePos = panel.position.x;
		panelOpenPos = panel.rect.width/2*canvas.scaleFactor;
		myButton[0].SetActive(true);
		myButton[1].SetActive(true);

		// A default of 1 treats a missing key as a first try. Writing 0 makes the help button
		// blink once per player name.
		if(PlayerPrefs.GetInt(Player.playerName + "FirstTry", 1) == 1){
			PlayerPrefs.SetInt(Player.playerName + "FirstTry", 0);
			helpButton.SendMessage("StartBlink");
		
		}
	}

	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if(Input.GetButtonDown("Submit")){
			PanelClick();
			// The first Submit press switches to non-touch mode and gives focus to the current
			// difficulty's button.
			if(!TVflag){
			TVflag = true;
			StaticVars.touchScreen = false;
			if(Player.currentDifficulty == 0){
				myEventSystem.SetSelectedGameObject(GameObject.Find("Button"));
			} else {
				// Difficulty 0 maps to "Button" and any other n to "Button n", e.g. 2 selects
				// "Button 2".
				myEventSystem.SetSelectedGameObject(GameObject.Find("Button " + Player.currentDifficulty));
			}
			}
		}
		
		// GetKey stays true while the key is held, so the timer allows one Escape action per 0.3
		// s.
		if (Input.GetKey("escape") && timer < 0.0f){
			timer = timerTime;
			if(panelOpen){
				PanelClick();
			} else {
				Application.Quit();
			}
		}
	}

	public void ShowLeaderboards(){
		SendMessage("showLeaderBoards", SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShowAchievements(){
		SendMessage("showAchievements", SendMessageOptions.DontRequireReceiver);
	}
	// Opens and closes side panel
	public void PanelClick(){
		if(panelOpen){
			
			myEventSystem.SetSelectedGameObject(GameObject.Find("Canvas"));
			StaticVars.menuOpen = !StaticVars.menuOpen;
			panelOpen = !panelOpen;
			panelTargetPos = panelClosePos;
			// If the panel is already moving, only the target changes, and the running loop heads
			// for the new position.
			if(!panelActive){
				StartCoroutine(AnimatePanel(animationSpeed));
			}
		} else {
			if(Player.currentDifficulty == 0){
				myEventSystem.SetSelectedGameObject(GameObject.Find("Button"));
			} else {
				myEventSystem.SetSelectedGameObject(GameObject.Find("Button " + Player.currentDifficulty));
			}
			StaticVars.menuOpen = !StaticVars.menuOpen;
			panelOpen = !panelOpen;
			panelTargetPos = panelOpenPos;
			if(!panelActive){
				StartCoroutine(AnimatePanel(animationSpeed));
			}
		}
	}
	// Animates sidepanel
	private IEnumerator AnimatePanel(float speed){
		panelActive = true;
		float xpos = panel.position.x;
		while(xpos != panelTargetPos){
			// Each frame covers a deltaTime*speed fraction of the remaining distance. With speed 1
			// and a deltaTime of 0.02, that is 2%, so the panel slows as it nears the target. The
			// loop ends only when x equals the target exactly.
			xpos = Mathf.Lerp(panel.position.x, panelTargetPos, Time.deltaTime * speed);
			panel.position = new Vector3(xpos, panel.position.y, panel.position.z);
			yield return null;
		}
		panelActive = false;
	}
}
