/*
 * Plays the sound named by SoundKey through AudioController whenever this UI object receives a
 * pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayOnClick : MonoBehaviour, IPointerClickHandler
{
    public string SoundKey;

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioController.Play(SoundKey);
    }
}
