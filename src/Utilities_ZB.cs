/*
 * Static helpers and GameObject extensions: colored console logs, z and layer setters, child
 * destruction, DOTween audio fades, point angles, a draw-and-remove list pick and shader re-lookup
 * by name.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public static class Utilities_ZB {
	public static void PrintColor(string text, Color color) {
		Color32 c = color;
		// Color32 gives 0–255 bytes, so red prints as <color=#ff0000>.
		Debug.Log("<color=#" + c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2") + ">" + text + "</color>");
	}

	public static void SetZ(this GameObject go, float z) {
		Vector3 p = go.transform.position;
		go.transform.position = new Vector3(p.x, p.y, z);
	}

	public static void SetZLocal(this GameObject go, float z) {
		Vector3 p = go.transform.localPosition;
		go.transform.localPosition = new Vector3(p.x, p.y, z);
	}

	public static void SetLayerRecursive(this GameObject go, int layer) {
		go.layer = layer;
		foreach (Transform child in go.transform) {
			child.gameObject.SetLayerRecursive(layer);
		}
	}

	public static void DestroyChildren(Transform parent) {
		foreach (Transform child in parent) {
			Object.Destroy(child.gameObject);
		}
	}

	public static void FadeAudio(AudioSource source, float duration, float volume, bool delay = false) {
		if (source == null) return;
		// With delay, the fade first waits its own duration: 0.5 s starts at 0.5 and ends at 1 s.
		// Only a fade to 0 or less stops the source.
		source.DOFade(volume, duration).SetId("FadeAudio").SetDelay(delay ? duration : 0f).OnComplete(() => {
			if (volume <= 0f) source.Stop();
		});
	}

	public static void KillFadeAudio(AudioSource source) {
		if (source != null) DOTween.Kill(source);
	}

	public static float AngleFromPoints(Vector2 from, Vector2 to, float offset = 0f) {
		// Degrees counter-clockwise from +x: (0,0) to (0,1) gives 90 plus offset.
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg + offset;
	}

	public static T RandomListItem<T>(this List<T> list) {
		// Removes what it returns, so repeated calls draw each entry at most once; an empty list
		// throws.
		int index = Random.Range(0, list.Count);
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}

	public static void ReassignShadersInScene() {
		foreach (Renderer r in Object.FindObjectsOfType<Renderer>()) {
			ReassignShaders(r);
		}
	}

	public static void ReassignShadersRecursive(GameObject go) {
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true)) {
			ReassignShaders(r);
		}
	}

	static void ReassignShaders(Renderer r) {
		foreach (Material m in r.sharedMaterials) {
			if (m != null && m.shader != null) m.shader = Shader.Find(m.shader.name);
		}
	}
}
