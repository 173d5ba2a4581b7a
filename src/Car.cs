/*
 * Steers a car toward its current waypoint: each frame it turns toward CurrentTarget at up to Turn
 * degrees per second and moves forward at Speed. Once within MinWaypointDistance on the horizontal
 * plane, it asks its CarPath what to do for waypoint _wp. SetTarget, Despawn and Warp are the
 * calls that change its route or remove it.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    private float Speed = 4f;
    private float Turn = 200f;
    public Vector3 CurrentTarget;
    public Animator Anim;

    [HideInInspector]
    public CarPath Path;

    private float MinWaypointDistance = 1.2f;

    private int _wp;

    // Use this for initialization
    private void Start()
	{
		Anim.SetFloat("Speed", Speed);
	}
	
	// Update is called once per frame
    private void Update()
	{
        Vector3 pos = transform.position;
        pos.y = 0;
        Vector3 targetPos = CurrentTarget;
        targetPos.y = 0;

		transform.rotation = Quaternion.RotateTowards(
			transform.rotation, Quaternion.LookRotation(CurrentTarget - transform.position), Time.deltaTime*Turn);

        transform.position += transform.TransformVector(Vector3.forward)*Time.deltaTime*Speed;

        
        
        // Squared distances avoid a square root; 1.2 squared gives a threshold of 1.44. The
        // request repeats every frame while the car stays inside that radius.
        if (Vector3.SqrMagnitude(pos-targetPos) < MinWaypointDistance*MinWaypointDistance)
        {
            Path.RequestAction(this, _wp);
        }

        Debug.DrawLine(this.transform.position, this.CurrentTarget, Color.green);
	}

	public void SetTarget(Vector3 target, int wp)
	{
        _wp = wp;
        this.CurrentTarget = target;
	}

    public void Despawn()
	{
		ObjectPoolController.Destroy(gameObject);
	}

    public void Warp(Vector3 pos)
	{
		transform.position = pos;
	}
}
