/*
 * Spawns pooled cars onto a loop of waypoints built from this object's active children, and hands
 * each car its next target. A coroutine started in Awake adds a car every SpawnInterval seconds
 * while fewer than MaxCars are out. Cars call RequestAction at each waypoint. RequestAction either
 * points the car onward or, on the wrap to index 0 with DespawnOnLast or TeleportToFirst set,
 * despawns it and frees a slot.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class CarPath : MonoBehaviour
{
    private Transform[] _waypoint;
    public int FirstWaypoint;
    public bool TeleportToFirst, DespawnOnLast;

    public float SpawnInterval = 10f;
    public float FirstSpawnDelay = 1f;
    public int MaxCars = 2;
    public Car[] Cars;
    private int _count;

    // Use this for initialization
    private void Awake()
    {
        // Inactive children are skipped here and in the loop below, so waypoint indices count only
        // active children, in hierarchy order.
        int active = transform.Cast<Transform>().Count(tr => tr.gameObject.activeSelf);

        _waypoint = new Transform[active];
        int j = 0;
        foreach (Transform tr in transform)
        {
            if (!tr.gameObject.activeSelf) continue;

            _waypoint[j++] = tr;
        }

        StartCoroutine(CarSpawner());
	}

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    private IEnumerator CarSpawner()
    {
        yield return new WaitForSeconds(FirstSpawnDelay);

        while (true)
        {
            // _count drops only in RequestAction's despawn branch, so on a path that just loops
            // the spawner stops adding cars once MaxCars are out.
            if (_count < MaxCars)
            {
                SpawnCar(FirstWaypoint);
            }
            yield return new WaitForSeconds(SpawnInterval);
        }
    }

    public void SpawnCar(int wp)
    {
        GameObject carInstance = ObjectPoolController.Instantiate(Cars[Random.Range(0, Cars.Length)].gameObject);
        Car car = carInstance.GetComponent<Car>();
        car.transform.SetParent(transform);
        car.transform.position = _waypoint[wp].position;
        // The car faces the waypoint after wp, but it is then sent toward FirstWaypoint.
        car.transform.LookAt(_waypoint[GetNextWaypoint(wp)].position);
        car.Path = this;
        car.SetTarget(_waypoint[FirstWaypoint].position, FirstWaypoint);
        _count++;
    }

    public int GetNextWaypoint(int i)
    {
        // Wraps to the start: with four waypoints, index 3 gives 0 and index 1 gives 2.
        return (i >= _waypoint.Length - 1) ? 0 : i + 1;
    }

    void OnDrawGizmos()
    {
        if (_waypoint == null) return;

        if (_waypoint.Length > 1)
        {
            Color bak = Gizmos.color;
            Gizmos.color = Color.yellow;
            for (int i = 0; i < _waypoint.Length; i++)
            {
                Transform A = _waypoint[i];
                Transform B = _waypoint[(i == _waypoint.Length - 1) ? 0 : i + 1];
                Gizmos.DrawLine(A.position, B.position);
            }
            Gizmos.color = bak;
        }

        foreach (Transform waypoint in _waypoint)
        {
            Gizmos.DrawIcon(waypoint.position, "ic_directions_car_black_24dp");
        }
    }

    public void RequestAction(Car car, int wp)
    {
        int next = GetNextWaypoint(wp);
        // A next index of 0 means the last waypoint was passed; with neither flag set the car
        // keeps looping.
        if (next == 0 && (DespawnOnLast || TeleportToFirst))
        {
            _count--;
            car.Despawn();
            return;
        }

        car.SetTarget(_waypoint[next].position, next);
    }
}
