/*
 * Drives one spawned mob through its lifecycle for a MobSpawner. Init stores the spawner, and
 * AppearTo runs a spawn jump toward a point and reports MobSpawned. CheckForDespawn flags the mob
 * once it outlives its max age, and Despawn runs a jump toward the last recorded target, reports
 * MobDespawned and destroys the object. Spawn and despawn clips are time-scaled to span the travel
 * time, and optional pooled effects and sounds fire at a chosen fraction of the path. Collectable
 * mobs report MobCaptured when a Character-tagged collider enters their trigger, and end their
 * walk when the main character comes too close.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

public class MobController : MonoBehaviour
{
    private const float CRITICAL_PROXIMITY = 1.5f;
    private const float PROXIMITY_CHECK_INTERVAL = 1;

    [UsedImplicitly]
    public bool IsCollectable;

    [UsedImplicitly] public BonusAnimal AnimalType = BonusAnimal.Squirrel;

    public float AnimRunMul = 1.0f;
    [Tooltip("Spawn animation clip Length")] [UsedImplicitly]
    public float AnimLenSpawn = 1.0f;
    [Tooltip("Despawn animation clip Length")] [UsedImplicitly]
    public float AnimLenDespawn = 1.0f;
    public float AnimSpeedSpawn = 2f;
    public float AnimSpeedDespawn = 2f;
    [Range(0f, 1f)]
    public float SpawnEffectPos = 0.2f;
    [Range(0f, 1f)]
    public float DespawnEffectPos = 0.8f;
    public bool LookAtEnd = true;
    
    /// <summary>
    /// Set only by CheckForDespawn. The actual despawn starts when another caller invokes Despawn.
    /// </summary>
    public bool IsDespawning;

    private float _spawnTime;
    /// <summary>
    /// Lifetime in seconds given to AppearTo. Values below 0.1 mean the mob never becomes due for
    /// despawn.
    /// </summary>
    private float _maxAge;

    private Character _char;

    private NavMeshAgent _agent;

    private MobSpawner _spawner;
    
    public GameObject SpawnEffect;
    public GameObject DespawnEffect;
    public float SpawnEffectDelay;
    public float DespawnEffectDelay;

    public bool NoMoveDespawn;
    public bool HideShadowOnJump;

    public string SpawnSoundKey;
    public string DespawnSoundKey;
    
    [UsedImplicitly]
    private void Awake()
    {
        _char = GetComponent<Character>();
        _agent = GetComponent<NavMeshAgent>();
    }

    private bool IsNearGirl()
    {
        // A mob whose own Character is the main one is never treated as near.
        if (_char.IsMain())
        {
            return false;
        }
        if (!Level.Main.Girl)
        {
            return false;
        }
        var sqrDistance = Vector3.SqrMagnitude((Level.Main.Girl.transform.position - transform.position));
        // Squared distances avoid a square root; the threshold is 1.5² = 2.25.
        return sqrDistance < CRITICAL_PROXIMITY * CRITICAL_PROXIMITY;
    }

    private float _prevRepath;

    private void Update()
    {
        if (!IsCollectable)
        {
            return;
        }
        // _prevRepath changes only when a repath happens. This limits repaths to one per second of
        // unscaled time, while the proximity check itself runs every frame in between.
        if (Time.unscaledTime - _prevRepath < PROXIMITY_CHECK_INTERVAL)
        {
            return;
        }
        if (!IsNearGirl())
        {
            return;
        }
        // Without a path this error is logged on every frame the mob stays near, since _prevRepath
        // is not updated on this branch.
        if (!_agent.hasPath)
        {
            Debug.LogError("NEAR, BUT NO PATH", gameObject);
            return;
        }
        Debug.LogError("PROXIMITY REPATH", gameObject);
        _prevRepath = Time.unscaledTime;
        
        _char.EndWalk();
    }

    [UsedImplicitly]
    private void OnTriggerEnter(Collider col)
    {
        if (!IsCollectable)
        {
            return;
        }
        if (!col.CompareTag("Character"))
        {
            return;
        }        
        // Stops every coroutine hosted on this component, including the spawn or despawn movement
        // and the spawn effect, so none can move the mob or report to the spawner after capture. A
        // despawn effect already running on Level.Main is not stopped.
        StopAllCoroutines();
        _spawner.MobCaptured(_char);
    }
    
    /// <summary>
    /// Must be called before AppearTo or any capture, because spawn, despawn and capture all report
    /// to this spawner.
    /// </summary>
    public void Init(MobSpawner mobSpawner)
    {
        _spawner = mobSpawner;
    }

    private void DisappearTo(Vector3 pos)
    {
        // Travel time is distance over AnimSpeedDespawn. DespawnAnimation, started below, sets
        // AnimDespawnMul again before its first yield.
        var len = Vector3.Distance(transform.position, pos);
        var time = len / AnimSpeedDespawn;
        
        _char.Anim.SetFloat("AnimDespawnMul", time / AnimLenDespawn);
        _char.TurnOff();
        
        // The effect fires when the mob is DespawnEffectPos of the way along. Distance 4 at speed
        // 2 takes 2 s, so with 0.8 it fires after 1.6 s, at the point DespawnEffectStart places
        // 80% along the path.
        var delay = NoMoveDespawn ? DespawnEffectDelay : DespawnEffectPos * time;
        if (DespawnEffect)
        {
            // Hosted on Level.Main because this object is destroyed when DespawnAnimation ends,
            // which would stop a coroutine running here.
            Level.Main.StartCoroutine(DespawnEffectStart(transform.position, pos, delay));
        }
        
        StartCoroutine(DespawnAnimation(pos));
    }

    private IEnumerator SpawnEffectStart(Vector3 startPos, Vector3 endPos, float delay)
    {
        // A zero or negative delay still defers the effect to the end of the current frame.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        var obj = ObjectPoolController.Instantiate(SpawnEffect);
        var eff = obj.GetComponent<Effect>(); 
        // Placement uses the SpawnEffectPos fraction of the path, while the timing comes from
        // SpawnEffectDelay alone.
        var place = Vector3.Lerp(startPos, endPos, SpawnEffectPos);
        eff.PlaceAt(place);
        
        if (!string.IsNullOrEmpty(SpawnSoundKey))
        {
            AudioController.Play(SpawnSoundKey, place);
        }
        
        if (LookAtEnd)
        {
            obj.transform.LookAt(endPos);
        }
    }

    private IEnumerator DespawnEffectStart(Vector3 startPos, Vector3 endPos, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        
        var obj = ObjectPoolController.Instantiate(DespawnEffect);
        var eff = obj.GetComponent<Effect>(); 
        var place = Vector3.Lerp(startPos, endPos, DespawnEffectPos);
        eff.PlaceAt(place);
        
        if (!string.IsNullOrEmpty(DespawnSoundKey))
        {
            AudioController.Play(DespawnSoundKey, place);
        }
        
        if (LookAtEnd)
        {
            // Turns the despawn effect away from the end point: LookRotation toward endPos, then
            // rotated 180° about Y.
            obj.transform.rotation = Quaternion.LookRotation(endPos - place) * Quaternion.Euler(0,180,0);
        }
    }

    public void AppearTo(Vector3 pos, float maxAge)
    {
        // CheckForDespawn later compares against the spawn time and max age stored here.
        _spawnTime = Time.time;
        _maxAge = maxAge;
        transform.LookAt(pos);
        StartCoroutine(SpawnAnimation(pos));
    }

    private IEnumerator SpawnAnimation(Vector3 pos)
    {
        var dist = Vector3.Distance(transform.position, pos);
        
        _char.Anim.SetFloat("AnimRunMul", AnimRunMul);

        if (SpawnEffect)
        {
            StartCoroutine(SpawnEffectStart(transform.position, pos, SpawnEffectDelay));
        }
        _char.Anim.SetTrigger("Spawn");
        
        if (HideShadowOnJump && _char.Shadow)
        {
            UITools.Off(_char.Shadow.gameObject);
        }

        // A near-zero hop plays the spawn clip in place at normal speed and waits its full length.
        if (dist < 0.01f)
        {
            _char.Anim.SetFloat("AnimSpawnMul", 1);
            yield return new WaitForSeconds(AnimLenSpawn);
        }
        else
        {
            var time = dist / AnimSpeedSpawn;
            // Scales the clip to fill the travel time. Distance 3 at AnimSpeedSpawn 2 takes 1.5 s,
            // so a 1 s clip plays at 1/1.5 ≈ 0.67.
            _char.Anim.SetFloat("AnimSpawnMul", AnimLenSpawn / time);
            _char.Speed = AnimSpeedSpawn;
            _char.Anim.SetFloat("Speed", AnimSpeedSpawn);
            
            var t = Time.time;
            do
            {
                // Elapsed time is measured between iterations with Time.time. The first iteration
                // runs in the same frame t was read, so it moves nothing. The loop ends within 0.1
                // units of pos (squared distance 0.01).
                var deltaTime = Time.time - t;
                t = Time.time;
                transform.position = Vector3.MoveTowards(transform.position, pos, deltaTime * AnimSpeedSpawn);
                yield return null;
            } while (Vector3.SqrMagnitude(pos - transform.position) > 0.01f);
        }

        if (HideShadowOnJump && _char.Shadow)
        {
            UITools.On(_char.Shadow.gameObject);
        }
        
        // Speed is reset and MobSpawned is reported only after the jump has finished.
        _char.Speed = 0f;
        _spawner.MobSpawned(_char);
    }

    private IEnumerator DespawnAnimation(Vector3 pos)
    {
        if (HideShadowOnJump && _char.Shadow)
        {
            UITools.Off(_char.Shadow.gameObject);
        }

        transform.LookAt(pos);
        _char.Anim.SetTrigger("Despawn");
        var dist = Vector3.Distance(transform.position, pos);
        var t = Time.time;
        // NoMoveDespawn plays the clip in place at normal speed for AnimLenDespawn seconds.
        // Otherwise the clip rate is speed × clip length / distance, so it spans the run; speed 2,
        // length 1 and distance 4 give 0.5.
        if (NoMoveDespawn)
        {
            _char.Anim.SetFloat("AnimDespawnMul", 1);
            yield return new WaitForSeconds(AnimLenDespawn);
        }
        else
        {
            _char.Anim.SetFloat("AnimDespawnMul", AnimSpeedDespawn * AnimLenDespawn / dist);
            _char.Anim.SetFloat("Speed", AnimSpeedDespawn);
            
            do
            {
                var deltaTime = Time.time - t;
                t = Time.time;
                transform.position = Vector3.MoveTowards(transform.position, pos, deltaTime * AnimSpeedDespawn);
                // Shows the remaining path in the Scene view on each frame of the run.
                Debug.DrawLine(transform.position, pos, Color.red);
                yield return null;
            } while (Vector3.SqrMagnitude(pos - transform.position) > 0.01f);
        }
        _spawner.MobDespawned(_char);
        
        // The shadow hidden at the start of the despawn is not turned back on, because the object
        // is destroyed here.
        DestroyObject(gameObject);
    }

    private Vector3 _despawnTarget;
    public void CheckForDespawn(Vector3 v)
    {
        // The target is stored on every call, even after the flag is set, so Despawn uses the most
        // recent one.
        _despawnTarget = v;
        if (IsDespawning) { return; }
        // The mob is not yet due while it is younger than _maxAge, and never when _maxAge is below
        // 0.1. Spawned at 5 s with max age 10, it is flagged on the first call at or after 15 s.
        if ((Time.time - _spawnTime < _maxAge) || (_maxAge < 0.1f))
        {
            return;
        }
        
        IsDespawning = true;
    }

    public void Despawn()
    {
        // Uses the target from the latest CheckForDespawn call; without one, it is the zero
        // vector.
        DisappearTo(_despawnTarget);
    }
}
