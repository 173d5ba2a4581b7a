/*
 * Declares a UnityEvent type whose listeners receive a Character.
 */
using UnityEngine.Events;

public class EndWalkEvent : UnityEvent<Character> { }
