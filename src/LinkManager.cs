/*
 * Keeps the prefab list of the most recently woken LinkManager reachable through static calls
 * across scene loads; lookups match prefab names, and GetInstance clones the match.
 */
using UnityEngine;

// The boot scene's named prefabs: characters by CharDef.PrefabKey, mobs by MobSpawner.MobKey.
public class LinkManager : MonoBehaviour {
	private static LinkManager _main;

	public LinksList Prefabs = new LinksList();

	private void Awake() {
		_main = this;
		DontDestroyOnLoad(gameObject);
	}

	public static GameObject Get(string key) {
		// Needs a LinkManager to have woken first; an unmatched key returns null.
		return _main.Prefabs.Get(key);
	}

	public static GameObject GetInstance(string key) {
		return Instantiate(Get(key));
	}

	public static GameObject GetInstance(string key, Vector3 position, Quaternion rotation) {
		return Instantiate(Get(key), position, rotation);
	}
}
