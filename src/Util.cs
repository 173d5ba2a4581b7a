using System;
using UnityEngine;

public static class Util
{
    /// <summary>
    /// Drops a temporary 0.1-unit cube primitive at pos as a visual marker, destroyed after life
    /// seconds (2 by default).
    /// </summary>
    public static void Marker(Vector3 pos, float life = 2.0f)
    {
        var marker = GameObject.CreatePrimitive(PrimitiveType.Cube);
        marker.transform.localScale = Vector3.one * 0.1f;
        marker.transform.position = pos;
        UnityEngine.Object.DestroyObject(marker, life);
    }
}
