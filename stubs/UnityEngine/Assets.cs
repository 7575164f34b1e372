// Stand-in for the Unity engine's assets and the components that hold them (Texture, Sprite,
// AudioClip, AudioSource, TextAsset, GUISkin, GUIStyle, GUITexture, GUIText, Canvas), with only the
// members the game's scripts call. Art is a named placeholder; a sound played is printed.
// Not Unity's code.
using System.IO;

namespace UnityEngine {
	public enum TextAnchor { UpperCenter }

	public class Texture : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = clip;
			if( clip ) {
				Debug.Log("Sound: " + clip.name);
			}
		}
		public void Stop() {
			isPlaying = false;
		}
		public void PlayOneShot( AudioClip clip ) {
			Debug.Log("Sound: " + clip.name);
		}
	}

	// Its bytes are read from the file at path.
	public class TextAsset : Object {
		public string path;
		public byte[] bytes {
			get { return File.ReadAllBytes(path); }
		}
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyle() {
		}
		public GUIStyle( GUIStyle other ) {
			fontSize = other.fontSize;
		}
	}

	public class GUISkin : Object {
		public GUIStyle button = new GUIStyle();
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;
	}

	public class GUIText : Behaviour {
		public int fontSize;
	}

	public class Canvas : Behaviour {
		public float scaleFactor = 1f;
	}

	public class CanvasRenderer {
		float alpha = 1f;
		public float GetAlpha() {
			return alpha;
		}
		public void SetAlpha( float alpha ) {
			this.alpha = alpha;
		}
	}
}
