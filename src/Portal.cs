/*
 * Links pairs of portals that share a colour. A character who steps into one portal's small zone
 * is moved to its partner, and a coloured burst effect plays. Awake sets up the colours and the
 * navmesh link, and a larger zone fades a glow in and out. The arrival portal marks itself
 * non-operational so the character is not sent straight back; it works again once the character
 * leaves its small zone.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public PortalColor Variant;
    public Portal Target;
    public MeshRenderer Rend;
    private bool _operational = true;
    public GameObject EffectPrefab;

    private Coroutine _effectCoroutine;

    void Awake()
    {
        if (!Target)
        {
            // When Target is not set, the first other portal with the same colour becomes the
            // partner.
            Target = FindObjectsOfType<Portal>().FirstOrDefault(x => x != this && Variant == x.Variant);
        }

        var rends = GetComponentsInChildren<MeshRenderer>();
        // Lets navmesh agents cross over to the partner portal.
        GetComponent<OffMeshLink>().endTransform = Target.transform;
        Color color = GetColor();
        foreach (MeshRenderer meshRenderer in rends)
        {
            meshRenderer.material.color = color;
        }
        // The glow renderer starts fully transparent; ZoneEnter fades it in.
        Rend.material.color = new Color(color.r, color.g, color.b, 0f);
    }

    private Color GetColor()
    {
        Color result = Color.white;
        switch (Variant)
        {
            case PortalColor.Blue:
                result = new Color(0f, 1f, 1f);
                break;

            case PortalColor.Yellow:
                result = new Color(1f, 1f, 0f);
                break;

            case PortalColor.Green:
                result = new Color(0f, 1f, 0f);
                break;

            case PortalColor.Red:
                result = new Color(1f, 150 / 255f, 0f);
                break;

            case PortalColor.Magenta:
                result = new Color(1f, 0f, 1f);
                break;
            default:
                break;
        }
        return result;
    }

    public void SmallZoneEnter(Collider col)
    {
        if (!col.CompareTag("Character") || !_operational) return;

        // Teleport runs on the partner, so the flag that gets cleared is the partner's.
        Target.Teleport(col.GetComponent<Character>());
    }

    public void SmallZoneExit(Collider col)
    {
        if (!col.CompareTag("Character")) return;

        _operational = true;
    }

    public void ZoneEnter(Collider col)
    {
        // The running fade is stopped first so that two fades do not fight over the alpha.
        if (_effectCoroutine != null) StopCoroutine(_effectCoroutine);
        _effectCoroutine = StartCoroutine(FadeGlow(1f, 1.5f));
    }

    public void ZoneExit(Collider col)
    {
        if (_effectCoroutine != null) StopCoroutine(_effectCoroutine);
        _effectCoroutine = StartCoroutine(FadeGlow(0f, 2f));
    }

    private IEnumerator FadeGlow(float target, float speed)
    {
        float a = Rend.material.color.a;
        // Alpha changes by speed units per second; going from 0 to 1 at speed 1.5 takes about 0.67
        // seconds.
        while (Mathf.Abs(a - target) > 0.01f)
        {
            a = Mathf.MoveTowards(a, target, Time.deltaTime * speed);

            var col = Rend.material.color;
            Rend.material.color = new Color(col.r, col.g, col.b, a);
            yield return null;
        }
        // A cleared handle tells ZoneEnter and ZoneExit that no fade is running.
        _effectCoroutine = null;
    }


    private void Teleport(Character girl)
    {
        girl.ForcePosition(transform.position);
        if (girl.IsMain())
        {
            Level.Main.Teleport(transform.position);
        }
        _operational = false;

        GameObject g = ObjectPoolController.Instantiate(EffectPrefab);
        PortalEffect p = g.GetComponent<PortalEffect>();
        p.SetColor(GetColor());
        p.AttachTo(girl.transform);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ic_sync_black_24dp");
        if (!Target) return;

        Color col = Gizmos.color;
        Gizmos.color = GetColor();
        Gizmos.DrawLine(transform.position, Target.transform.position);
        Gizmos.color = col;
    }
}
