/*
 * Moves a guide ball along the nav mesh toward a goal, then removes it in a puff of smoke. Init
 * places the ball, picks a target from the level type and run mode, and starts Tick. Tick calls
 * Finish once the target is reached or gone, or the guide time runs out. Every frame, Update walks
 * the ball across off-mesh links by hand and holds it still while the girl lags too far behind.
 * Finish ends the guide and returns the object to the pool.
 */
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using MoreLinq;
using UnityEngine;

public class MagicBall : MonoBehaviour
{
    [UsedImplicitly]
    public string SoundGuideStart = "pickup_key";
    [UsedImplicitly]
    public string SoundGuideStop  = "guide";
    /// <summary>
    /// Arrival radius: Tick finishes within 0.1 units of the target (squared distance below 0.01),
    /// and Update subtracts it from the girl's max speed.
    /// </summary>
    private const float MAX_DIST_TARGET = .1f;
    /// <summary>
    /// The ball waits while it is 0.8 units or more from the girl on the ground plane.
    /// </summary>
    private const float MAX_DIST_GIRL = .8f;
    [UsedImplicitly]
    public Transform BallBone;
    [UsedImplicitly]
    public Transform Shadow;
    [UsedImplicitly]
    public Animation Anim;
    [UsedImplicitly]
    public GameObject SmokePrefab;
    /// <summary>
    /// Static, so in Star2 runs later balls reuse the coin an earlier ball chose until Cleanup
    /// clears it.
    /// </summary>
    private static Transform LastCoin;
    private MeshRenderer _shadow;
    private NavMeshAgent _agent;
    private Character _girl;
    private Transform _target;
    private Coroutine _tick;
    /// <summary>
    /// Area index of the "Teleport" area; CheckForLink crosses links in this area instantly and
    /// walks the others itself, because automatic traversal is turned off.
    /// </summary>
    private int _teleport;
    private bool _offMesh;
    private Coroutine _refresh;
    private float _endTime;

    public static void Cleanup()
    {
        LastCoin = null;
    }

    void Awake()
    {
        _teleport = NavMesh.GetAreaFromName("Teleport");
        if (Anim)
            foreach (AnimationState a in Anim)
                a.speed = 1.5f;
        if (Shadow)
            _shadow = Shadow.GetComponent<MeshRenderer>();
        _agent = GetComponent<NavMeshAgent>();
        _agent.autoTraverseOffMeshLink = false;
        // When navigation changes, an active ball that has a target requests its path again; the
        // listener is removed in OnDestroy.
        Level.Main.OnNavigationUpdated.AddListener(NavigationUpdatedHandler);
    }

    void NavigationUpdatedHandler()
    {
        if (!isActiveAndEnabled || !_target)
            return;
        _agent.SetDestination(_target.position);
        _agent.Resume();
    }

    void OnDestroy()
    {
        if (Level.Main != null)
            Level.Main.OnNavigationUpdated.RemoveListener(NavigationUpdatedHandler);
        if (_tick != null)
            StopCoroutine(_tick);
        if (_refresh != null)
            StopCoroutine(_refresh);
    }

    IEnumerator Tick()
    {
        // Polls every 0.25 s; leaving the loop because the ball was deactivated or timed out also
        // ends in Finish.
        while (isActiveAndEnabled && Time.time < _endTime)
        {
            if (!_target || (transform.position - _target.position).sqrMagnitude < MAX_DIST_TARGET*MAX_DIST_TARGET)
            {
                Finish();
                yield break;
            }
            yield return new WaitForSeconds(.25f);
        }
        Finish();
    }

    void CheckForLink()
    {
        Debug.DrawLine(transform.position, _agent.destination, Color.yellow);
        if (!_offMesh && _agent.isOnOffMeshLink)
        {
            if (_agent.currentOffMeshLinkData.activated)
                _offMesh = true;
        }
        // Teleport links are completed at once, moving the agent to the far side without the
        // manual walk below.
        if (_offMesh && _agent.currentOffMeshLinkData.offMeshLink.area == _teleport)
        {
            _offMesh = false;
            _agent.CompleteOffMeshLink();
            _agent.Resume();
        }
        if (_offMesh)
        {
            OffMeshLinkData data = _agent.currentOffMeshLinkData;
            // Steps toward the link end at this frame's desired speed, e.g. 3 units/s over 0.02 s
            // moves 0.06 units.
            Vector3 p = Vector3.MoveTowards(transform.position, data.endPos, _agent.desiredVelocity.magnitude*Time.deltaTime);
            _agent.Move(p - transform.position);
            if (Vector3.Distance(transform.position, data.endPos) < .05f)
            {
                _offMesh = false;
                _agent.CompleteOffMeshLink();
                _agent.Resume();
                Debug.LogError("FINISH OFF JUMP 1");
            }
        }
    }

    void Finish()
    {
        AudioController.Play(SoundGuideStop);
        Level.Main.Ctrl.StopGuide();
        _tick = null;
        if (_refresh != null)
            StopCoroutine(_refresh);
        _refresh = null;
        _agent.Stop();
        _agent.enabled = false;
        ObjectPoolController.Destroy(gameObject);
        SpawnSmoke();
    }

    /// <summary>
    /// Priority: the nearest mob on Squirrels levels, a chest in Daily runs, otherwise a key, then
    /// a coin in Star2 runs, then the finish point. The Squirrels and Daily cases stop there even
    /// with no match, leaving _target as it was.
    /// </summary>
    void SelectTarget()
    {
        Collectable[] cols = FindObjectsOfType<Collectable>();

        if (Semaphore.LastLevel().Type == LevelType.Squirrels)
        {
            SelectTargetMob();
            return;
        }
        if (Semaphore.LastRunMode == LevelRunMode.Daily)
        {
            SelectTargetChest(cols);
            return;
        }
        if (SelectTargetKey(cols))
            return;
        if (Semaphore.LastRunMode == LevelRunMode.Star2 && SelectTargetCoin(cols))
            return;
        SelectTargetFinish();
    }

    void SelectTargetMob()
    {
        MobController[] mobs = FindObjectsOfType<MobController>();
        if (mobs.Length == 0)
            return;
        MobController nearest = mobs.MinBy(x => (x.transform.position - transform.position).sqrMagnitude);
        _target = nearest.transform;
        // Mobs move, so the path to this one is refreshed on a timer.
        _refresh = StartCoroutine(RefreshPath());

    }

    /// <summary>
    /// Re-aims every 2 s until the target is gone, the ball is inactive or the time is up.
    /// </summary>
    IEnumerator RefreshPath()
    {
        do
        {
            yield return new WaitForSeconds(2);
            if (_target)
                _agent.SetDestination(_target.position);
        } while(_target && isActiveAndEnabled && Time.time < _endTime);
        Debug.LogError("RefreshPath ended");
    }

    bool SelectTargetChest(Collectable[] cols)
    {
        Collectable c = cols.FirstOrDefault(x => x.Kind == CollectableType.Chest);
        if (c != null)
        {
            _target = c.transform;
            return true;
        }
        return false;
    }

    bool SelectTargetKey(Collectable[] cols)
    {
        Collectable c = cols.FirstOrDefault(x => x.Kind == CollectableType.Key);
        if (c != null)
        {
            _target = c.transform;
            return true;
        }
        return false;
    }

    bool SelectTargetCoin(Collectable[] cols)
    {
        // A destroyed coin compares equal to null through Unity's overloaded operator, so once the
        // shared coin is collected, the coin nearest the girl is picked instead.
        if (LastCoin != null)
        {
            _target = LastCoin;
            return true;
        }
        if (cols.Any(x => x.Kind == CollectableType.Coin))
        {
            Vector3 girlPos = Level.Main.Girl.transform.position;
            Collectable c = cols
                .Where(x => x.Kind == CollectableType.Coin)
                .MinBy(x => (x.transform.position - girlPos).sqrMagnitude);
            _target = c.transform;
            LastCoin = _target;
            return true;
        }
        return false;
    }

    void SelectTargetFinish()
    {
        _target = FindObjectOfType<FinishPoint>().transform;
    }


    void Update()
    {
        CheckForLink();
        // The shadow shrinks as the bone rises: a local z of 0 gives scale 1, 0.4 gives 0.8, and 1
        // or more gives 0.5.
        if (Shadow)
            _shadow.material.SetFloat("_Scale", Mathf.Lerp(1, .5f, Mathf.Clamp01(BallBone.localPosition.z/1)));


        // E.g. a girl max speed of 4 gives an agent speed of 3.9.
        _agent.speed = _girl.GetMaxSpeed() - MAX_DIST_TARGET;
        // The girl's position at the ball's height, so height differences don't count toward the
        // wait distance.
        Vector3 girlPos = new Vector3(_girl.transform.position.x, transform.position.y, _girl.transform.position.z);
        {
            if ((transform.position - girlPos).sqrMagnitude >=  MAX_DIST_GIRL*MAX_DIST_GIRL)
            {
                _agent.Stop();
                return;
            }
            _agent.Resume();
        }
    }

    public void Init(Vector3 pos, float guideTime)
    {
        AudioController.Play(SoundGuideStart);

        _girl = Level.Main.Girl;
        _endTime = Time.time + guideTime;
        Vector3 newPos = new Vector3(pos.x, pos.y + .001f, pos.z);
        transform.position = newPos;
        _agent.enabled = true;

        // A start point off the nav mesh is snapped to the closest edge the agent finds; if none
        // is found, the ball stays where placed.
        if (!_agent.isOnNavMesh)
        {
            NavMeshHit hit;
            if (_agent.FindClosestEdge(out hit))
            {
                transform.position = hit.position;
                Debug.LogWarning("Fixed off navmesh position");
            }
            else
            {
                Debug.LogError("Unable to fix off navmesh position");
            }
        }
        SelectTarget();
        // With no target, the ball finishes at once, which still stops the guide.
        if (_target != null)
        {
            _agent.SetDestination(_target.position);
            _tick = StartCoroutine(Tick());
            SpawnSmoke();
        }
        else
            Finish();
    }

    private void SpawnSmoke()
    {
        Vector3 bonePos = BallBone.position;
        // Smoke never spawns below height 0.3: a bone at y 0.1 gives y 0.3.
        if (bonePos.y < .3f)
            bonePos = new Vector3(bonePos.x, .3f, bonePos.z);
        GameObject s = ObjectPoolController.Instantiate(SmokePrefab);
        Effect e = s.GetComponent<Effect>();
        e.AttachTo(Camera.main.transform);
        s.transform.position = bonePos;
    }

}
