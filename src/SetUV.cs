/*
 * Every frame, maps the quad's UVs onto cell X, Y of a Width by Height grid texture.
 */
using UnityEngine;

public class SetUV : MonoBehaviour
{
    public int X;
    public int Y;
    public int Width = 4;
    public int Height = 4;

    // Update is called once per frame
    void Update ()
    {
        var mesh = GetComponent<MeshFilter>().mesh;

        var uvs = new[] {new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1)};

        // Width 4, Height 4, X 1 and Y 2 give U 0.25 to 0.5 and V 0.5 to 0.75.
        float u = 1f/Width;
        float v = 1f/Height;
        float x = X*u;
        float y = Y*v;
        float xx = x + u;
        float yy = y + v;

        uvs[0] = new Vector2(x, y);
        uvs[1] = new Vector2(xx, yy);
        uvs[2] = new Vector2(xx, y);
        uvs[3] = new Vector2(x, yy);

        mesh.uv = uvs;
    }
}
