/*
 * Keeps a static running log of state strings shared by all callers and fires two hidden actions
 * when the log contains fixed sequences. One plays a sound and shows a system message; the other
 * calls Immortal.Main.SwitchFps.
 */
using System;
using System.Text;
using UnityEngine;

public class StateMachine : MonoBehaviour
{
    private static readonly StringBuilder Str = new StringBuilder();

    public static void LogState(string state)
    {
        Str.Append(state);

        // The snapshot is taken before the buffer may be cleared past 128 characters, so a
        // sequence completed by this call still matches.
        var history = Str.ToString();
        
        if (Str.Length > 128)
        {
            Str.Length = 0;
        }
        
        if (history.Contains("IA1A2ZEN"))
        {
            Str.Length = 0;
            AudioController.Play("coins_done");
            SystemMessage.Add("EASTER EGG #0001 DETECTED\n-RalbeFen", 4);
        }

        if (history.Contains("A1NI"))
        {
            Str.Length = 0;
            Immortal.Main.SwitchFps();
        }
    }
}
