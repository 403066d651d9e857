// Stand-in for DOTween's static DOTween class and its driver (DG.Tweening): keeps the live tweens and advances them every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only Fast here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
	/// </summary>
	public enum RotateMode { Fast }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent driver;

		static DOTween() { Engine.OnReset += () => { tweens.Clear(); driver = null; }; }

		internal static T Add<T>(T t) where T : Tween
		{
			if (driver == null) {
				tweens.Clear();
				var go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideInHierarchy;
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			for (int i = 0, n = tweens.Count; i < n && i < tweens.Count; i++) {
				var t = tweens[i];
				if (!t.active || !t.playing) continue;
				if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
				try { t.Step(dt); }
				catch (Exception e) {
					t.active = false;
					Debug.LogWarning("DOTween: tween killed after an error: " + e);
				}
			}
			tweens.RemoveAll(t => !t.active);
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			return Add(new Tw<T> { target = target, get = get, set = set, end = end, duration = duration, lerp = lerp, add = add });
		}

		internal static Tweener Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snap = false)
		{
			return Make(target, get, snap ? x => set(Mathf.Round(x)) : set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
		}

		internal static Tweener Vector(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snap = false)
		{
			return Make(target, get, snap ? x => set(new Vector3(Mathf.Round(x.x), Mathf.Round(x.y), Mathf.Round(x.z))) : set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Float(null, getter, setter, endValue, duration); }

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Vector(null, getter, setter, endValue, duration); }

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return Float(null, () => getter().a, x => { var c = getter(); c.a = x; setter(c); }, endValue, duration);
		}

		static bool Is(object a, object b) { return b != null && Equals(a, b); }

		static int Kill(Func<Tween, bool> match, bool complete)
		{
			var found = tweens.Where(t => t.active && match(t)).ToList();
			foreach (var t in found) t.Kill(complete);
			return found.Count;
		}

		public static int Kill(object targetOrId, bool complete = false) { return Kill(t => Is(t.id, targetOrId) || Is(t.target, targetOrId), complete); }

		public static int Kill(object target, object id, bool complete = false) { return Kill(t => Is(t.target, target) && Is(t.id, id), complete); }

		/// <summary>
		/// Counts only playing tweens, unlike DOTween, whose IsTweening by default also reports
		/// active paused ones.
		/// </summary>
		public static bool IsTweening(object targetOrId) { return tweens.Any(t => t.active && t.playing && (Is(t.id, targetOrId) || Is(t.target, targetOrId))); }
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}
}
