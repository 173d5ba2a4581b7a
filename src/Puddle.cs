/*
 * Slows Character-tagged colliders while they are inside the trigger and spawns pooled splash
 * effects. With EffectOnStep it spawns one per step or landing; with EffectOnJump, every fourth
 * landing adds a ring effect, a sound and an achievement.
 */
using UnityEngine;

public class Puddle : MonoBehaviour
{
    public GameObject EffectPrefab;
    public bool EffectOnStep;
    public bool EffectOnJump;
    private int _jumps;
    
	private void OnTriggerEnter(Collider col)
    {
	    if (!col.CompareTag("Character"))
	    {
	        return;
	    }
        var girl = col.GetComponent<Character>();
	    if (girl)
	    {
            girl.Slow(true);
        }
	    UpdateWaterRings(girl);

	    // Entering at ground height resets the landing count, so walking in restarts the count of
	    // four while jumping in keeps it.
	    if (col.transform.position.y < 0.01f)
	    {
	        _jumps = 0;
        }
	}

    private void OnTriggerExit(Collider col)
    {
        if (!col.CompareTag("Character")) { return; }
        var girl = col.GetComponent<Character>();
        if (girl)
        {
            girl.Slow(false);
        }
	    _ground = false;
	    if (col.transform.position.y < 0.01f)
	    {
	        // Leaving at ground height resets the landing count as well.
	        _jumps = 0;
	    }
    }

    private void OnTriggerStay(Collider col)
    {
        if (!col.CompareTag("Character")) { return; }
        var girl = col.GetComponent<Character>();
	    UpdateWaterRings(girl);
    }

    /// <summary>
    /// _lastTime and _ground are shared by every character in the puddle, not tracked per
    /// character.
    /// </summary>
    private float _lastTime;
    private bool _ground;

    private void UpdateWaterRings(Character girl)
    {
	    // A landing is the call in which IsOnGround is true while the last recorded state was
	    // false.
	    var landed = girl.IsOnGround && !_ground;
	    _ground = girl.IsOnGround;
	    if (EffectOnJump && landed)
	    {
	        _jumps++;
	        if (_jumps >= 4)
	        {
	            _jumps = 0;
                var obj = ObjectPoolController.Instantiate(EffectPrefab);
	            // A normalized random direction times 1 puts the effect exactly one unit from the
	            // puddle's center on the ground plane.
	            var off = Random.insideUnitCircle.normalized * 1;
	            var pos = transform.position;
                obj.GetComponent<Effect>().PlaceAt(new Vector3(pos.x + off.x, 0, pos.z + off.y));
	            AudioController.Play("sandworm");
                Achievements.Sandworm();
            }
        }
	    if (!EffectOnStep){ return; }
        if ((girl.Speed > 0.01f && _ground) || landed)
	    {
	        // Step effects are limited to one per 0.2 s and placed under the character at height
	        // 0.
	        if (Time.time - _lastTime > 0.2f)
	        {
	            _lastTime = Time.time;
	            var obj = ObjectPoolController.Instantiate(EffectPrefab);
	            var pos = girl.transform.position;
                obj.GetComponent<Effect>().PlaceAt(new Vector3(pos.x, 0, pos.z));
            }
	    }
    }
}
