using UnityEngine;

public class Mob : MonoBehaviour
{
    public Transform Target;

    NavMeshAgent _agent;

    void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

	// Use this for initialization
	void Start ()
	{
	    _agent.SetDestination(Target.position);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
