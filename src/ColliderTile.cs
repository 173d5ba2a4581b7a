/*
 * Draws each collider tile in the scene view in its own translucent colour, in the tile's
 * position, rotation and scale: the BoxCollider's box at half alpha and a unit cube at the tile
 * origin at higher alpha.
 */
using UnityEngine;

public class ColliderTile : MonoBehaviour 
{
    public byte Up;
    public byte Down;
    public byte Left;
    public byte Right;

#pragma warning disable
    void OnDrawGizmos()
    {
        var matrix = Gizmos.matrix;
        var color = Gizmos.color;
        
        // The global random seed is replaced by the instance ID while the colour is picked, so a
        // tile gets the same colour on every redraw. The seed is then restored so other users of
        // Random are not shifted.
        var seed = UnityEngine.Random.seed;
        UnityEngine.Random.seed = GetInstanceID();

        var c = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 0.5f);
        
        Gizmos.color = c;
        UnityEngine.Random.seed = seed;
        
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        
        var cc = GetComponent<BoxCollider>();
        
        Gizmos.DrawCube(cc.center, cc.size);
        Gizmos.color = new Color(c.r, c.g, c.b, 0.8f);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        
        // Gizmo colour and matrix are shared by all gizmo drawing, so both are put back for the
        // next drawer.
        Gizmos.color = color;
        Gizmos.matrix = matrix;
    }
}
