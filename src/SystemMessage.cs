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
		TextMeshProUGUI textMeshProUGUI = Object.Instantiate(_main.Prefab);
		textMeshProUGUI.transform.SetParent(_main.transform);
		textMeshProUGUI.transform.localScale = Vector3.one;
		textMeshProUGUI.text = msg;
		Object.DestroyObject(textMeshProUGUI.gameObject, time);
		Debug.LogError("[SYSTEM] " + msg, textMeshProUGUI.gameObject);
	}
}
