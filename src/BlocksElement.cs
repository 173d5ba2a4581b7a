/*
 * A draggable puzzle block on a grid of SIDE-sized cells, locked to one axis by its shape: a block
 * of width 1 slides vertically and a block of height 1 slides horizontally. When a drag starts,
 * the block scans the board's IsFilled cells outward from its edges to find the free span and
 * turns it into position limits. During the drag it moves freely within those limits. On release
 * it snaps to the nearest cell, plays a sound and, if it is the key, asks the board to check for a
 * win. (X, Y) is the left column and top row, and the block covers rows Y-Height+1 through Y.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlocksElement : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
	/// <summary>
	/// Cell size in local units. Rows are shifted by one cell, so cell (2, 5) sits at (214, 642).
	/// </summary>
	private const float SIDE = 107f;

	public int X, Y, Width, Height;
	[UsedImplicitly]
	public Image[] Images;
	[UsedImplicitly]
	public string SoundKey = "move_box";
	[HideInInspector]
	public BlocksBoard Board;
	public bool IsKey;
	private float _min, _max;

	[UsedImplicitly]
	private void Awake() {
		// Shows one randomly chosen image variant and turns the rest off.
		var r = Random.Range(0, Images.Length);
		for (int i = 0; i < Images.Length; i++) {
			if (r != i) {
				UITools.Off(Images[i].gameObject);
			}
		}
	}

	public void PlaceAt(int x, int y, bool clamp = true) {
		X = x;
		Y = y;
		transform.localPosition = new Vector3(X2Pos(x), Y2Pos(y), 0);
		if (clamp) {
			Clamp();
		}
	}

	private float X2Pos(int x) {
		return x * SIDE;
	}

	private float Y2Pos(int y) {
		return (y + 1) * SIDE;
	}

	private int Pos2X(float x) {
		return Mathf.RoundToInt(x / SIDE);
	}

	private int Pos2Y(float y) {
		return Mathf.RoundToInt(y / SIDE) - 1;
	}

	private void Clamp() {
		// Rounds the current position to the nearest cell and places the block there with clamp
		// off, so PlaceAt does not call Clamp again.
		PlaceAt(Pos2X(transform.localPosition.x), Pos2Y(transform.localPosition.y), clamp: false);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// Scans left from X-1 and right from the cell just past the right edge until each scan
		// hits a filled cell or the border. The i++ and j -= Width steps turn those stops into the
		// leftmost and rightmost anchor columns. Example: a 2-wide block at X=2 on an empty row
		// stops at -1 and 6, giving columns 0 and 4.
		if (IsHorizontal()) {
			int i = X - 1;
			int j = X + Width;
			while (!Board.IsFilled(i, Y)) { i--; }
			i++;
			while (!Board.IsFilled(j, Y)) { j++; }
			j -= Width;
			_min = X2Pos(i);
			_max = X2Pos(j);
		}
		// Scans the same way below the bottom row and above the top row.
		if (IsVertical()) {
			int i = Y - Height;
			int j = Y + 1;
			while (!Board.IsFilled(X, i)) { i--; }
			i += Height + 1;
			while (!Board.IsFilled(X, j)) { j++; }
			_min = X2Pos(i);
			_max = X2Pos(j);
		}
	}

	public void OnEndDrag(PointerEventData eventData) {
		AudioController.Play(SoundKey);
		PlaceAt(Pos2X(transform.localPosition.x), Pos2Y(transform.localPosition.y));
		if (IsKey) { Board.CheckWin(); }
	}

	public void OnDrag(PointerEventData eventData) {
		// Only the coordinate along the block's axis changes, and it stays within the limits set
		// in OnBeginDrag.
		var d = eventData.delta;
		float x = transform.localPosition.x;
		float y = transform.localPosition.y;
		if (IsVertical()) {
			y += d.y;
			y = Mathf.Clamp(y, _min, _max);
		}
		if (IsHorizontal()) {
			x += d.x;
			x = Mathf.Clamp(x, _min, _max);
		}

		transform.localPosition = new Vector3(x, y);
	}

	public bool IsFilled(int x, int y) {
		// Off-board cells count as filled, so scans and move checks stop at the border.
		if (x < 0 || y < 0 || x >= Board.Width || y >= Board.Height) return true; // border
		int x0 = X, x1 = X + Width - 1;
		int y0 = Y - Height + 1, y1 = Y;
		// Clamping leaves a value unchanged only when it is already in range, so this tests x0 <=
		// x <= x1 and y0 <= y <= y1.
		return Mathf.Clamp(x, x0, x1) == x && Mathf.Clamp(y, y0, y1) == y; 
	}

	private bool IsVertical() {
		return Width == 1;
	}

	private bool IsHorizontal() {
		return Height == 1;
	}

	/// <summary>
	/// A move is possible only along the block's axis, and only when the cell just past its leading
	/// edge is free.
	/// </summary>
	public bool IsMoveUp() {
		if (Width > 1) { return false; }
		return !Board.IsFilled(X, Y + 1);
	}

	public bool IsMoveDn() {
		if (Width > 1) { return false; }
		return !Board.IsFilled(X, Y - Height);
	}

	public bool IsMoveRt() {
		if (Height > 1) { return false; }
		return !Board.IsFilled(X + Width, Y);
	}

	public bool IsMoveLt() {
		if (Height > 1) { return false; }
		return !Board.IsFilled(X - 1, Y);
	}
}
