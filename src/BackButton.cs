/*
 * Sends the player back from a screen through two paths, the attached Button and a keyboard
 * handler registered as "To Library". Both paths end in Execute, which loads the main menu when
 * ToMainMenu is set and the home scene otherwise.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class BackButton : MonoBehaviour
{
    [UsedImplicitly]
    public bool ToMainMenu;

    private void Awake()
    {
        KeyboardHelper.AddHandler(Handler, "To Library", 0);
        GetComponent<Button>().onClick.AddListener(Call);
    }
    
    private void Call()
    {
        Execute();
    }

    public bool Handler()
    {
        Execute();
        return false;
    }
    
    /// <summary>
    /// Both registrations are undone here, so a destroyed button is no longer reached from the
    /// keyboard helper or its click event.
    /// </summary>
    private void OnDestroy()
    {
        KeyboardHelper.RemoveHandler(Handler);
        GetComponent<Button>().onClick.RemoveListener(Call);
    }


    private void Execute()
    {
        if (ToMainMenu) 
            Immortal.LoadMainMenu();
        else
            Immortal.LoadHome();
    }
}
