/*
 * Hooks a UI Button so that each click asks Immortal to load the screen chosen by TargetScene.
 * GameScreens values not handled in the switch do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LoadSceneButton : MonoBehaviour
{
    public GameScreens TargetScene = GameScreens.MainMenu;

    private void Awake()
    {
        var btn = GetComponent<Button>();
        // The listener is added once in Awake, so every click of the sibling Button reaches Call.
        btn.onClick.AddListener(Call);
    }

    private void Call()
    {
        switch (TargetScene)
        {
            case GameScreens.MainMenu:
                Immortal.LoadMainMenu();
                break;
            case GameScreens.Map:
                Immortal.LoadMap();
                break;
            case GameScreens.Character:
                Immortal.LoadCharacters();
                break;
            case GameScreens.Cards:
                Immortal.LoadCards();
                break;
            case GameScreens.Home:
                Immortal.LoadHome();
                break;
        }
    }
}
