/*
 * Waypoint trigger for mobs. A thin box collider at the point hands any collider tagged Mob to its
 * MobController's despawn check, passing the waypoint position shifted by SpawnMod. The scene view
 * shows a pin icon and, when selected, a cyan line to that shifted point.
 */
using UnityEngine;

public class MobWaypoint : MonoBehaviour
{
    public Vector3 SpawnMod;

#pragma warning disable
    private void Awake()
    {
        // If a BoxCollider is present, it is reset to a post 0.15 wide and 1 high, making the
        // trigger zone narrow around the waypoint.
        var b = GetComponent<BoxCollider>();
        if (b != null)
            b.size = new Vector3(0.15f, 1f, 0.15f);
    }

    private void OnDrawGizmosSelected()
    {
        var oldColor = Gizmos.color;

        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position, transform.position + SpawnMod);

        Gizmos.color = oldColor;
    }
#pragma warning restore

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ic_pin_drop_black_24dp", true);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Mob"))
            return;

        // Objects tagged Mob are expected to carry a MobController, since the call below uses it.
        var mob = col.gameObject.GetComponent<MobController>();
        
        mob.CheckForDespawn(transform.position + SpawnMod);
    }
}
