/*
 * Scene controller for the level map, reachable through the static Main. On load it resets the
 * open-window count, lights HomeShine when Database reports any alert, registers a keyboard
 * handler and shows the shop bar. Markers call Open to show the level window; ReturnToMenu closes
 * that window first and leaves the map only if no window is open.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using UnityEngine;
using DG.Tweening;

public class Map : MonoBehaviour
{
    public static Map Main;
    public LevelWindow Win;
    public GameObject HomeShine;

    private void Awake()
    {
        Main = this;
        // The count is reset on scene load, so the Handler check starts from zero open windows.
        BaseWindow.ActiveCount = 0;
        
        UITools.Turn(HomeShine, Database.IsAnyAlert());

        KeyboardHelper.AddHandler(Handler, "Map");

        Shop.ShowBar();
    }

    private bool Handler()
    {
        // With no window open the handler leaves for the main menu and returns false. Otherwise it
        // returns true and does nothing.
        if(BaseWindow.ActiveCount == 0)
        {
            Immortal.LoadMainMenu();
            return false;
        }
        return true;
    }

    private void OnDestroy()
    {
        Main = null;
        KeyboardHelper.RemoveHandler(Handler);
    }

    public void Open(string level)
    {
        Win.Open(level);
    }

    public void ReturnToMenu()
    {
        // The first press closes an open level window; a second press leaves the map.
        if (Win.Win.IsActive)
        {
            Win.Win.Close();
        }
        else
        {
            Immortal.LoadMainMenu();
        }
    }

    public void GoHome()
    {
       Immortal.LoadHome();
    }

    
}
