/*
 * Spawns a temporary text line under the registered instance, removes it after time seconds (4 by
 * default), and also logs it as an error.
 */
using TMPro;
using UnityEngine;

public class SystemMessage : MonoBehaviour
{
	public TextMeshProUGUI Prefab;

	private static SystemMessage _main;

	private void Awake()
	{
		_main = this;
	}

	private void OnDestroy()
	{
		_main = null;
	}

	public static void Add(string msg, float time = 4f)
	{
		TextMeshProUGUI label = Object.Instantiate(_main.Prefab);
		label.transform.SetParent(_main.transform);
		label.transform.localScale = Vector3.one;
		label.text = msg;
		Object.DestroyObject(label.gameObject, time);
		Debug.LogError("[SYSTEM] " + msg, label.gameObject);
	}
}
