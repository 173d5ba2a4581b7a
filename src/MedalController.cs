/*
 * Shows one medal icon with an animation through a static Show call. The last instance to run
 * Awake registers itself as _main and clears it on destroy, so Show needs a live instance in the
 * scene. Each call first hides every icon, then enables the one matching the BonusAnimal value.
 * Key, trophy and chest use the Medal Key clip, while the animal values also play the catch sound
 * and use the Medal clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalController : MonoBehaviour
{
    private const string CATCH_SOUND = "catch";

    public Image Key;
    public Image Squirrel;
    public Image Rabbit;
    public Image Chest;
    public Image Lizard;
    public Image Mouse;
    public Image Frog;
    public Image Duck;
    public Image Trophy;

    private Animation _anim;

    private static MedalController _main;

    private void Awake()
    {
        // Show relies on this static reference; a second instance would replace the first.
        _main = this;
        _anim = GetComponent<Animation>();
        Key.enabled = false;
        Squirrel.enabled = false;
        Rabbit.enabled = false;
    }

    private void OnDestroy()
    {
        _main = null;
    }

    /// <summary>
    /// Values not listed in the switch leave all icons hidden and play no animation.
    /// </summary>
    public static void Show(BonusAnimal medal)
    {
        _main.Key.enabled = false;
        _main.Squirrel.enabled = false;
        _main.Rabbit.enabled = false;
        _main.Chest.enabled = false;
        _main.Lizard.enabled = false;
        _main.Mouse.enabled = false;
        _main.Frog.enabled = false;
        _main.Duck.enabled = false;
        _main.Trophy.enabled = false;
        switch (medal)
        {
            case BonusAnimal.Key:
                _main.Key.enabled = true;
                // Each clip name must exist on the Animation component, because the indexer's
                // result is dereferenced to get its name.
                _main._anim.Play(_main._anim["Medal Key"].name);
                break;
            case BonusAnimal.Trophy:
                _main.Trophy.enabled = true;
                _main._anim.Play(_main._anim["Medal Key"].name);
                break;
            case BonusAnimal.Chest:
                _main.Chest.enabled = true;
                _main._anim.Play(_main._anim["Medal Key"].name);
                break;
            case BonusAnimal.Squirrel:
                AudioController.Play(CATCH_SOUND);
                _main.Squirrel.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
            case BonusAnimal.Rabbit:
                AudioController.Play(CATCH_SOUND);
                _main.Rabbit.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
            case BonusAnimal.Lizard:
                AudioController.Play(CATCH_SOUND);
                _main.Lizard.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
            case BonusAnimal.Mouse:
                AudioController.Play(CATCH_SOUND);
                _main.Mouse.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
            case BonusAnimal.Frog:
                AudioController.Play(CATCH_SOUND);
                _main.Frog.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
            case BonusAnimal.Duck:
                AudioController.Play(CATCH_SOUND);
                _main.Duck.enabled = true;
                _main._anim.Play(_main._anim["Medal"].name);
                break;
        }
    }
}
