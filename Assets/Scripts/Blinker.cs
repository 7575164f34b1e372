/*
 * Pulses a Button's normal-colour alpha until stopped. StartBlink starts the DoBlink coroutine,
 * and StopBlink cancels it and restores full opacity. The Button is fetched in Start, so both need
 * Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Blinker : MonoBehaviour {
	public float blinkTime = 0.2f;
	private Coroutine refreshCoroutine;
	private Button btn;
	// Use this for initialization
	void Start () {
		btn = GetComponent<Button> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartBlink(){
		refreshCoroutine = StartCoroutine(DoBlink(blinkTime));
	}

	public void StopBlink(){
		if (refreshCoroutine != null) {
			StopCoroutine (refreshCoroutine);
		}
		// ColorBlock is a struct, so it is copied, changed and assigned back for the change to
		// take effect.
		ColorBlock col = btn.colors;
		Color normCol = col.normalColor;
		normCol.a = 1.0f;
		col.normalColor = normCol;
		btn.colors = col;
	}

	private IEnumerator DoBlink(float animateTime){
		float blinkTime = 0.0f;
		float scale = 1.0f;
		float target = 1.0f;
		while (true) {
			blinkTime = Mathf.MoveTowards(blinkTime, target, Time.deltaTime * (1.0f / animateTime));
			// Flipping scale lets one test cover both directions. Rising, it checks blinkTime >=
			// 1; falling, blinkTime <= -1. Alpha therefore runs between 0 and 1, and one sweep
			// takes 2*animateTime seconds.
			if(scale * blinkTime >= scale*target){
				target = -target;
				scale = -scale;
			}
			ColorBlock col = btn.colors;
			Color normCol = col.normalColor;
			normCol.a = 0.5f - 0.5f*blinkTime;
			col.normalColor = normCol;
			btn.colors = col;
			yield return null;
		}

	}
	
	
}
