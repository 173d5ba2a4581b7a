/*
 * Greys its shelved trophies while a Character-tagged collider is inside the trigger and restores
 * them on exit. The first entry also starts Extinguish, which waits one second, turns off every
 * target's shine, marks shining artifacts and all animals as seen in Database, then saves.
 */
using System.Collections;
using UnityEngine;

public class LibraryShelf : MonoBehaviour
{
    public ShelvedTrophy[] Targets;
    private bool _triggered;

    private void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Character"))
        {
            return;
        }
        GreyOn();
        // Greying repeats on every entry, but the seen-marking runs only once per component.
        if (_triggered)
        {
            return;
        }
        _triggered = true;
        StartCoroutine(Extinguish());
    }

    private void OnTriggerExit(Collider col)
    {
        if (!col.CompareTag("Character"))
        {
            return;
        }
        GreyOff();
    }

    private void GreyOn()
    {
        foreach (var target in Targets)
        {
            target.GreyOn();
        }
    }

    private void GreyOff()
    {
        foreach (var target in Targets)
        {
            target.GreyOff();
        }
    }

    IEnumerator Extinguish()
    {
        yield return new WaitForSeconds(1f);
        foreach (var target in Targets)
        {
            target.SetShine(false);
            if (target.Variant != PartialItem.Variant.Animal)
            {
                if (Database.GetTrophyShine(target.Variant))
                {
                    Database.TrophySeen(target.Variant);
                }
            }
            else
            {
                Database.AnimalSeen(target.Animal);
            }
        }
        Database.Save(false);
    }
}
