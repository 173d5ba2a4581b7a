// The Characters scene: the model stage, portraits, name and ability, unlock/select buttons, costume toggles and the
// library (back) button.
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class CharactersScene {
		/// <summary>
		/// The stage is a root object apart from the canvas. CharAnchor sits under Rotator, so
		/// turning Rotator turns whatever is placed at the anchor.
		/// </summary>
		public static void Build() {
			var stage = B.Go("Stage");
			var c = B.Canvas("Characters").gameObject.AddComponent<Characters>();
			c.Rotator = B.Go("Rotator", stage).transform;
			c.CharAnchor = B.Go("CharAnchor", c.Rotator).transform;
			c.CharName = B.Text("Name", c);
			c.CharAbility = B.Text("Ability", c);
			// Uses the prefab made by BuildHome, so Prefabs.Build must run before this scene is
			// built.
			c.PortraitPrefab = Prefabs.Portrait;
			c.PortraitRoot = B.Ui<RectTransform>("Portraits", c);

			var select = B.Button("Select", c, c.SelectCharacter);
			c.ButtonSelect = select.gameObject;
			c.LabelSelect = B.Text("Label", select);
			// The eight currency icons below are children of the Unlock button, next to its Price
			// label.
			c.ButtonReq = B.Button("Unlock", c, c.UnlockCharacter);
			c.LabelReq = B.Text("Price", c.ButtonReq);
			c.ButtonSelected = B.Panel("Selected", c);
			c.LabelSelected = B.Text("Label", c.ButtonSelected);
			Image Icon(string name) => B.Image(name, c.ButtonReq);
			c.CurrencyCoin = Icon("Coin"); c.CurrencyGem = Icon("Gem"); c.CurrencyCog = Icon("Cog"); c.CurrencyBarrettes = Icon("Barrettes");
			c.CurrencyBow = Icon("Bow"); c.CurrencyPhone = Icon("Phone"); c.CurrencyNox = Icon("Nox"); c.CurrencyYoyo = Icon("Yoyo");

			var costumes = B.Panel("Costumes", c).AddComponent<ToggleGroup>();
			// The first costume starts on. Its handler is attached after isOn is set, so building
			// the toggle does not call MainCostumeButton.
			c.CostumeToggle0 = B.Toggle("Costume1", costumes, true, c.MainCostumeButton).With(t => t.group = costumes);
			c.CostumeToggle1 = B.Toggle("Costume2", costumes, false, c.SecondCostumeButton).With(t => t.group = costumes);
			c.CostumeToggle0.gameObject.AddComponent<Image>();
			c.CostumeToggle1.gameObject.AddComponent<Image>();
			c.CostumeShine = B.Panel("CostumeShine", costumes);

			// No click listener is given here, so only BackButton gives this button a use.
			B.Button("Library", c).gameObject.AddComponent<BackButton>();
		}
	}
}
