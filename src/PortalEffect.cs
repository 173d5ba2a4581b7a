/*
 * An effect that, once attached, fades the _Color alpha of every renderer in Rend up at 3 per
 * second and then back down at 4 per second.
 */
using System.Collections;
using UnityEngine;

public class PortalEffect : Effect
{
	public MeshRenderer[] Rend;

	public override void AttachTo(Transform target)
	{
		base.AttachTo(target);
		StartCoroutine(AlphaShift());
	}

	public void SetColor(Color c)
	{
		// Only the first renderer is recoloured.
		Rend[0].material.SetColor("_Color", c);
	}

	private IEnumerator AlphaShift()
	{
		var alpha = 0f;

		while (alpha < 1f)
		{
			// The fade in takes about 0.33 seconds and the fade out 0.25; the last frame can
			// overshoot past 1 or below 0.
			alpha += Time.deltaTime * 3f;
			foreach (var r in Rend)
			{
				// Accessing material gives each renderer its own material instance.
				var c = r.material.GetColor("_Color");
				r.material.SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
			}

			yield return null;
		}

		while (alpha > 0f)
		{
			alpha -= Time.deltaTime * 4f;
			foreach (var r in Rend)
			{
				var c = r.material.GetColor("_Color");
				r.material.SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
			}

			yield return null;
		}
	}
}
