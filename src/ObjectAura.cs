/*
 * Marks an interactable zone in the library. When a Character-tagged collider enters, it shows the
 * optional highlight and reports itself to HomeLibrary through AuraEntered; on exit it hides the
 * highlight and reports null, which clears the current item.
 */
using JetBrains.Annotations;
using UnityEngine;

public class ObjectAura : MonoBehaviour
{
    public HomeLibrary Home;
    public GameObject Clicker;
    public GameObject Highlight;
    public string MsgId;

    [UsedImplicitlyAttribute]
    private void Awake()
    {
        if (Highlight != null)
        {
            Highlight.Off();
        }
    }

    [UsedImplicitlyAttribute]
    private void OnDestroy()
    {
    }

    [UsedImplicitlyAttribute]
    public void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Character"))
        {
            return;
        }
        if (Highlight != null)
        {
            Highlight.On();
        }
        Home.AuraEntered(this);
    }

    [UsedImplicitlyAttribute]
    public void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Character"))
        {
            return;
        }
        if (Highlight != null)
        {
            Highlight.Off();
        }
        Home.AuraEntered(null);
    }
}
