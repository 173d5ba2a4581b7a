// Stand-in for Unity's UI graphics and layout: Graphic, Image, Text, GridLayoutGroup hold their state and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		private Material _material;
		public Material material => _material ?? (_material = new Material(Shader.Find("UI/Default")));
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic {
		public enum FillMethod { Vertical, Radial360 }
		public enum Origin360 { Top = 2 }
		public Sprite sprite;
		public float fillAmount = 1f;
		public bool fillClockwise = true;
		public FillMethod fillMethod = FillMethod.Radial360;
		public int fillOrigin;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class GridLayoutGroup : UIBehaviour {
		public Vector2 cellSize = new Vector2(100f, 100f);
	}
}
