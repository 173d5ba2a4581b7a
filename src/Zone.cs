/*
 * Forwards trigger entry and exit of Character-tagged colliders to events set up in the inspector,
 * passing them the collider.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete subclass lets Unity serialize the generic event so it shows in the inspector.
/// </summary>
[System.Serializable]
public class ZoneEvent : UnityEvent<Collider> { }

public class Zone : MonoBehaviour
{
    public ZoneEvent OnZoneEnter = new ZoneEvent();
    public ZoneEvent OnZoneExit = new ZoneEvent();

    void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Character")) return;

        OnZoneEnter.Invoke(col);
    }

    void OnTriggerExit(Collider col)
    {
        if (!col.CompareTag("Character")) return;

        OnZoneExit.Invoke(col);
    }
}
