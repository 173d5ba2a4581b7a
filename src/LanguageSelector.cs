/*
 * Child toggles are named by locale code; switching one on applies that locale, and the toggle
 * matching the current setting is turned on at start.
 */
using static Immortal;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour
{
	[UsedImplicitly]
	private void Start()
	{
		Toggle initial = null;
		foreach (var toggle in GetComponentsInChildren<Toggle>())
		{
			var locale = toggle.name;

			if (Settings.Locale == locale)
			{
				initial = toggle;
			}

			toggle.onValueChanged.AddListener(
				t =>
				{
					if (t)
					{
						Main.UpdateLocale(locale);
					}
				});
		}
		if (initial != null)
		{
			initial.isOn = true;
		}
	}


}
