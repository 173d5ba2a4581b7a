/*
 * Keeps up to MaxMobs wandering mobs alive around the enabled MobWaypoint children. Spawns run as
 * coroutines that check the cap only after their wait, then place a mob at a waypoint and hand it
 * to its MobController. The public methods MobSpawned, MobDespawned and MobCaptured take a mob
 * through activation, removal and capture. Each finished walk either despawns the mob or picks a
 * new waypoint after a short delay, and each despawn schedules a replacement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MobSpawner : MonoBehaviour {

    public float WaypointDelayMin = 2;
    public float WaypointDelayMax = 4;
    
    // now all mobs shares same config
    private float LimitAgeMin = 10;
    private float LimitAgeMax = 12;
    /// <summary>
    /// Random.Range on floats includes both ends, so a respawn waits between 5 and 20 seconds.
    /// </summary>
    private float SpawnDelayMin = 5;
    private float SpawnDelayMax = 20;

    public string MobKey = "Squirrel";
    public int MaxMobs = 5;
    public bool SelectRandomWaypoint = true;

    private MobWaypoint[] _targets;
    /// <summary>
    /// _lastTarget and _nextPoint are shared by all mobs of this spawner, not kept per mob.
    /// </summary>
    private Transform _lastTarget;
    private int _nextPoint;

    private readonly HashSet<Character> _chars = new HashSet<Character>();
    private void Start() {
        // Only enabled waypoints under this object are used as spawn points and walk targets.
        _targets = gameObject.GetComponentsInChildren<MobWaypoint>().Where(x => x.enabled).ToArray();
        Init();
    }

    private void Init() {
        // Initial spawns wait only 0.1 seconds instead of the normal spawn delay.
        for (int i = 0; i < MaxMobs; i++) {
            SpawnMob(true);
        }
    }

    private void SpawnMob(bool first = false) {
        StartCoroutine(DoSpawnMob(first));
    }

    private IEnumerator DoSpawnMob(bool first) {
        if (!first) {
            yield return new WaitForSeconds(Random.Range(SpawnDelayMin, SpawnDelayMax));
        }else {
            yield return new WaitForSeconds(0.1f);
        }

        // The cap is checked after the wait, so a queued spawn stops here when other spawns have
        // already filled the set.
        if (_chars.Count >= MaxMobs) yield break;

        // Without random selection every mob spawns at the first waypoint.
        MobWaypoint src = _targets[SelectRandomWaypoint ? Random.Range(0, _targets.Length) : 0];
        
        GameObject inst = LinkManager.GetInstance(MobKey, 
            src.transform.position + src.SpawnMod,
            src.transform.rotation);

        Character ch = inst.GetComponent<Character>();
        // The mob starts turned off; MobSpawned turns it back on and sends it walking.
        ch.TurnOff();

        // Added before it appears, so the cap also counts mobs that are still appearing.
        _chars.Add(ch);

        MobController mob = ch.GetComponent<MobController>();
        
        mob.Init(this);
        mob.AppearTo(src.transform.position, Random.Range(LimitAgeMin, LimitAgeMax));

    }

    private void EndWalk(Character ch) {

        MobController mob = ch.GetComponent<MobController>();

        // A mob flagged as despawning ends its walk by despawning; any other waits 2 to 4 seconds
        // and walks to a new waypoint.
        if (mob.IsDespawning) {
            mob.Despawn();
        }else {
            DoSelectNewTarget(ch);
        }
    }

    private void DoSelectNewTarget(Character ch) {
        StartCoroutine(SelectNewTarget(ch, Random.Range(WaypointDelayMin, WaypointDelayMax)));
    }

    private IEnumerator SelectNewTarget(Character ch, float delay) {

        yield return new WaitForSeconds(delay);
        
        Transform target;
        if (SelectRandomWaypoint) {
            // Rerolls until the pick differs from the last target this spawner handed out; with a
            // single waypoint it takes that one.
            do {
                target = _targets[Random.Range(0, _targets.Length)].transform;
            }
            while (target == _lastTarget && _targets.Length > 1);
        }
        else {
            // Sequential mode wraps around: with three waypoints _nextPoint runs 0, 1, 2, 0.
            _nextPoint = _nextPoint >= _targets.Length - 1 ? 0 : _nextPoint + 1;
            target = _targets[_nextPoint].transform;
        }

        // The mob may have been destroyed during the wait; Unity's null check on destroyed objects
        // catches that.
        if (!ch) yield break;

        ch.ForceWalk(target);
        _lastTarget = target;
    }

    public void MobDespawned(Character ch) {
        _chars.Remove(ch);
        SpawnMob();
    }

    public void MobSpawned(Character ch) {
        ch.TurnOn();
        ch.OnEndWalk.AddListener(EndWalk);
        // Each newly activated mob resets the sequence, so its first sequential target is index 1
        // when there are at least two waypoints.
        _nextPoint = 0;
        DoSelectNewTarget(ch);
    }

    private void OnDrawGizmosSelected() {
        Color oldC = Gizmos.color;
        Gizmos.color = Color.red;
        if (_targets != null) {
            for (int i = 0; i < _targets.Length; i++) {
                MobWaypoint src = _targets[i];
                // Draws the waypoints as a closed loop, last back to first.
                MobWaypoint dst = _targets[i == _targets.Length - 1 ? 0 : i + 1];
                Gizmos.DrawLine(src.transform.position, dst.transform.position);
            }
        }
        Gizmos.color = oldC;
    }

    public void MobCaptured(Character ch) {
        MedalController.Show(ch.GetComponent<MobController>().AnimalType);
        _chars.Remove(ch);
        Destroy(ch.gameObject);
        // Capturing one mob deactivates the whole spawner object, which also stops its pending
        // spawn coroutines.
        UITools.Off(gameObject);
        SquirrelCounter.Main.Add();
    }
}
