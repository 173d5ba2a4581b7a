/*
 * A clickable character portrait with three markers: attention, previewed and selected, where a
 * costume counts as the character it belongs to. Init must run first, because it sets the id and
 * the character screen the other methods use, loads the sprite, subscribes to the preview and
 * select events and draws the first state. A click asks that screen to preview this character.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PortraitButton : MonoBehaviour, IPointerClickHandler {
	public Image Portrait;
	public GameObject Attention;
	public GameObject Previewed;
	public GameObject Selected;

	private Protagonist _id;
	private Characters _chars;

	public void Init(Protagonist id, Characters chars) {
		_id = id;
		_chars = chars;
		Portrait.sprite = Resources.Load<Sprite>(Database.GetCharacter(id).Portrait);
		chars.OnCharacterPreviewed.AddListener(Refresh);
		chars.OnCharacterSelected.AddListener(Refresh);
		Refresh(Database.Data.CharacterId);
	}

	// A costume marks its owner's portrait.
	private bool IsMine(Protagonist id) {
		return id == _id || Database.GetCharacter(id).CostumeOf == _id;
	}

	private void Refresh(Protagonist previewed) {
		UITools.Turn(Attention, Database.GetCharacter(_id).IsAttn());
		UITools.Turn(Previewed, IsMine(previewed));
		// Reads the saved selection rather than the event argument, so one Refresh can serve both
		// events.
		UITools.Turn(Selected, IsMine(Database.Data.CharacterId));
	}

	public void OnPointerClick(PointerEventData eventData) {
		_chars.PreviewCharacter(_id, true);
	}
}
