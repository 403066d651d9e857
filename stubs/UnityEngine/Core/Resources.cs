// Stand-in for UnityEngine.Resources (Unity 4.6 engine): assets are the ones the host hands in with Add.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

		public static void Add(string path, Object asset)
		{
			if (asset is GameObject go)
				Engine.Prefab(go);
			if (!assets.TryGetValue(path, out List<Object> list))
				assets[path] = list = new List<Object>();
			list.Add(asset);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			return assets.TryGetValue(path, out List<Object> list) ? list.FirstOrDefault(a => a && type.IsInstanceOfType(a)) : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string folder = path.TrimEnd('/') + "/";
			return assets.Where(p => p.Key == path || p.Key.StartsWith(folder)).SelectMany(p => p.Value).Where(a => a && type.IsInstanceOfType(a)).ToArray();
		}

		/// <summary>
		/// Nothing is unloaded here, and the returned operation is already done, whereas Unity
		/// frees unreferenced assets over time.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		internal static void Reset() { assets.Clear(); }
	}
}
