/*
 * Plays a flipbook animation from a horizontal strip of FramesCount frames by sliding a quad's U
 * coordinates while V stays 0 to 1. It starts at FirstFrame, or at a random frame, and advances at
 * Fps.
 */
using UnityEngine;

public class AnimateUV : MonoBehaviour
{
    public bool RandomFrame = true;
    public int FramesCount = 10;
    public float Fps;
    public int FirstFrame;

    Mesh _mesh;
    Vector2[] _uv;
    float _startTime;
    int _last;

    void Awake()
    {
        _startTime = Time.time;
        _last = FirstFrame;
        _mesh = GetComponent<MeshFilter>().mesh;
        _uv = new [] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) };
        if (RandomFrame)
        {
            FirstFrame = Random.Range(0, FramesCount);
        }
        UpdateUV(FirstFrame);
    }

    void Update()
    {
        float t = Time.time - _startTime; // Local time

        // The frame index wraps: FirstFrame 7, Fps 4 and t 1.1 give 7 + 4 = 11, and 11 % 10 = 1.
        int frame = FirstFrame + (int) (t*Fps);
        frame = frame % FramesCount;

        // Mesh UVs are rewritten only when the frame changes.
        if (_last != frame)
        {
            UpdateUV(frame);
        }

    }

    void UpdateUV(int index)
    {
        _last = index;
        // Frame 3 of 10 spans U 0.3 to 0.4; the four corners keep the V values set in Awake.
        _uv[0].x = (float) index/FramesCount;
        _uv[1].x = _uv[0].x + 1f/FramesCount;
        _uv[2].x = _uv[1].x;
        _uv[3].x = _uv[0].x;
        _mesh.uv = _uv;
    }
}
