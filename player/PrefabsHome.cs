// The home-only prefabs: the Characters screen's portrait button and the library's shelved trophy (model and shine).
using UnityEngine;

namespace Player {
	public static partial class Prefabs {
		public static PortraitButton Portrait;
		public static ShelvedTrophy Shelved;

		static partial void BuildHome() {
			// The portrait's own Image is the picture. The three child panels are handed to the
			// button's Attention, Previewed and Selected fields.
			Portrait = Host.MakeAsset(B.Ui<PortraitButton>("Portrait", (Transform)null));
			Portrait.Portrait = Portrait.gameObject.AddComponent<UnityEngine.UI.Image>();
			Portrait.Attention = B.Panel("Attention", Portrait);
			Portrait.Previewed = B.Panel("Previewed", Portrait);
			Portrait.Selected = B.Panel("Selected", Portrait);

			// HomeScene's shelves clone this trophy for each piece and rewrite the Shine text with
			// the piece's name.
			Shelved = Host.MakeAsset(B.Go("Trophy", (Transform)null, typeof(ShelvedTrophy)).GetComponent<ShelvedTrophy>());
			Shelved.Model = B.Go("Model", Shelved, typeof(MeshRenderer));
			Shelved.Shine = B.Text("Shine", Shelved, "shines").gameObject;
		}
	}
}
