/*
 * Parameterless UnityEvent marked serializable so it can be set in the inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class PlateTriggeredEvent : UnityEvent {
}
