/*
 * Moves an object in a straight line from where it stands to targetPos over animationTime seconds.
 * It uses the world position, or the RectTransform local position when twoD is set. It can roll
 * the object about the axis across its path while its children turn the opposite way, and it can
 * loop. StartAnimation runs the DoAnimation coroutine, StopAnimation halts it and clears the
 * animating flag, and a finish sound plays when a non-looping run ends.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Used to animate objects in the main board and launch page
/// </summary>
public class Animate : MonoBehaviour {

	public bool twoD = false;
	public Vector3 up = new Vector3(0.0f, 1.0f, 0.0f);
	public Vector3 targetPos;
	public Vector3 targetRot;
	public float animationStart = 0.0f;
	public float animationTime = 0.3f;
	// Direction of movement for each frame
	private Vector3 incDir;
	private Quaternion startRot;
	private Quaternion rot;
	public float startTime = 0.0f;
	public float rollRate = 0.0f;
	public float timeScale = 1.0f;
	public AudioClip finishSound;
	public bool loop = false;
	private bool animating = false;
	private AudioSource audio;
	public int iterator = 0;
	private Coroutine animCoroutine;
	// Initialize attributes
	void Awake(){
		// The source is added here so DoAnimation can play finishSound at the end.
		audio = gameObject.AddComponent<AudioSource>();
		audio.clip = finishSound;
		startTime = animationTime;
	}
	void Start () {
		// Time.timeScale is global, so a value other than 1 speeds up or slows every object in the
		// scene.
		if (timeScale != 1.0f) {
			Time.timeScale = timeScale;
		}
	}
	public void StartAnimation(){
		iterator = 0;

		animCoroutine = StartCoroutine(DoAnimation(animationTime));
	}
	public void StopAnimation(){
		// Stops only the coroutine saved by the most recent StartAnimation.
		StopCoroutine(animCoroutine);
		animating = false;
	}
	//Checks if animation is ongoing
	public bool IsAnimating(){
		return animating;
	}
	//Animates objects
	public IEnumerator DoAnimation(float animateTime){
		animating = true;
		Vector3 startPos;
		if(twoD)
			startPos = GetComponent<RectTransform>().localPosition;
		else
			startPos = transform.position;
		Vector3 dir = targetPos - startPos;
		dir.Normalize();
		// The roll axis is perpendicular to both the path and up; moving along +x with up +y gives
		// (0,0,1).
		Vector3 rollAxis = Vector3.Cross(dir, up);
		float pos = 0.0f;
		// Children are recorded before the loop because DetachChildren below empties the
		// transform's child list.
		ArrayList mirrorChildren = new ArrayList();
		foreach(Transform child in transform){
			mirrorChildren.Add(child);
		}
		
		
		// With loop set, this never exits, so the sound never plays and animating stays true until
		// StopAnimation.
		while(pos < 1.0f || loop){
			iterator++;
			// pos grows by deltaTime/animateTime; with 0.3 s and a deltaTime of 0.02, it reaches 1
			// in 15 steps.
			pos = Mathf.MoveTowards(pos, 1.0f, Time.deltaTime * (1.0f / animateTime));
			
			if(twoD)
				GetComponent<RectTransform>().localPosition = (startPos + pos*(targetPos - startPos));
			else
				transform.position = (startPos + pos*(targetPos - startPos));
			
			if(rollRate > 0.0f && !twoD){
				// Detaching lets the parent roll without carrying its children. Each child turns
				// by the same amount the other way and is then reparented.
				transform.DetachChildren();
				transform.Rotate(rollAxis, -rollRate * Time.deltaTime, Space.World);
				foreach(Transform child in mirrorChildren){
					child.Rotate(rollAxis, rollRate * Time.deltaTime, Space.World);
					child.parent = transform;
				}
			}
			if(loop && pos >= 1.0f){
				// Wrapping to 0 snaps the object back to startPos on the next step.
				pos = 0.0f;
			}
			yield return new WaitForFixedUpdate();
		}
		if (finishSound) {
			audio.clip = finishSound;
			audio.Play ();
		}
		animating = false;
	}
	// Update is called once per frame
	void Update () {

	}
}
