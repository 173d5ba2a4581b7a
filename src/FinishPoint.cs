/*
 * Finish trigger for a maze. When the character enters, it is made to walk to WalkTo while the
 * camera plays a cinematic from Camera1 to Camera2, and the level is marked finished. When the
 * walk ends, EndForceWalk restores control and the camera, removes its own listener and shows the
 * results window.
 */
using UnityEngine;

public class FinishPoint : MonoBehaviour
{
	public Transform WalkTo;
	public Transform Camera1;
	public Transform Camera2;
	public float TransitionTime = 2.5f;
	public AnimationCurve TransitionCurve = AnimationCurve.Linear(0, 0, 1, 1);

	private void Awake()
	{
		// The camera points only serve as positions for the cinematic, so their objects are
		// switched off.
		if (Camera1)
		{
			UITools.Off(Camera1.gameObject);
		}

		if (Camera2)
		{
			UITools.Off(Camera2.gameObject);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag("Character"))
		{
			return;
		}

		Level.Main.Girl.OnEndWalk.AddListener(EndForceWalk);
		Level.Main.Girl.ForceWalk(WalkTo, 1.2f);
		Level.Main.FinishLevel();

		CameraFollow c = Camera.main.GetComponent<CameraFollow>();
		c.StartCinematic(Camera1, Camera2, TransitionTime, TransitionCurve);
		Level.Main.EnableSkipWalk();
	}

	public void EndForceWalk(Character ch)
	{
		Level.Main.DisableSkipWalk();
		Debug.Log("LEVEL END");
		Level.Main.Ctrl.On();
		Camera.main.GetComponent<CameraFollow>().EndCinematic();
		Level.Main.Girl.OnEndWalk.RemoveListener(EndForceWalk);
		Level.Main.ShowEndLevel();
	}

	private void OnDrawGizmos()
	{
		Color c = Gizmos.color;
		Gizmos.DrawIcon(WalkTo.position, "ic_flag_2x", true);

		if (Camera1 && Camera2)
		{
			Vector3 betweenPos = Vector3.Lerp(Camera1.position, Camera2.position, 0.5f);
			Gizmos.color = Color.green;
			Gizmos.DrawLine(Camera1.position, betweenPos);
			Gizmos.color = Color.white;
			Gizmos.DrawLine(betweenPos, Camera2.position);
		}

		Gizmos.color = Color.cyan;
		if (WalkTo)
		{
			Gizmos.DrawLine(transform.position, WalkTo.position);
		}

		Gizmos.color = c;
	}
}
