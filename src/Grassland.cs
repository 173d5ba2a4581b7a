/*
 * Holds only inspector data, namely a target transform, a width and height, and a prefab list,
 * with no behaviour of its own.
 */
using JetBrains.Annotations;
using UnityEngine;

public class Grassland : MonoBehaviour
{
    [UsedImplicitly]
    public Transform Target;

    [UsedImplicitly]
    public float Width;
    
    [UsedImplicitly]
    public float Height;

    [UsedImplicitly]
    public LinksList Prefabs;
}
