// The bonus pieces' prefabs: the trophy piece models by PartialItem.Variant name, the portal flash, the puddle ripple,
// the sandworm, and the block puzzle's blocks (each named and labelled by its size and cell, as the user sees the board).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static partial class Prefabs {
		public static LinksList Pieces;
		public static GameObject Flash, Ripple, Sandworm, Block3x1, Block1x3, Block2x1, Block1x2, BlockKey;

		static partial void BuildBonus() {
			var names = Enum.GetNames(typeof(PartialItem.Variant));
			Pieces = new LinksList { Links = Array.ConvertAll(names, n => Host.MakeAsset(B.Go(n, (Transform)null, typeof(MeshRenderer)))) };
			Flash = Fx<PortalEffect>("Flash");
			Flash.GetComponent<PortalEffect>().Rend = new[] { Flash.GetComponent<MeshRenderer>() };
			Ripple = Fx<Effect>("Ripple");
			Sandworm = Fx<Effect>("Sandworm", 4f);
			Sandworm.AddComponent<ShaiHulud>().Anim = Sandworm.AddComponent<Animator>();
			Block3x1 = Block("3x1"); Block1x3 = Block("1x3"); Block2x1 = Block("2x1"); Block1x2 = Block("1x2"); BlockKey = Block("Key");
		}

		static GameObject Block(string name) {
			var e = Host.MakeAsset(B.Ui<BlocksElement>(name, (Transform)null));
			e.gameObject.AddComponent<Image>();
			e.Images = new[] { B.Image("Art", e) };
			e.gameObject.AddComponent<BlockLabel>().Label = B.Text("Label", e);
			return e.gameObject;
		}
	}

	/// <summary>Host side: names a puzzle block by its size and cell ("3x1 at 1 5", "Key at 2 2") and shows it, the board's picture.</summary>
	public class BlockLabel : MonoBehaviour {
		public TextMeshProUGUI Label;

		void LateUpdate() {
			var e = GetComponent<BlocksElement>();
			Label.text = name = (e.IsKey ? "Key" : e.Width + "x" + e.Height) + " at " + e.X + " " + e.Y;
		}
	}
}
