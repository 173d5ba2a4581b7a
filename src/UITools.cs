/*
 * Small helpers that switch a GameObject on, off, to a given state or to the opposite state,
 * change an Image's alpha, and destroy every child of a transform.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UITools {
	public static void On(this GameObject go) {
		go.SetActive(true);
	}

	public static void Off(this GameObject go) {
		go.SetActive(false);
	}

	public static void Turn(this GameObject go, bool mode) {
		go.SetActive(mode);
	}

	public static void Turn(GameObject go) {
		go.SetActive(!go.activeSelf);
	}

	public static void SetAlpha(Image img, float alpha) {
		// Color is a struct, so the copy is edited and then assigned back.
		var c = img.color;
		c.a = alpha;
		img.color = c;
	}

	public static void DestroyChildren(Transform root) {
		for (var i = root.childCount - 1; i >= 0; i--) {
			Object.Destroy(root.GetChild(i).gameObject);
		}
	}
}
