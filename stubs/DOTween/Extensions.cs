// Stand-in for DOTween's extension methods (DG.Tweening): tween settings, tween control, sequence building and shortcuts on Transform and AudioSource.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (t != null) { t.ease = ease; t.overshoot = overshoot; }
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.nested) t.delay = delay; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (t == null) return t;
			t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }

		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null) t.relative = isRelative; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }

		public static Tweener From(this Tweener t) { t?.SetFrom(); return t; }

		public static Sequence Append(this Sequence s, Tween t) { s?.Add(s.duration, t, null); return s; }

		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.Add(atPosition, t, null); return s; }

		public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null) s.duration += interval; return s; }

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s?.Add(s.duration, null, callback); return s; }

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s?.Add(atPosition, null, callback); return s; }
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active || t.nested) return;
			if (complete && t.loops >= 0) t.Render(t.Full, true);
			t.DoKill();
		}

		public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && !t.nested) t.playing = true; return t; }

		public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }

		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }

		public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0 : includeLoops ? t.Full : t.duration; }

		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			if (t == null || !t.active) return;
			t.elapsedDelay = t.delay;
			t.playing = andPlay;
			t.Render(to, false);
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Axis(Transform t, bool local, int axis, float end, float duration, bool snap)
		{
			return DOTween.Float(t, () => (local ? t.localPosition : t.position)[axis], x => {
				var p = local ? t.localPosition : t.position;
				p[axis] = x;
				if (local) t.localPosition = p; else t.position = p;
			}, end, duration, snap);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Vector(target, () => target.position, x => target.position = x, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 0, endValue, duration, snapping); }

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 1, endValue, duration, snapping); }

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 0, endValue, duration, snapping); }

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 1, endValue, duration, snapping); }

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
		}

		static Tweener Rotate(Transform t, bool local, Vector3 end, float duration)
		{
			var tw = (Tw<Vector3>)DOTween.Vector(t, () => local ? t.localEulerAngles : t.eulerAngles, x => {
				if (local) t.localRotation = Quaternion.Euler(x); else t.rotation = Quaternion.Euler(x);
			}, end, duration);
			tw.fix = w => {
				if (w.relative) return;
				var d = w.b - w.a;
				for (int i = 0; i < 3; i++) d[i] = Mathf.Repeat(d[i] + 180, 360) - 180;
				w.b = w.a + d;
			};
			return tw;
		}

		/// <summary>
		/// The mode argument is ignored here and in DOLocalRotate: each axis turns the short way
		/// (at most 180 degrees) unless the tween is relative. DOTween's FastBeyond360,
		/// WorldAxisAdd and LocalAxisAdd modes can instead pass 360 degrees or add the rotation
		/// around an axis.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(target, false, endValue, duration); }

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(target, true, endValue, duration); }

		static Tweener Path(Transform t, bool local, Vector3[] path, float duration, PathType type, int resolution)
		{
			return DOTween.Add(new PathTw {
				target = t, duration = duration, points = path, type = type, res = resolution,
				get = () => local ? t.localPosition : t.position,
				set = x => { if (local) t.localPosition = x; else t.position = x; }
			});
		}

		/// <summary>
		/// pathMode and gizmoColor are ignored here and in DOLocalPath. In DOTween they set how the
		/// path handles orientation and the colour of the path gizmo drawn in the editor.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return Path(target, false, path, duration, pathType, resolution);
		}

		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return Path(target, true, path, duration, pathType, resolution);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Float(target, () => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration);
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}
}
