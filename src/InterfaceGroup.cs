/*
 * Drives the in-level HUD for two boosters, candy and guide ball, each with a button, a cooldown
 * image and a counter. Other code calls the state methods in turn: Unavailable empties and locks
 * the button, Started switches the image to a radial fill from the top, CooldownUpdated maps
 * progress from 0 to 1 into 0.01 to 0.96, Ready fills and unlocks it, and Ended switches back to a
 * vertical fill. The Refresh methods show either the stored count or a gem image.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#region SERIALIZER

[UsedImplicitly]
public class InterfaceGroup : MonoBehaviour {
	// Common
	[UsedImplicitly] public  TextMeshProUGUI CandyCounter;
	[UsedImplicitly] public  TextMeshProUGUI GuideCounter;

	[UsedImplicitly] public  Image CandyGemImage;
	[UsedImplicitly] public  Image BallGemImage;

	[UsedImplicitly] public  DirectionPad Pad;

	// Boosters
	[UsedImplicitly] public  Button Candy;
	[UsedImplicitly] public  Button Ball;
	[UsedImplicitly] public  Image CandyCooldown;
	[UsedImplicitly] public  Image BallCooldown;

	// Cthulhu
	[UsedImplicitly] public Button UseButton;
	[UsedImplicitly] public Image UseImage;

	#endregion
	private Animator _ball;
	private Animator _candy;

	/// <summary>
	/// Makes the first Ready call skip the pulse animation; each later call triggers it.
	/// </summary>
	private bool _firstCandyReady = true;
	private bool _firstGuideReady = true;

	[UsedImplicitly]
	private void Awake() {
		// Caches the Animator on each button's object for the Pulse triggers.
		_ball = Ball.animator;
		_candy = Candy.animator;
	}

	public void Disable() {
		UITools.Off(gameObject);
	}

	public void BoostUnavailable () {
		CandyCooldown.fillAmount = 0f;
		Candy.interactable = false;
	}

	public void BoostReady() {
		CandyCooldown.fillAmount = 1f;
		Candy.interactable       = true;

		if (_firstCandyReady) {
			_firstCandyReady = false;
		} else {
			_candy.SetTrigger("Pulse");
		}
	}

	public void BoostCooldownUpdated(float cd)    {
		// e.g. cd 0.5 gives 0.485; 0 and 1 give 0.01 and 0.96.
		CandyCooldown.fillAmount = Mathf.Lerp(0.01f, 0.96f, cd);
	}

	public void BoostUpdated(float boost) {
		CandyCooldown.fillAmount = boost;
	}

	public void BoostEnded() {
		CandyCooldown.fillMethod = Image.FillMethod.Vertical;
		Candy.interactable       = false;
	}

	public void BoostStarted () {
		CandyCooldown.fillMethod = Image.FillMethod.Radial360;
		CandyCooldown.fillOrigin = (int) Image.Origin360.Top;
		Candy.interactable       = false;
	}

	public void GuideUnavailable () {
		BallCooldown.fillAmount = 0f;
		Ball.interactable = false;
	}

	public void GuideReady() {
		BallCooldown.fillAmount = 1f;
		Ball.interactable       = true;

		if (_firstGuideReady) {
			_firstGuideReady = false;
		} else {
			_ball.SetTrigger("Pulse");
		}
	}

	public void GuideCooldownUpdated(float cd)    {
		BallCooldown.fillAmount = Mathf.Lerp(0.01f, 0.96f, cd);
	}

	public void GuideUpdated(float boost) {
		BallCooldown.fillAmount = boost;
	}

	public void GuideEnded() {
		BallCooldown.fillMethod = Image.FillMethod.Vertical;
		Ball.interactable       = false;
	}

	public void GuideStarted () {
		BallCooldown.fillMethod = Image.FillMethod.Radial360;
		BallCooldown.fillOrigin = (int) Image.Origin360.Top;
		Ball.interactable       = false;
	}

	public void DisableCandy() {
		UITools.Off(Candy.gameObject);
		// The counter's parent object is hidden along with the button.
		UITools.Off(CandyCounter.transform.parent.gameObject);
	}

	public void DisableBall() {
		UITools.Off(Ball.gameObject);
		UITools.Off(GuideCounter.transform.parent.gameObject);
	}

	public void RefreshCandy() {
		var count = Database.Data.Candy;
		// A count of 0 shows the gem and hides the counter, leaving its text unchanged; 3 hides
		// the gem and shows "3".
		UITools.Turn(CandyGemImage.gameObject, count == 0);
		UITools.Turn(CandyCounter.gameObject, count >  0);
		if (count > 0) {
			CandyCounter.text = count.ToString();
		}
	}

	public void RefreshGuide() {
		var count = Database.Data.GuideBall;
		UITools.Turn(BallGemImage.gameObject, count == 0);
		UITools.Turn(GuideCounter.gameObject, count  > 0);
		if (count > 0) {
			GuideCounter.text = count.ToString();
		}
	}
}
