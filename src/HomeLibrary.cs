/*
 * Runs the library hub scene. Awake fills the artifact shelves and the animal shelf from Database,
 * hides the book when CthulhuLevel is unset, and sets the mirror shine. ObjectAura triggers report
 * the interactable the character stands in through AuraEntered, which records it, toggles the use
 * control and shows a banner title. The use control calls UseCurrentObject, which fires that
 * object's first EventTrigger entry. The Load methods pass menu choices on to Immortal scene
 * loads.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class HomeLibrary : MonoBehaviour
{
    private const float FADE = 0.4f;

    [UsedImplicitlyAttribute]
    public ShelvedTrophy[] Artifact;

    [UsedImplicitlyAttribute]
    public ShelvedTrophy[] JewelAnimal;

    [UsedImplicitlyAttribute]
    public GameObject CthulhuBook;

    [UsedImplicitlyAttribute]
    public GameObject MirrorShine;

    public FadeText Banner;

    /// <summary>
    /// Maps each artifact variant to its shelf slot so RefreshTrophy can find it; a duplicate
    /// variant in Artifact would make Add throw.
    /// </summary>
    private readonly Dictionary<PartialItem.Variant, ShelvedTrophy> _artifact =
        new Dictionary<PartialItem.Variant, ShelvedTrophy>();

    private ObjectAura _currentItem;

    [UsedImplicitlyAttribute]
    private void Awake()
    {
        for (var i = 0; i < Artifact.Length; i++)
        {
            var shelved = Artifact[i];
            // The entry must exist before RefreshTrophy runs, because it looks the slot up by
            // variant.
            _artifact.Add(shelved.Variant, shelved);
            RefreshTrophy(shelved.Variant);
        }
        var counter = 0;
        // Animal trophies are filled in the order Database.AnimalLevels enumerates, so JewelAnimal
        // needs at least as many slots as there are animal levels, laid out in that order.
        foreach (var animalLevel in Database.AnimalLevels)
        {
            JewelAnimal[counter].SetTrophy(Database.AnimalTaken(animalLevel.Key));
            JewelAnimal[counter].SetShine(Database.GetAnimalShine(animalLevel.Key));
            counter++;
        }
        if (!Database.Data.CthulhuLevel)
        {
            CthulhuBook.Off();
        }
        MirrorShine.Turn(Database.IsAlertCharacters());
        Shop.ShowBar();
    }

    private void Start()
    {
        Level.Main.Ctrl.EnableUse(UseCurrentObject);
    }

    private void OnDestroy()
    {
    }

    [UsedImplicitlyAttribute]
    public void LoadCharacters()
    {
        Immortal.LoadCharacters();
    }

    [UsedImplicitlyAttribute]
    public void LoadMainMenu()
    {
        Immortal.LoadMainMenu();
    }

    [UsedImplicitlyAttribute]
    public void LeaveLibrary()
    {
        Immortal.LoadPrevious();
    }

    [UsedImplicitlyAttribute]
    public void LoadCards()
    {
        Immortal.LoadCards();
    }

    [UsedImplicitlyAttribute]
    public void LoadSite()
    {
        Application.OpenURL("https://game-site.example/");
    }

    [UsedImplicitlyAttribute]
    public void LoadMap()
    {
        Immortal.LoadMap();
    }

    [UsedImplicitlyAttribute]
    public void LoadCthulhu()
    {
        // With no energy left, the shop opens on the energy tab instead of loading.
        if (Database.Data.Energy == 0)
        {
            Shop.OpenShop(Shop.ENERGY_TAB);
        }
        else
        {
            Immortal.LoadCthulhu();
        }
    }

    public void AuraEntered([CanBeNull] ObjectAura aura)
    {
        _currentItem = aura;
        // Null, sent when the character leaves an aura, clears the current item and disables use.
        Level.Main.Ctrl.SetUseState(_currentItem != null);
        if (aura != null)
        {

            // An unknown MsgId shows no banner.
            switch (aura.MsgId)
            {
                case "cards":
                    Banner.Show(Local.T._("Magic Box"), FADE);
                    break;
                case "map":
                    Banner.Show(Local.T._("Global Map"), FADE);
                    break;
                case "chars":
                    Banner.Show(Local.T._("Select Character"), FADE);
                    break;
                case "book":
                    Banner.Show(Local.T._("Secret Book"), FADE);
                    break;
                case "site":
                    Banner.Show(Local.T._("Our Website"), FADE);
                    break;
                case "leave":
                    Banner.Show(Local.T._("Main Menu"), FADE);
                    break;
            }
        }
    }

    public void UseCurrentObject()
    {
        // Requires a current aura; it invokes the first trigger of the EventTrigger on that aura's
        // Clicker, passing null as event data.
        _currentItem.Clicker.GetComponent<EventTrigger>().triggers[0].callback.Invoke(null);
    }

    /// <summary>
    /// Reads both the trophy state and its shine flag for one variant; the variant must already be
    /// registered in _artifact.
    /// </summary>
    public void RefreshTrophy(PartialItem.Variant target)
    {
        var trophy = Database.GetTrophy(target);
        _artifact[target].SetTrophy(trophy);
        var shine = Database.GetTrophyShine(target);
        _artifact[target].SetShine(shine);
    }
}
