// Stand-in for the Unity player loop: the world of objects, the lifecycle, coroutines, Invoke, Destroy, Instantiate and scene loading.
// The host and the tests drive it with Step, Reset and Build, and hand in scenes through SceneLoader; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> all = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<Tuple<string, AsyncOperation, bool>> pendingLoads = new List<Tuple<string, AsyncOperation, bool>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int deferDepth;
		static float fixedTime;
		internal static bool inFixedStep;

		public static Func<string, bool> SceneLoader;
		public static event Action OnReset;
		public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }

		class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

		public static void Reset()
		{
			foreach (GameObject go in objects)
				go.destroyed = true;
			foreach (Component c in all)
				c.destroyed = true;
			objects.Clear(); all.Clear(); coroutines.Clear(); invokes.Clear(); timedDestroys.Clear(); pendingDestroys.Clear(); pendingLoads.Clear();
			deferDepth = 0;
			fixedTime = 0f;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.loadedLevelName = "";
			if (OnReset != null)
				OnReset();
		}

		public static void Step(float dt = 1f / 60f)
		{
			Time.BeginFrame(dt);
			foreach (Component c in Snapshot())
				if (!c.started && c.awoken && IsEnabled(c))
				{
					c.started = true;
					object r = Invoke(c, "Start", null, true);
					if (r is IEnumerator e && c is MonoBehaviour mb)
						StartCoroutine(mb, e, null);
				}
			fixedTime += Time.deltaTime;
			// No cap on the number of fixed steps here, unlike Unity, which limits catch-up by
			// Time.maximumDeltaTime.
			while (Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Physics.Simulate(Time.fixedDeltaTime);
				RunCoroutines(y => y is WaitForFixedUpdate);
				inFixedStep = false;
			}
			CallAll("Update");
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.owner == null) { invokes.Remove(entry); continue; }
				if (Time.time < entry.time || !invokes.Contains(entry))
					continue;
				if (entry.repeat < 0f)
					invokes.Remove(entry);
				else
					entry.time += Math.Max(entry.repeat, 0.0001f);
				// A method that isn't found is skipped silently here, while Unity logs an error
				// for an Invoke it can't call.
				Invoke(entry.owner, entry.method, null, false);
			}
			RunCoroutines(Ready);
			CallAll("LateUpdate");
			RunCoroutines(y => y is WaitForEndOfFrame);
			foreach (var pair in timedDestroys.ToArray())
				if (Time.time >= pair.Value)
				{
					timedDestroys.Remove(pair);
					pendingDestroys.Add(pair.Key);
				}
			while (pendingDestroys.Count > 0)
			{
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(o);
			}
			foreach (var load in pendingLoads.ToArray())
			{
				pendingLoads.Remove(load);
				LoadScene(load.Item1, load.Item3);
				if (load.Item2 != null)
					load.Item2.isDone = true;
			}
			Input.EndFrame();
		}

		public static void Build(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth == 0)
				AwakeNew();
		}

		static Component[] Snapshot() { return all.ToArray(); }
		static bool IsEnabled(Component c) { return !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled); }
		static void CallAll(string method)
		{
			foreach (Component c in Snapshot())
				if (c.started && IsEnabled(c))
					Invoke(c, method, null, false);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c)
		{
			if (c.go.isAsset)
				return;
			all.Add(c);
			if (deferDepth == 0 && !c.go.isAsset && c.go.activeInHierarchy)
				Awake(c);
		}

		static void AwakeNew()
		{
			foreach (Component c in Snapshot())
				if (!c.awoken && !c.destroyed && !c.go.isAsset && c.go.activeInHierarchy)
					Awake(c);
		}

		static void Awake(Component c)
		{
			c.awoken = true;
			Invoke(c, "Awake", null, false);
			if (IsEnabled(c))
				EnableChanged(c, true);
		}

		internal static void EnableChanged(Component c, bool enabled)
		{
			if (c.enabledCalled == enabled)
				return;
			c.enabledCalled = enabled;
			Invoke(c, enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset || deferDepth > 0)
				return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed)
					continue;
				if (nowActive)
				{
					if (!c.awoken)
						Awake(c);
					else if (IsEnabled(c))
						EnableChanged(c, true);
				}
				else
				{
					if (c.awoken)
						EnableChanged(c, false);
					if (c is MonoBehaviour mb)
						StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active)
					ActivationChanged(child.gameObject, nowActive);
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
				return;
			if (t > 0f)
				timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!pendingDestroys.Contains(obj))
				pendingDestroys.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			// Destroying a Transform removes its GameObject here; Unity refuses that call and logs
			// an error.
			if (obj is Transform tr)
				obj = tr.gameObject;
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (Component c in tree.SelectMany(g => g.components).ToArray())
					if (c.awoken)
						EnableChanged(c, false);
				foreach (Component c in tree.SelectMany(g => g.components).ToArray())
					DestroyComponent(c);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (comp.awoken)
					EnableChanged(comp, false);
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			if (c.awoken)
				Invoke(c, "OnDestroy", null, false);
			c.destroyed = true;
			all.Remove(c);
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				invokes.RemoveAll(i => i.owner == mb);
			}
		}

		internal static void LoadLevel(string name, AsyncOperation op, bool additive)
		{
			pendingLoads.Add(Tuple.Create(name, op, additive));
		}

		static void LoadScene(string name, bool additive)
		{
			// The current scene is torn down and renamed before the loader is asked, so an unknown
			// level leaves only the kept objects; Unity logs the same error but keeps the current
			// scene.
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.dontDestroy && !go.destroyed)
						DestroyNow(go);
				Application.loadedLevelName = name;
			}
			bool built = false;
			Build(() => built = SceneLoader != null && SceneLoader(name));
			// OnLevelWasLoaded receives 0 here, unlike Unity, which passes the loaded level's
			// build index.
			if (!built)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else if (!additive)
				foreach (Component c in Snapshot())
					if (IsEnabled(c))
						Invoke(c, "OnLevelWasLoaded", 0, false);
		}

		internal static object Invoke(Component c, string method, object arg, bool wantResult)
		{
			MethodInfo m = Find(c.GetType(), method);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Call(Component c, string method, object arg)
		{
			if (Find(c.GetType(), method) == null)
				return false;
			Invoke(c, method, arg, false);
			return true;
		}

		static MethodInfo Find(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == method && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && match(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		static bool Ready(object y)
		{
			if (y is WaitForFixedUpdate || y is WaitForEndOfFrame)
				return false;
			if (y is Coroutine co)
				return co.done;
			if (y is CustomYieldInstruction cy)
				return !cy.keepWaiting;
			return true;
		}

		static void RunCoroutines(Func<object, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner == null)
				{
					coroutines.Remove(co);
					continue;
				}
				if (co.frame == Time.frameCount && !(co.waitingFor is WaitForEndOfFrame) && !(co.waitingFor is WaitForFixedUpdate))
					continue;
				if (co.waitingFor is WaitForSeconds && Time.time < co.resumeTime)
					continue;
				if (ready(co.waitingFor))
					Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			co.frame = Time.frameCount;
			while (co.stack.Count > 0 && !co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingFor = y;
				if (y is WaitForSeconds w)
					co.resumeTime = Time.time + w.seconds;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		public static GameObject Prefab(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Component c in go.components)
				all.Remove(c);
			foreach (Transform child in go.transform.children)
				Prefab(child.gameObject);
			return go;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.name = original.name + "(Clone)";
				CopyFields(original, copy, map);
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject root = null;
			Build(() =>
			{
				root = CopyTree(src, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				root.name = src.name + "(Clone)";
				if (position.HasValue)
				{
					root.transform.position = position.Value;
					root.transform.rotation = rotation.Value;
				}
			});
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null)
			{
				typeof(Transform).GetField("parentT", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, parent);
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				all.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized)
						continue;
					if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !engineType && !Serializable(f.FieldType))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (v.GetType().IsValueType && v.GetType().Assembly == typeof(Engine).Assembly || !v.GetType().IsSerializable || v is Delegate)
				return v;
			object clone = v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, clone, map);
			return clone;
		}
	}
}
