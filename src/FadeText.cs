/*
 * Shows a panel that fades out over time. Show resets alpha to one, and Update moves it toward
 * zero by fade per unscaled second, so the fade runs while the game is paused; a fade of 0.2 takes
 * five seconds. The curve is read at 1 - alpha, and the panel is switched off at zero.
 */
using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class FadeText : MonoBehaviour
{
	const float LIMIT = 0f;
	public CanvasGroup Target;
	public TextMeshProUGUI Message;
	float alpha;
	GameObject go;
	public AnimationCurve Alpha;
	float fade = 0.2f;
	
	private void Awake()
	{
		go = Target.gameObject;
		alpha = LIMIT;
		go.SetActive(false);
	}

	private void Update()
	{
		if (alpha > LIMIT)
		{
			if (!go.activeSelf)
			{
				go.SetActive(true);
			}

			alpha = Mathf.MoveTowards(alpha, LIMIT, Time.unscaledDeltaTime * fade);
			Target.alpha = Alpha.Evaluate(1-alpha);
		}
		else
		{
			if (go.activeSelf)
			{
				go.SetActive(false);
			}
		}
	}

	public void Show(string msg = null, float fade = 0.2f)
	{
		this.fade = fade;
		alpha = 1;
		if (msg != null)
		{
			Message.text = msg;
		}
	}
}
