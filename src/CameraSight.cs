/*
 * Each late frame casts a ray from a point 0.7 units above the target to the camera and calls Hide
 * on the StaticObject of every SolidTransparentObject-layer collider it hits, so objects between
 * camera and target are hidden.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CameraSight : MonoBehaviour
{
    public GameObject Target;
    private int _layerMask;

    private void Awake()
    {
        _layerMask = 1 << LayerMask.NameToLayer("SolidTransparentObject");
    }

    private void LateUpdate()
    {
        if (!Target)
			return;

        var rayOrigin = Target.transform.position + Vector3.up*0.7f;
        var camPos = transform.position;
        var rayDir = camPos - rayOrigin;
        var hits = Physics.RaycastAll(rayOrigin, rayDir, rayDir.magnitude, _layerMask);

        foreach (var hit in hits)
        {
            var t = hit.collider.GetComponent<StaticObject>();
            t.Hide();
        }
    }
}
