// Stand-in for the engine's UI components: images, texts, sliders, input fields and layout, kept as the values the game sets.
namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public bool IsActive() => isActiveAndEnabled;
	}

	public class Image : Graphic {
		public Sprite sprite;
		float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		public bool fillClockwise = true;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Slider : Behaviour {
		public float minValue, maxValue = 1;
		float current;
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Scrollbar : Behaviour {
		public float value;
	}

	public class InputField : Behaviour {
		// A property, as in the engine, so the player's typing is a call.
		public string text { get; set; } = "";
	}

	public class CanvasScaler : Behaviour {
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	public class VerticalLayoutGroup : Behaviour { }
	public class ContentSizeFitter : Behaviour { }
	public class ToggleGroup : Behaviour { }

	public static class LayoutUtility {
		// A text's preferred width: its characters at about half the font size each.
		public static float GetPreferredWidth(RectTransform rect) {
			Text t = rect.GetComponent<Text>();
			return t == null ? 0 : t.text.Length * t.fontSize * 0.5f;
		}
	}
}
