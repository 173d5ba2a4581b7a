using UnityEngine;

/* ************************************************************
 * Scrolling material by offset
 ************************************************************ */

public class FlowOffset : MonoBehaviour
{
    //Link MeshRenderer to be scroll (set it in Inspector)
    public MeshRenderer Renderer;

    //Default Vector for Offset per second
    private Vector2 _offset = Vector2.zero;

    //Default Vector for Rate of Animation time
    public Vector2 AnimationRate = new Vector2(0.0f, 1.0f);

    //Default name of Property texture in materials (by default "_MainTex")
    public string TextureName = "_MainTex";

    //Update once but before performing any calculations
    void Awake()
    {
        //If linked material not set it to own MeshRenderer
        if (!Renderer)
        {
            Renderer = GetComponent<MeshRenderer>();
        }
    }
    //Update main process happening after all calculations are complete
    void LateUpdate()
    {

        //Calculate Offset per second with normalize
        _offset = new Vector2(AnimationRate.x * Time.time % 2.0f, AnimationRate.y * Time.time % 2.0f);

        //Set the offset, of only if MeshRenderer is enabled
        if (Renderer.enabled)
        {
            Renderer.sharedMaterial.SetTextureOffset(TextureName, _offset);
        }
    }
}
