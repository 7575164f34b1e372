using UnityEngine;

public class FontScalar : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GUIText textbox = GetComponent<GUIText>();
		if(textbox){
			// At a screen width of 906 pixels the authored font size is kept, and at 1812 it
			// doubles.
			textbox.fontSize = (int)(textbox.fontSize*Screen.width*FontScalar.fontScale);
		}
	}
	public static float fontScale = 0.0011037528f;
	// Update is called once per frame
	void Update () {
	}
}
