/*
 * In the scene view, outlines the Current object with a unit wire cube, but only while not
 * playing. Also carries the palette list, the grid spacing and the tile counts set in the
 * inspector.
 */
using UnityEngine;

public class MazeFloor : MonoBehaviour
{
    public GameObject Current;
#pragma warning disable
    void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;

        if (!Current)
            return;
        
        var oldColor = Gizmos.color;
        Gizmos.DrawWireCube(Current.transform.position, Vector3.one);
        
        Gizmos.color = oldColor;
    }
#pragma warning restore

public LinksList Palette;

    public float GridX = 0.6f;
    public float GridZ = 0.6f;
    public int TilesX = 126;
    public int TilesY = 126;
}
