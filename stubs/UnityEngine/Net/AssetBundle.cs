// Stand-in for UnityEngine.AssetBundle (Unity 4.6 engine); bundle file = JSON {"assets":{"NAME":"TYPE" or {"type":"TYPE","text":"...","length":SECONDS}}}, TYPE a UnityEngine asset class (GameObject, AudioClip, TextAsset, Texture2D, Sprite...), absent = the type asked for, else GameObject; a GameObject asset named in prefabs is built by the host's builder.
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		JSONNode assets;
		Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static AssetBundle FromText(string text, string source)
		{
			try {
				return new AssetBundle { assets = JSONNode.Parse(text)["assets"], name = source };
			}
			catch (FormatException e) {
				Debug.LogError("AssetBundle " + source + " is not a bundle file: " + e.Message);
				return null;
			}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			Object asset;
			if (!loaded.TryGetValue(name, out asset)) {
				JSONNode e = assets == null ? null : assets[name];
				if (e == null) return null;
				string t = e["type"] != null ? e["type"] : e is JSONData ? e.Value : null;
				Type kind = t == null ? (type == typeof(Object) ? typeof(GameObject) : type) : typeof(Object).Assembly.GetType("UnityEngine." + t) ?? typeof(Object).Assembly.GetType(t);
				if (kind == null) { Debug.LogError("AssetBundle " + this.name + ": unknown type " + t); return null; }
				string shortName = name.Substring(name.LastIndexOf('/') + 1);
				// A GameObject asset with no builder in prefabs comes back as an empty GameObject
				// with only its name, unlike Unity, which loads the stored object.
				if (kind == typeof(GameObject)) { Func<GameObject> make; GameObject go = null; Engine.Build(() => go = Engine.Prefab(prefabs.TryGetValue(shortName, out make) ? make() : new GameObject(shortName))); asset = go; }
				else if (kind == typeof(TextAsset)) asset = new TextAsset((string)e["text"] ?? "");
				else if (kind == typeof(AudioClip)) asset = new AudioClip(shortName, e["length"] != null ? e["length"].AsFloat : 1f);
				else asset = (Object)Activator.CreateInstance(kind, true);
				asset.name = shortName;
				loaded[name] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in loaded.Values) DestroyImmediate(o);
			loaded.Clear();
			assets = null;
		}
	}
}
