/*
 * Plays the click sound when the Button or Toggle on the same object is used. Listeners are added
 * in Start and removed in OnDestroy.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSounds : MonoBehaviour
{
    public string Click = "button_click";
    public string Hover = "button_active";

    private Button _button;
    private Toggle _toggle;

    void Start()
    {
        _button = GetComponent<Button>();
        _toggle = GetComponent<Toggle>();
        if (_button)
            _button.onClick.AddListener(OnButtonClick);
        if (_toggle)
            _toggle.onValueChanged.AddListener(OnToggleClick);
    }

    private void OnToggleClick(bool val)
    {
        // Toggles in a group fire once for the one turned off and once for the one turned on, so
        // playing only on true gives one click per switch; an ungrouped toggle clicks both ways.
        if (_toggle.group == null || val)
            AudioController.Play(Click);
    }

    private void OnButtonClick()
    {
        AudioController.Play(Click);
    }

    private void OnDestroy()
    {
        if (_button)
            _button.onClick.RemoveListener(OnButtonClick);
        if (_toggle)
            _toggle.onValueChanged.RemoveListener(OnToggleClick);
    }
}
