/*
 * Sizes the cells of the GridLayoutGroup on this object so the grid fills its RectTransform,
 * recomputing whenever the rect's size changes, in the editor as well as in play mode.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable
[ExecuteInEditMode]
public class AutoCellSize : UIBehaviour
{
    public int Columns;
    public int Rows;
    public bool Square;

    private GridLayoutGroup _grid;

    protected override void OnRectTransformDimensionsChange()
    {
        if (_grid == null)
            _grid = GetComponent<GridLayoutGroup>();

        // Width is split by Columns and height by Rows, so both must be non-zero. For example, a
        // 600 by 400 rect with 3 columns and 4 rows gives 200 by 100 cells, or 100 by 100 with
        // Square, which uses the smaller side for both.
        var width = ((RectTransform)transform).rect.width / Columns;
        var height = ((RectTransform)transform).rect.height / Rows;
        
        if (Square)
        {
            var min = Mathf.Min(width, height);
            
            _grid.cellSize = new Vector2(min, min);
        }
        else
        {
            _grid.cellSize = new Vector2(width, height);
        }
    }
}
#pragma warning restore
