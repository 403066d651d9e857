/*
 * Returns the first non-null listed prefab whose name matches exactly, or logs a warning and
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour {
	public List<GameObject> prefabs = new List<GameObject>();

	public GameObject Find(string prefabName) {
		foreach (GameObject prefab in prefabs) {
			if (prefab != null && prefab.name == prefabName) {
				return prefab;
			}
		}
		Debug.LogWarning("PrefabManager: no prefab named " + prefabName);
		return null;
	}
}
