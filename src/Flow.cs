/*
 * Scrolls the textures of this renderer's shared materials at one rate per material, while the
 * renderer itself is hidden.
 */
using UnityEngine;

public class Flow : MonoBehaviour
{
    private MeshRenderer _rend;
    public string TextureName = "_MainTex";
    public Vector2[] AnimationRate;

    private Material[] _mats;

    void Start()
    {
        _rend = GetComponent<MeshRenderer>();
        _rend.enabled = false;
        _mats = new Material[_rend.sharedMaterials.Length];
        for (int i = 0; i < _rend.sharedMaterials.Length; i++)
        {
            _mats[i] = _rend.sharedMaterials[i];
        }
    }

    void Update()
    {
        for (int i = 0; i < _mats.Length; i++)
        {
            if (!_mats[i].HasProperty("_ExternalTime"))
            {
                // Offsets wrap through modulo 1: a rate of 0.25 at 6 seconds gives 1.5, which
                // becomes 0.5. AnimationRate needs one entry for each material.
                Vector2 offset = new Vector2(AnimationRate[i].x * Time.time % 1, AnimationRate[i].y * Time.time % 1);
                _mats[i].SetTextureOffset(TextureName, offset);
            }
            else
            {
                // Shaders with _ExternalTime get the raw x and y phases, plus the x phase wrapped
                // to one turn in radians.
                _mats[i].SetVector("_ExternalTime", new Vector4(AnimationRate[i].x * Time.time, AnimationRate[i].y * Time.time, AnimationRate[i].x * Time.time % (Mathf.PI * 2f), 0f));
            }
        }
    }
}
