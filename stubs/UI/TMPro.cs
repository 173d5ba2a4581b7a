// Stand-in for TextMesh Pro's text components: they hold text, colour, size and alignment and draw nothing.
using UnityEngine.UI;

namespace TMPro {
	public enum TextAlignmentOptions { Center }

	public class TMP_Text : Graphic {
		public string text = "";
		public float fontSize = 36f;
		public TextAlignmentOptions alignment;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }
}
