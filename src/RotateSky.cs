/*
 * Rotates the sky material about the Z axis at two degrees per second. The first instance takes
 * the static renderer, and any later instance disables itself.
 */
using UnityEngine;

public class RotateSky : MonoBehaviour
{
    private static MeshRenderer _rend;
    private static float _angle;

    void Awake()
    {
        if (!_rend)
        {
            _rend = GetComponent<MeshRenderer>();
        }
        else
        {
            enabled = false;
        }
    }

    void OnDestroy()
    {
        if (_rend == GetComponent<MeshRenderer>()) _rend = null;
    }

    void Update()
    {
        // The static angle is never reset, so a new sky carries on the rotation from where the
        // last one stopped.
        _angle += Time.deltaTime * 2;
        Quaternion q = Quaternion.Euler(0, 0, _angle);
        Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
        _rend.sharedMaterial.SetMatrix("_Rotation", m);
    }
}
