// Stand-in for Unity's UI package (UnityEngine.UI and UnityEngine.EventSystems), with only the
// members the game's scripts call. A cross-fade keeps the alpha it fades to. Not Unity's code.
namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
		public void CrossFadeAlpha( float alpha, float duration, bool ignoreTimeScale ) {
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public struct ColorBlock {
		public Color normalColor;
	}

	public class Button : Behaviour {
		public ColorBlock colors = new ColorBlock { normalColor = new Color(1f, 1f, 1f) };
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject( GameObject selected ) {
			currentSelectedGameObject = selected;
		}
	}
}
