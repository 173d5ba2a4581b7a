// The bonus pieces' prefabs, built once per boot on first use (kept as assets, children of one asset root): the trophy
// piece models by PartialItem.Variant name with their pickup starburst, the portal flash, the puddle ripple, the
// sandworm, and the block puzzle's blocks (each named and labelled by its size and cell, as the user sees the board).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class BonusPrefabs {
		static Transform _root;
		public static LinksList Pieces;
		public static GameObject Burst, Flash, Ripple, Sandworm, Block3x1, Block1x3, Block2x1, Block1x2, BlockKey;

		public static void Ensure() {
			if (_root) return;
			_root = Host.MakeAsset(new GameObject("BonusPrefabs")).transform;
			var names = Enum.GetNames(typeof(PartialItem.Variant));
			Pieces = new LinksList { Links = Array.ConvertAll(names, n => B.Go(n, _root, typeof(MeshRenderer))) };
			Burst = Fx<Starburst>("Burst", 1f, s => s.Rend = s.GetComponent<MeshRenderer>());
			Flash = Fx<PortalEffect>("Flash", 1f, p => p.Rend = new[] { p.GetComponent<MeshRenderer>() });
			Ripple = Fx<Effect>("Ripple", 1f, null);
			Sandworm = Fx<Effect>("Sandworm", 4f, null);
			Sandworm.AddComponent<ShaiHulud>().Anim = Sandworm.AddComponent<Animator>();
			Block3x1 = Block("3x1"); Block1x3 = Block("1x3"); Block2x1 = Block("2x1"); Block1x2 = Block("1x2"); BlockKey = Block("Key");
		}

		static GameObject Fx<T>(string name, float life, Action<T> set) where T : Effect {
			var e = B.Go(name, _root, typeof(MeshRenderer)).AddComponent<T>();
			e.Lifetime = life;
			set?.Invoke(e);
			return e.gameObject;
		}

		static GameObject Block(string name) {
			var e = B.Ui<BlocksElement>(name, _root);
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
