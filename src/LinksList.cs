using System;
using UnityEngine;

// Prefabs looked up by their own name.
[Serializable]
public class LinksList {
	public GameObject[] Links = new GameObject[0];

	public GameObject Get(string key) {
		return Array.Find(Links, x => x.name == key);
	}
}
