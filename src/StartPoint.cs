/*
 * Places the player character when a level starts and runs the optional intro walk. Start picks a
 * spawn transform, snaps it to the NavMesh, instantiates the selected character, registers it with
 * Level.Main and points the camera at it. With WalkTo set, a camera cinematic and a forced walk
 * run first and EndWalk continues from there; without it the level begins one frame later.
 * EndForceWalk hands over by enabling the controller, settling the camera and calling
 * Level.BeginLevel.
 */
using System.Collections;
using UnityEngine;

public class StartPoint : MonoBehaviour {

    public Transform Camera1, Camera2;
    public Transform LibFromMenu;
    public Transform LibFromMap;
    public Transform LibFromChars;
    public Transform LibFromCards;
    public Transform LibFromCthulhu;
    public Transform WalkTo;
    public float TransitionTime = 2.5f;
    public AnimationCurve TransitionCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private void Start() {

        Transform spawnPoint;
        // Home levels respawn at the point matching the previous screen; any other screen falls
        // back to this object's transform.
        if (Semaphore.LastRunMode == LevelRunMode.Home) {
            // Respawn at LAST point while in Home level
            switch (Immortal.PrevScreen) {
                case GameScreens.MainMenu:
                    spawnPoint = LibFromMenu;
                    break;
                case GameScreens.Map:
                    spawnPoint = LibFromMap;
                    break;
                case GameScreens.Character:
                    spawnPoint = LibFromChars;
                    break;
                case GameScreens.Cards:
                    spawnPoint = LibFromCards;
                    break;
                case GameScreens.Cthulhu:
                    spawnPoint = LibFromCthulhu;
                    break;
                default:
                    spawnPoint = transform;
                    break;
            }
        }
        else {
            // Respawn at START point while in normal level
            spawnPoint = transform;
            // The skip prompt appears only when there is an intro walk.
            if (WalkTo != null) Level.Main.EnableSkipWalk();
        }

        Vector3 pos = spawnPoint.position;
        Quaternion rot = spawnPoint.rotation;

        // Recalculate NavMesh coordinates
        NavMeshHit hit;
        // Searches up to 500 units for the nearest NavMesh point in area mask 1, which is area
        // index 0; on failure the transform's own position is used.
        if (NavMesh.SamplePosition(pos, out hit, 500, 1)) {
            pos = hit.position;
        }else {
            Debug.LogError("FATAL: CANT CREATE NAVMESHAGENT");
        }

        // create character in LevelStart
        Object prefab = LinkManager.Get(Database.GetCharacterKey());
        GameObject inst = Instantiate(prefab, pos, rot) as GameObject;

        Character girl = inst.GetComponent<Character>();
        Level.Main.SetGirl(girl, pos, rot);

        CameraFollow cf = Camera.main.GetComponent<CameraFollow>();
        cf.Target = girl.transform;

        // Both camera marker objects are turned off; the cinematic only receives their transforms.
        if (Camera1) UITools.Off(Camera1.gameObject);
        if (Camera2) UITools.Off(Camera2.gameObject);

        if (WalkTo != null) {
            cf.StartCinematic(Camera1, Camera2, TransitionTime, TransitionCurve);
            Camera.main.GetComponent<CameraSight>().Target = girl.gameObject;
            // EndWalk removes this listener again, so it fires for the intro walk only.
            Level.Main.Girl.OnEndWalk.AddListener(EndWalk);
            Level.Main.Girl.ForceWalk(WalkTo, 1.2f);
        }else {
            StartCoroutine(EndForceWalk(0));
        }

    }

    public void EndWalk(Character ch) {

        Level.Main.DisableSkipWalk();

        Level.Main.Girl.OnEndWalk.RemoveListener(EndWalk);
        // The level begins 0.1 seconds after the walk ends.
        StartCoroutine(EndForceWalk(0.1f));
    }

    private IEnumerator EndForceWalk(float delay) {
        // A delay of 0 waits until the end of the current frame instead.
        if (delay == 0) {
            yield return new WaitForEndOfFrame();
        } else {
            yield return new WaitForSeconds(delay);    
        }
        Level.Main.Ctrl.On();
        CameraFollow cf = Camera.main.GetComponent<CameraFollow>();
        cf.EndCinematic();
        cf.ForcePosition(Level.Main.Girl.transform.position);
        // Disabling this component does not stop the coroutine already running, so BeginLevel
        // below still runs.
        enabled = false;
        Level.Main.BeginLevel();
    }

    private void OnDrawGizmos() {
        Color oldC = Gizmos.color;
        Gizmos.DrawIcon(transform.position, "ic_person_add_black_24dp");

        if (Camera1 && Camera2) {
            Vector3 mid = Vector3.Lerp(Camera1.position, Camera2.position, 0.5f);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(Camera1.position, mid);
            Gizmos.color = Color.white;
            Gizmos.DrawLine(mid, Camera2.position);
        }

        Gizmos.color = Color.cyan;

        if (WalkTo) {
            Gizmos.DrawLine(transform.position, WalkTo.position);
        }

        Gizmos.color = oldC;
    }
}
