/*
 * Runs a sliding-block puzzle on a UI board. Init picks a layout from Puzzles, spawns one
 * BlocksElement per entry under Root, zooms the board in, and registers a keyboard handler that
 * cancels the puzzle. While dragging, elements query IsFilled to find free cells, and the key
 * block calls CheckWin when it is dropped. The result goes out through OnPuzzleResult as (solved,
 * index): true when the key reaches WinX, WinY, or false on cancel. Both paths remove the keyboard
 * handler first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// Carries (solved, puzzle index). It is marked Serializable so Unity can serialize the field that
/// holds it.
/// </summary>
[Serializable]
public class PuzzleResultEvent : UnityEvent<bool, int> { }

public class BlocksBoard : MonoBehaviour {
	[UsedImplicitly]
	public RectTransform Root;
	[UsedImplicitly]
	public GameObject Prefab3x1, Prefab1x3, Prefab2x1, Prefab1x2, PrefabKey;
	[UsedImplicitly]
	public int Width = 6, Height = 6;
	/// <summary>
	/// Index of the layout in use; Init overwrites it with the index it actually chose.
	/// </summary>
	[UsedImplicitly]
	public int Index = -1;
	/// <summary>
	/// The cell that the key block's anchor (X, Y) must reach to win.
	/// </summary>
	[UsedImplicitly]
	public int WinX = 2, WinY = 5;

	[HideInInspector]
	public PuzzleResultEvent OnPuzzleResult = new PuzzleResultEvent();

	/// <summary>
	/// Blocks are added in layout order, so entry 0 is the first layout entry, which is the key
	/// block in every layout of the table.
	/// </summary>
	private readonly List<BlocksElement> _blocks = new List<BlocksElement>();
	/// <summary>
	/// Layout indices GetRandom has already handed out in the current cycle.
	/// </summary>
	private readonly HashSet<int> _taken = new HashSet<int>();

	/// <summary>
	/// Each layout is a list of {x, y, width, height} entries, with x the left column and y the top
	/// row. An entry of {.., .., 0, 0} is the key block, which Spawn turns into a 1x2 piece; every
	/// layout lists it first at (2, 2).
	/// </summary>
	public static int[][][] Puzzles = {
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 3, 1},
			new[] {4, 5, 1, 2},
			new[] {5, 5, 1, 3},
			new[] {0, 3, 3, 1},
			new[] {0, 1, 1, 2},
			new[] {1, 0, 3, 1},
			new[] {4, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 1, 3},
			new[] {1, 5, 3, 1},
			new[] {4, 5, 1, 2},
			new[] {5, 5, 1, 2},
			new[] {2, 4, 2, 1},
			new[] {1, 3, 2, 1},
			new[] {3, 3, 1, 3},
			new[] {4, 2, 2, 1},
			new[] {5, 1, 1, 2},
			new[] {2, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 3, 1},
			new[] {2, 3, 3, 1},
			new[] {5, 3, 1, 2},
			new[] {3, 1, 1, 2},
			new[] {4, 1, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {3, 5, 1, 3},
			new[] {4, 5, 2, 1},
			new[] {5, 4, 1, 3},
			new[] {0, 3, 3, 1},
			new[] {3, 2, 2, 1},
			new[] {0, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 2, 1},
			new[] {3, 5, 2, 1},
			new[] {0, 4, 3, 1},
			new[] {0, 3, 3, 1},
			new[] {3, 4, 1, 3},
			new[] {0, 2, 1, 2},
			new[] {4, 2, 1, 2},
			new[] {0, 0, 3, 1},
			new[] {5, 1, 1, 2},
			new[] {3, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 3, 1},
			new[] {1, 4, 3, 1},
			new[] {0, 3, 2, 1},
			new[] {2, 3, 3, 1},
			new[] {5, 3, 1, 3},
			new[] {0, 2, 1, 2},
			new[] {1, 2, 1, 2},
			new[] {3, 2, 2, 1},
			new[] {3, 1, 1, 2},
			new[] {1, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {2, 5, 2, 1},
			new[] {4, 5, 2, 1},
			new[] {0, 4, 1, 2},
			new[] {1, 4, 2, 1},
			new[] {2, 3, 2, 1},
			new[] {4, 3, 2, 1},
			new[] {3, 2, 1, 2},
			new[] {0, 1, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 3, 1},
			new[] {4, 5, 1, 3},
			new[] {5, 5, 1, 3},
			new[] {1, 4, 2, 1},
			new[] {1, 3, 2, 1},
			new[] {3, 4, 1, 2},
			new[] {0, 2, 2, 1},
			new[] {4, 2, 2, 1},
			new[] {0, 1, 1, 2},
			new[] {1, 1, 1, 2},
			new[] {3, 1, 1, 2},
			new[] {4, 1, 1, 2},
			new[] {5, 1, 1, 2}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 1, 2},
			new[] {1, 5, 1, 2},
			new[] {2, 5, 2, 1},
			new[] {4, 5, 2, 1},
			new[] {2, 4, 3, 1},
			new[] {0, 3, 1, 2},
			new[] {2, 3, 2, 1},
			new[] {3, 2, 1, 3},
			new[] {4, 2, 2, 1},
			new[] {0, 1, 2, 1},
			new[] {0, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 3, 1},
			new[] {3, 5, 1, 3},
			new[] {4, 5, 1, 2},
			new[] {5, 5, 1, 2},
			new[] {0, 4, 1, 2},
			new[] {4, 3, 2, 1},
			new[] {0, 2, 2, 1},
			new[] {5, 2, 1, 2},
			new[] {0, 1, 1, 2},
			new[] {1, 1, 1, 2},
			new[] {3, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {3, 5, 1, 3},
			new[] {4, 5, 2, 1},
			new[] {0, 3, 3, 1},
			new[] {3, 2, 2, 1},
			new[] {5, 2, 1, 3},
			new[] {0, 1, 1, 2},
			new[] {2, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 3, 1},
			new[] {3, 5, 1, 3},
			new[] {5, 5, 1, 3},
			new[] {0, 4, 1, 2},
			new[] {1, 4, 2, 1},
			new[] {3, 2, 3, 1},
			new[] {2, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 3, 1},
			new[] {4, 5, 1, 2},
			new[] {5, 5, 1, 2},
			new[] {1, 4, 2, 1},
			new[] {3, 4, 1, 2},
			new[] {0, 3, 1, 2},
			new[] {4, 3, 2, 1},
			new[] {3, 2, 2, 1},
			new[] {5, 2, 1, 2},
			new[] {3, 1, 2, 1},
			new[] {0, 1, 1, 2},
			new[] {1, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 1, 2},
			new[] {2, 5, 2, 1},
			new[] {4, 5, 1, 2},
			new[] {2, 4, 2, 1},
			new[] {3, 3, 1, 2},
			new[] {0, 2, 2, 1},
			new[] {4, 2, 2, 1},
			new[] {0, 1, 1, 2},
			new[] {3, 1, 2, 1},
			new[] {5, 1, 1, 2},
			new[] {2, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 3, 1},
			new[] {5, 5, 1, 2},
			new[] {1, 4, 3, 1},
			new[] {4, 4, 1, 2},
			new[] {0, 3, 1, 2},
			new[] {1, 3, 1, 2},
			new[] {2, 3, 2, 1},
			new[] {5, 3, 1, 2},
			new[] {3, 2, 2, 1},
			new[] {0, 1, 1, 2},
			new[] {1, 1, 1, 2},
			new[] {3, 1, 3, 1},
			new[] {3, 0, 3, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 3, 1},
			new[] {3, 5, 1, 3},
			new[] {0, 4, 2, 1},
			new[] {0, 3, 1, 2},
			new[] {1, 3, 1, 2},
			new[] {3, 2, 3, 1},
			new[] {0, 1, 1, 2},
			new[] {3, 1, 2, 1},
			new[] {5, 1, 1, 2},
			new[] {1, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 1, 3},
			new[] {1, 5, 1, 2},
			new[] {2, 5, 2, 1},
			new[] {4, 5, 1, 3},
			new[] {5, 5, 1, 3},
			new[] {2, 4, 2, 1},
			new[] {1, 3, 3, 1},
			new[] {1, 2, 1, 2},
			new[] {3, 2, 1, 2},
			new[] {4, 2, 2, 1},
			new[] {0, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {0, 5, 1, 2},
			new[] {1, 5, 1, 2},
			new[] {0, 3, 1, 2},
			new[] {4, 5, 1, 2},
			new[] {5, 2, 1, 2},
			new[] {2, 5, 2, 1},
			new[] {2, 4, 2, 1},
			new[] {2, 3, 2, 1},
			new[] {5, 5, 1, 3},
			new[] {4, 3, 1, 3},
			new[] {3, 2, 1, 3},
			new[] {4, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {1, 5, 3, 1},
			new[] {1, 3, 3, 1},
			new[] {4, 4, 1, 2},
			new[] {3, 2, 1, 2},
			new[] {4, 2, 2, 1},
			new[] {4, 1, 2, 1},
			new[] {1, 0, 2, 1}
		},
		new[] {
			new[] {2, 2, 0, 0},
			new[] {4, 5, 1, 3},
			new[] {0, 4, 2, 1},
			new[] {0, 3, 1, 2},
			new[] {3, 2, 2, 1},
			new[] {0, 1, 2, 1},
			new[] {3, 1, 1, 2},
			new[] {2, 4, 2, 1}
		}
	};

	/// <summary>
	/// The scale is set to zero before spawning, so the board stays hidden until Zoom grows it.
	/// Init returns the index it used, so a caller can pass it back later to replay the same
	/// layout.
	/// </summary>
	public int Init(int index = -1) {
		// The same handler is removed again in Close, on both the win path and the cancel path.
		KeyboardHelper.AddHandler(Handler, "Blocks Minigame", 10);
		transform.localScale = Vector3.zero;
		Cleanup();
		index = index == -1 ? GetRandom() : index;
		Index = index;
		foreach (var block in Puzzles[index]) {
			Spawn(block[0], block[1], block[2], block[3]);
		}
		StartCoroutine(Zoom());
		return index;
	}

	private bool Handler() {
		Cancel();
		return false;
	}

	/// <summary>
	/// Grows the scale from 0 to 1 over half a second of unscaled time, so the animation still runs
	/// while Time.timeScale is 0.
	/// </summary>
	private IEnumerator Zoom() {
		float s = 0f;
		while (s < 1f) {
			s += Time.unscaledDeltaTime * 2f;
			transform.localScale = Vector3.one * Mathf.Min(s, 1f);
			yield return new WaitForEndOfFrame();
		}
	}

	private int GetRandom() {
		int res;
		// Once every layout has been used, the set is cleared, so the loop below can always find
		// an index that is not taken.
		if (_taken.Count >= Puzzles.Length) { _taken.Clear(); }
		do {
			res = Random.Range(0, Puzzles.Length);
		} while (_taken.Contains(res));
		_taken.Add(res);
		return res;
	}

	private void Cleanup() {
		UITools.DestroyChildren(Root);
		_blocks.Clear();
	}

	private void Spawn(int x, int y, int w = 0, int h = 0) {
		bool isKey = false;
		GameObject prefab = null;
		if (w == 3 && h == 1) { prefab = Prefab3x1; }
		if (w == 1 && h == 3) { prefab = Prefab1x3; }
		if (w == 2 && h == 1) { prefab = Prefab2x1; }
		if (w == 1 && h == 2) { prefab = Prefab1x2; }
		// The key is placed with the key prefab and given a 1x2 size, so its cell checks work the
		// same as for a vertical block.
		if (w == 0 && h == 0) { prefab = PrefabKey; w = 1; h = 2; isKey = true; }
		var go = Instantiate(prefab);
		go.transform.SetParent(Root, false);
		var be = go.GetComponent<BlocksElement>();
		be.IsKey = isKey;
		be.Width = w;
		be.Height = h;
		be.Board = this;
		be.PlaceAt(x, y);
		_blocks.Add(be);
	}

	/// <summary>
	/// A cell counts as filled if any block covers it. Blocks report off-board cells as filled, so
	/// with at least one block this returns true past the border, and that is where the drag scans
	/// in BlocksElement stop.
	/// </summary>
	public bool IsFilled(int x, int y) {
		return _blocks.Any(block => block.IsFilled(x, y));
	}

	/// <summary>
	/// Only the first spawned block is checked, which is the key in every layout.
	/// </summary>
	public void CheckWin() {
		var key = _blocks[0];
		if (key.X == WinX && key.Y == WinY) {
			Close();
			// Close runs before the event, so the keyboard handler is already gone when listeners
			// react.
			OnPuzzleResult.Invoke(true, Index);
		}
	}

	/// <summary>
	/// Also reached through the keyboard handler; reports failure together with the current index.
	/// </summary>
	public void Cancel() {
		Close();
		OnPuzzleResult.Invoke(false, Index);
	}

	private void Close() {
		KeyboardHelper.RemoveHandler(Handler);
	}
}
