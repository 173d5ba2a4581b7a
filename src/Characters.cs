/*
 * Runs the character selection screen. Awake builds one portrait per base character, loads the
 * equipped character's model and refreshes the panel. From then on, PreviewCharacter swaps the
 * model under CharAnchor, records the id in _currentChar and calls UpdateButtons, which sets the
 * select, selected and unlock buttons, the costume toggles and the price display. _currentChar is
 * the character being looked at, while Database.Data.CharacterId is the equipped one, and
 * SelectCharacter copies the first into the second and saves. Listeners on the two
 * CharacterOperation events get the id on each change, and are cleared when the screen is
 * destroyed.
 */
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// This is a concrete subclass of the generic UnityEvent, the form Unity needs in order to
/// serialize an event that carries a Protagonist argument.
/// </summary>
public class CharacterOperation : UnityEvent<Protagonist> { }

public class Characters : MonoBehaviour
{
    [UsedImplicitly]
    public TextMeshProUGUI CharName;
    [UsedImplicitly]
    public TextMeshProUGUI CharAbility;

    [UsedImplicitly]
    public Transform Rotator;

    [UsedImplicitly]
    public Transform CharAnchor;

    [HideInInspector]
    public Character Girl;

    public CharacterOperation OnCharacterPreviewed = new CharacterOperation();
    public CharacterOperation OnCharacterSelected = new CharacterOperation();

    [UsedImplicitly]
    public PortraitButton PortraitPrefab;

    [UsedImplicitly]
    public RectTransform PortraitRoot;

    [UsedImplicitly]
    public TextMeshProUGUI LabelSelect;

    [UsedImplicitly]
    public TextMeshProUGUI LabelReq;

    [UsedImplicitly]
    public TextMeshProUGUI LabelSelected;

    [UsedImplicitly]
    public GameObject ButtonSelect;

    [UsedImplicitly]
    public Button ButtonReq;

    [UsedImplicitly]
    public GameObject ButtonSelected;

    [UsedImplicitly]
    public Image CurrencyCoin;

    [UsedImplicitly]
    public Image CurrencyCog;

    [UsedImplicitly]
    public Image CurrencyBarrettes;

    [UsedImplicitly]
    public Image CurrencyBow;

    [UsedImplicitly]
    public Image CurrencyPhone;

    [UsedImplicitly]
    public Image CurrencyNox;

    [UsedImplicitly]
    public Image CurrencyYoyo;
    
    [UsedImplicitly]
    public Image CurrencyGem;

    [UsedImplicitly]
    public Toggle CostumeToggle0;
    
    [UsedImplicitly]
    public Toggle CostumeToggle1;
    
    [UsedImplicitly]
    public Sprite SpriteWhite;
    
    [UsedImplicitly]
    public Sprite SpriteBlue;
    
    [UsedImplicitly]
    public Sprite SpriteBlack;
    
    [UsedImplicitly]
    public Sprite SpriteKhaki;
    
    [UsedImplicitly]
    public Sprite SpriteRed;
    
    [UsedImplicitly]
    public Sprite SpriteBrown;
    
    [UsedImplicitly]
    public Sprite SpritePink;
    
    [UsedImplicitly]
    public Sprite SpriteYellow;

    [UsedImplicitly]
    public GameObject CostumeShine;

    /// <summary>
    /// These are the Images of the two costume toggles. UpdateButtons swaps their sprites to show
    /// the base colour and the costume colour.
    /// </summary>
    private Image _costumeColor0;
    private Image _costumeColor1;

    private Protagonist _currentChar;
    /// <summary>
    /// This is set while a rotate drag is under way, so Update stops easing the model back to its
    /// rest angle.
    /// </summary>
    private bool _fingerDown;

    /// <summary>
    /// Starting as None lets the first PreviewCharacter call for any real id pass the repeat check.
    /// Awake loads a model without setting this field.
    /// </summary>
    private Protagonist _lastPreviewed = Protagonist.None;

    [UsedImplicitly]
    private void Awake()
    {
        _costumeColor0 = CostumeToggle0.GetComponent<Image>();
        _costumeColor1 = CostumeToggle1.GetComponent<Image>();

        _currentChar = Database.Data.CharacterId;
        
        LoadModel(Database.Data.CharacterId);

        // Entries that are a costume of another character get no portrait; they are reached
        // through their owner's costume toggles.
        for (int i = 0; i < Database.Characters.Length; i++)
        {
            var cd = Database.Characters[i];

            if (cd.CostumeOf != Protagonist.None) 
                continue;

            var p = Instantiate(PortraitPrefab);
            p.name = cd.Name;
            p.transform.SetParent(PortraitRoot);
            p.transform.localScale = Vector3.one * 0.95f;

            p.Init(Database.Characters[i].Id, this);
        }

        LabelSelect.text = Local.T._("Select");
        LabelSelected.text = Local.T._("Selected");

        UpdateButtons(Database.Data.CharacterId);

        Shop.RefreshBar(false);
        
        // Any currency change re-sends the preview event and refreshes the buttons, so the unlock
        // button's affordability stays current.
        Immortal.Main.OnCurrency.AddListener(EventCurrency);

        UITools.Off(CostumeShine);
        
        Shop.ShowBar();
    }

    private void EventCurrency()
    {
        OnCharacterPreviewed.Invoke(_currentChar);
        UpdateButtons(_currentChar);
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
        // Immortal.Main can be null at this point, so its listener is only removed when it exists.
        // The screen's own events are cleared either way.
        if (Immortal.Main != null)
        {
            Immortal.Main.OnCurrency.RemoveListener(EventCurrency);
        }
        
        OnCharacterPreviewed.RemoveAllListeners();
        OnCharacterSelected.RemoveAllListeners();
    }

    // ReSharper disable once UnusedMember.Global
    public void LoadLibrary()
    {
        Immortal.LoadHome();
    }

    /// <summary>
    /// Rebuilds every control that depends on the given id. The unlock button shows only while the
    /// character is unavailable. The Selected marker shows only for the equipped id. The Select
    /// button shows only for an available character other than the equipped one, and for a costume
    /// its owner must be available too.
    /// </summary>
    void UpdateButtons(Protagonist id)
    {
        var cd = Database.GetCharacter(id);
        
        ButtonReq.gameObject.SetActive(!cd.IsAvailable);
        ButtonSelected.SetActive(Database.Data.CharacterId == id);

        var mainColor = CharDef.CostumeColor.White;
        var secColor = CharDef.CostumeColor.White;

        // A costume shows its owner's colour on the first toggle and its own on the second, with
        // the shine following the owner's IsAttn. A base character shows its own colour and the
        // colour of costume 1, or White when it has none, with the shine following that costume.
        if (cd.IsCostume())
        {
            var owner = cd.GetCostumeOwner();
            var cdo = Database.GetCharacter(owner);
            mainColor = cdo.Color;
            secColor = cd.Color;

            ButtonSelect.SetActive(Database.Data.CharacterId != id && cd.IsAvailable && cdo.IsAvailable);
            UITools.Turn(CostumeShine, cdo.IsAttn());
        }
        else
        {
            var costume = cd.GetCostume(1);
            var cdc = Database.GetCharacter(costume);
            mainColor = cd.Color;
            secColor = costume != Protagonist.None ? cdc.Color : CharDef.CostumeColor.White;

            ButtonSelect.SetActive(Database.Data.CharacterId != id && cd.IsAvailable);

            // When the base character has no costume record, the shine keeps whatever state it
            // last had; Awake starts it off.
            if (cdc != null)
            {
                UITools.Turn(CostumeShine, cdc.IsAttn());
            }
        }

        _costumeColor0.sprite = GetColoredButtonSprite(mainColor);
        _costumeColor1.sprite = GetColoredButtonSprite(secColor);

        // Both toggles are hidden for a character that neither has a costume nor is one.
        var hasOrIsCostume = cd.HasOrIsCostume();
        
        UITools.Turn(CostumeToggle0.gameObject, hasOrIsCostume);
        UITools.Turn(CostumeToggle1.gameObject, hasOrIsCostume);

        // All price icons are cleared first, so at most one, chosen by the switch below, is
        // visible.
        CurrencyCoin.enabled = false;
        CurrencyCog.enabled = false;
        CurrencyBarrettes.enabled = false;
        CurrencyBow.enabled = false;
        CurrencyPhone.enabled = false;
        CurrencyNox.enabled = false;
        CurrencyYoyo.enabled = false;
        CurrencyGem.enabled = false;

        switch (cd.Curr)
        {
            case UnlockCurrency.Coins:
                CurrencyCoin.enabled = true;
                LabelReq.text = $"{cd.Cost}";
                // Coin and gem prices are paid directly, and the button is active only if the
                // balance covers the cost. For example, a cost of 500 with 499 coins leaves it
                // disabled.
                ButtonReq.interactable = cd.Cost <= Database.Data.Purse;
                break;
            case UnlockCurrency.Gems:
                CurrencyGem.enabled = true;
                LabelReq.text = $"{cd.Cost}";
                ButtonReq.interactable = cd.Cost <= Database.Data.Gems;
                break;
            case UnlockCurrency.Special:
                // A Special unlock shows "?" and cannot be bought from this button.
                LabelReq.text = "?";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Cog:
                CurrencyCog.enabled = true;
                // Token currencies show progress as collected over required, for example "3 / 10",
                // and the button stays non-interactable for them.
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Bow:
                CurrencyBow.enabled = true;
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Nox:
                CurrencyNox.enabled = true;
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Yoyo:
                CurrencyYoyo.enabled = true;
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Phone:
                CurrencyPhone.enabled = true;
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            case UnlockCurrency.Barrettes:
                CurrencyBarrettes.enabled = true;
                LabelReq.text = $"{Database.GetCollectedTokens(cd.Curr)} / {cd.Cost}";
                ButtonReq.interactable = false;
                break;
            // Any other currency keeps the label text and button state from the previous call.
            default:
                break;
        }
    }

    /// <summary>
    /// Maps a costume colour to its toggle sprite; a colour with no matching case returns null.
    /// </summary>
    private Sprite GetColoredButtonSprite(CharDef.CostumeColor c)
    {
        switch (c)
        {
            case CharDef.CostumeColor.White:
                return SpriteWhite;
            case CharDef.CostumeColor.Blue:
                return SpriteBlue;
            case CharDef.CostumeColor.Yellow:
                return SpriteYellow;
            case CharDef.CostumeColor.Khaki:
                return SpriteKhaki;
            case CharDef.CostumeColor.Red:
                return SpriteRed;
            case CharDef.CostumeColor.Black:
                return SpriteBlack;
            case CharDef.CostumeColor.Brown:
                return SpriteBrown;
            case CharDef.CostumeColor.Pink:
                return SpritePink;
        }

        return null;
    }

    /// <summary>
    /// The previous model is destroyed before a new instance for the character's PrefabKey is
    /// fetched from LinkManager. The new model is parented to CharAnchor at zero local position and
    /// rotation, so every model sits at the same spot and the Rotator above it turns them all
    /// alike. Name and ability pass through Local.T._ before display.
    /// </summary>
    void LoadModel(Protagonist id)
    {
        if (Girl != null)
        {
            Destroy(Girl.gameObject);
            Girl = null;
        }

        var cd = Database.GetCharacter(id);
        
        var ob = LinkManager.GetInstance(cd.PrefabKey);
        
        Girl = ob.GetComponent<Character>();
        ob.transform.SetParent(CharAnchor);
        ob.transform.localPosition = Vector3.zero;
        ob.transform.localRotation = Quaternion.identity;

        CharName.text = Local.T._(cd.Name);
        CharAbility.text = Local.T._(cd.Ability);
    }
    
    [UsedImplicitly]
    private void Update()
    {
        // This is called every frame with true, whereas Awake calls it once with false.
        Shop.RefreshBar(true);

        if (!_fingerDown)
        {
            // While no drag is active, each frame covers 5 × deltaTime of the remaining rotation
            // back to identity, about 8% per frame at 60 fps, so the model eases back to face
            // forward.
            Rotator.localRotation = Quaternion.Slerp(Rotator.localRotation, Quaternion.identity, Time.deltaTime * 5f);
        }
    }
    
    /// <summary>
    /// Each drag step turns the Rotator about its local Y axis by -x degrees and holds off the
    /// easing in Update until OnRelease clears the flag.
    /// </summary>
    [UsedImplicitly]
    public void OnCharacterRotate(float x)
    {
        Rotator.localRotation *= Quaternion.Euler(0f, -x, 0f);
        _fingerDown = true;
    }

    [UsedImplicitly]
    public void OnRelease()
    {
        _fingerDown = false;
    }

    public void PreviewCharacter(Protagonist id, bool portraitClick = false)
    {
        // A repeated preview of the same id is ignored. This also stops re-entry: setting a
        // costume toggle below can reach a toggle handler that previews the same id, and that call
        // returns here.
        if (id == _lastPreviewed)
            return;
        
        _lastPreviewed = id;

        Debug.LogError("PREVIEW " + id);

        var character = Database.GetCharacter(id);
        
        // The character is marked as seen before the model and buttons change.
        character.See();
        
        LoadModel(id);
        _currentChar = id;
        
        OnCharacterPreviewed.Invoke(_currentChar);        
        UpdateButtons(_currentChar);

        // The toggle pair is switched to match the previewed character: the second toggle for a
        // costume, the first for a base character. isOn is written only when the toggle is off.
        if (character.IsCostume())
        {
            if (!CostumeToggle1.isOn)
                CostumeToggle1.isOn = true;
        }
        else
        {
            if (!CostumeToggle0.isOn)
                CostumeToggle0.isOn = true;
        }
    }

    /// <summary>
    /// Equips the previewed character, provided it is available, and notifies OnCharacterSelected.
    /// It then refreshes the buttons so Select hides and Selected shows, and saves.
    /// </summary>
    [UsedImplicitly]
    public void SelectCharacter()
    {
        var character = Database.GetCharacter(_currentChar);
        
        if (!character.IsAvailable)
            return;

        Database.Data.CharacterId = _currentChar;

        OnCharacterSelected.Invoke(Database.Data.CharacterId);
        UpdateButtons(Database.Data.CharacterId);

        Database.Save(true);
    }

    /// <summary>
    /// Only a successful Unlock marks the character seen and refreshes the buttons.
    /// OnCharacterPreviewed fires in either case.
    /// </summary>
    [UsedImplicitly]
    public void UnlockCharacter()
    {
        var character = Database.GetCharacter(_currentChar);
        
        if (character.Unlock(true))
        {
            character.See();
            UpdateButtons(_currentChar);
        }

        OnCharacterPreviewed.Invoke(_currentChar);
    }

    /// <summary>
    /// Toggle callbacks also arrive with false when a toggle turns off, and only the toggle turning
    /// on acts. From a costume this previews the owner. From a base character it asks for the
    /// current id again, which PreviewCharacter skips when that id was the last one previewed.
    /// </summary>
    [UsedImplicitly]
    public void MainCostumeButton(bool val)
    {
        if (!val)
            return;

        var character = Database.GetCharacter(_currentChar);
        
        PreviewCharacter(character.IsCostume() ? character.GetCostumeOwner() : _currentChar);
    }

    /// <summary>
    /// From a base character this previews costume 1. From a costume it asks for the current id
    /// again, which PreviewCharacter skips when that id was the last one previewed.
    /// </summary>
    [UsedImplicitly]
    public void SecondCostumeButton(bool val)
    {
        if (!val)
            return;

        var character = Database.GetCharacter(_currentChar);
        
        PreviewCharacter(character.IsCostume() ? _currentChar : character.GetCostume(1));
    }
}
