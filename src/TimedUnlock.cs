/*
 * When the CthulhuLevel flag is unset, waits 15 seconds, then plays a sound, shows a message, and
 * sets and saves the flag, so later starts skip it.
 */
using System.Collections;
using UnityEngine;

public class TimedUnlock : MonoBehaviour
{
    public FadeText Fade;
    
    private void Start()
    {
        if (!Database.Data.CthulhuLevel)
        {
            StartCoroutine(ShowMessage());
        }
    }

    private IEnumerator ShowMessage()
    {
        yield return new WaitForSeconds(15f);
        AudioController.Play("flip_card");
        Fade.Show(Local.T._("A new item has appeared in the Library. Find it"), 0.2f);
        Database.Data.CthulhuLevel = true;
        Database.Save();
    }
}
