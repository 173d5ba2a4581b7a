/*
 * Writes the game time into the shared material's named float each LateUpdate, which drives every
 * renderer that uses that material.
 */
using UnityEngine;

public class ShaderTime : MonoBehaviour
{

    private MeshRenderer _rend;
    public string Property = "_ExternalTime";

    void Awake()
    {
        _rend = GetComponent<MeshRenderer>();
    }

    void LateUpdate()
    {
        _rend.sharedMaterial.SetFloat(Property, Time.time);
    }
}
