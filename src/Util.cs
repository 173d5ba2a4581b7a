using System;
using UnityEngine;

public static class Util
{
    public static void Marker(Vector3 pos, float life = 2.0f)
    {
        var obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        obj.transform.localScale = Vector3.one * 0.1f;
        obj.transform.position = pos;
        UnityEngine.Object.DestroyObject(obj, life);
    }
}
