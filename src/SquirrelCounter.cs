/*
 * Shows catch progress in Squirrels levels as a row of icons, and three seconds after the level's
 * catch count is reached it opens the end window; in other level types it hides itself at Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SquirrelCounter : MonoBehaviour {

    public Image[] SquirrelOff;
    public Image[] SquirrelOn;

    public static SquirrelCounter Main;

    public int Max = 5;
    private int _count;

    private void Awake() {
        Main = this;
    }

    private void OnDestroy() {
        Main = null;
    }

    private void Start() {

        LevelDef def = Semaphore.LastLevel();
        if (def.Type != LevelType.Squirrels) {
            UITools.Off(gameObject);
            return;
        }

        Max = def.CatchCount;

        // The loop runs over SquirrelOn and indexes SquirrelOff alongside it; only the first Max
        // dark icons are shown.
        for (int i = 0; i < SquirrelOn.Length; i++) {
            SquirrelOn[i].color = def.Tint;
            SquirrelOff[i].enabled = i < Max;
            SquirrelOn[i].enabled = false;
        }
    }

    public void Add() {
        _count++;
        // Relights icons 0 to _count - 1 on each call, so the third catch leaves three lit.
        for (int i = 0; i < _count; i++) {
            SquirrelOn[i].enabled = true;
        }

        if (_count >= Max) {
            StartCoroutine(ExitSquirrelLevel());
        }
    }

    private IEnumerator ExitSquirrelLevel() {
        yield return new WaitForSeconds(3f);
        Level.Main.ShowEndLevel();
    }
}
