/*
 * Shows a trophy on the shelf. With DisableGray set, the model is simply turned on or off;
 * otherwise an uncollected trophy is dimmed with a shared translucent material. Init fetches the
 * renderer, so it must run before GreyOn or GreyOff; SetTrophy calls it.
 */
using UnityEngine;

public class ShelvedTrophy : MonoBehaviour
{
    public BonusAnimal Animal = BonusAnimal.Trophy;
    public PartialItem.Variant Variant;
    public GameObject Shine;
    public GameObject Model;
    public bool DisableGray;
    private MeshRenderer _rend;
    /// <summary>
    /// One material is shared by every shelved trophy and built on first need. OnDestroy clears it,
    /// so the next Init builds a new one.
    /// </summary>
    private static Material _grey;

    private void Init()
    {
        if (DisableGray)
            return;

        if (_rend == null) _rend = Model.GetComponentInChildren<MeshRenderer>();
        if (_grey == null)
        {
            _grey = new Material(Shader.Find("Maze/Alpha Object"));
            _grey.SetColor("_Color", new Color(1f, 1f, 1f, 0.1f));
        }
    }

    void OnDestroy()
    {
        if (_grey != null)
            _grey = null;
    }

    public void SetTrophy(bool mode)
    {
        Init();

        if (DisableGray)
        {
            UITools.Turn(Model, mode);
        }
        else
        if (!mode)
        {
            _rend.material = _grey;
            GreyOff();
        }
    }

    public void SetShine(bool mode)
    {
        UITools.Turn(Shine, mode);
    }

    public void GreyOn()
    {
        if (DisableGray)
            return;
        _rend.material.SetColor("_Color", new Color(1f, 1f, 1f, 0.1f));
    }

    public void GreyOff()
    {
        if (DisableGray)
            return;

        _rend.material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
    }
}
