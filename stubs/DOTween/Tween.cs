// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): timelines with delay, loops, ease and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// DOTween also has LoopType.Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		/// <summary>
		/// These fields are internal here. DOTween exposes id, target and the callbacks as public
		/// fields, next to timeScale and isBackwards, which this stub does not have.
		/// </summary>
		internal object id, target;
		internal float delay, elapsedDelay, duration, pos;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f;
		internal bool active = true, playing = true, autoKill = true, started, fresh = true, relative, nested;
		internal TweenCallback onUpdate, onComplete;

		internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal virtual void Startup() { }

		internal abstract void Apply(float t, float prev, bool cbs);

		internal void Step(float dt)
		{
			if (elapsedDelay < delay) {
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			Render(pos + dt, true);
		}

		int Loop(float x)
		{
			if (duration <= 0 || x <= 0) return 0;
			int l = (int)(x / duration);
			return loops > 0 && l >= loops ? loops - 1 : l;
		}

		float Local(float x, int l)
		{
			float t = Math.Clamp(x - l * duration, 0, duration);
			return loopType == LoopType.Yoyo && l % 2 == 1 ? duration - t : t;
		}

		internal void Render(float p, bool cbs)
		{
			float full = Full, prev = pos;
			p = full - p < 1e-4f ? full : Math.Max(p, 0);
			pos = p;
			if (!started) {
				started = true;
				Startup();
			}
			int pl = Loop(prev), l = Loop(p);
			bool first = fresh;
			float from = first ? -1 : Local(prev, pl);
			fresh = false;
			if (l != pl) {
				bool fwd = p > prev;
				Apply(Local(fwd ? (pl + 1) * duration : pl * duration, pl), from, cbs);
				if (fwd && loopType == LoopType.Restart) Apply(0, duration, false);
				from = loopType == LoopType.Yoyo && (l % 2 == 1) == fwd ? duration + 1 : -1;
			}
			Apply(Local(p, l), from, cbs);
			if (cbs) onUpdate?.Invoke();
			if (p >= full && (prev < full || first)) {
				playing = false;
				if (cbs) onComplete?.Invoke();
				if (autoKill && !nested) DoKill();
			}
		}

		internal void DoKill()
		{
			if (!active) return;
			active = playing = false;
			(this as Sequence)?.KillItems();
		}
	}

	public class Tweener : Tween
	{
		internal bool from;

		internal float Eased(float t) { return EaseCurve.Eval(ease, duration > 0 ? t / duration : 1, overshoot); }

		internal void SetFrom()
		{
			from = true;
			Startup();
			Apply(0, -1, false);
		}

		internal override void Apply(float t, float prev, bool cbs) { }
	}

	class Tw<T> : Tweener
	{
		internal DOGetter<T> get;
		internal DOSetter<T> set;
		internal T end, a, b;
		internal Func<T, T, float, T> lerp;
		internal Func<T, T, T> add;
		internal Action<Tw<T>> fix;
		bool ready;

		internal override void Startup()
		{
			if (ready) return;
			ready = true;
			T cur = get();
			T e = relative ? add(cur, end) : end;
			if (from) { a = e; b = cur; } else { a = cur; b = e; }
			fix?.Invoke(this);
		}

		internal override void Apply(float t, float prev, bool cbs) { set(lerp(a, b, Eased(t))); }
	}

	class PathTw : Tweener
	{
		internal DOGetter<Vector3> get;
		internal DOSetter<Vector3> set;
		internal Vector3[] points;
		internal PathType type;
		internal int res;
		Path path;

		internal override void Startup() { if (path == null) path = new Path(type, get(), points, res); }

		internal override void Apply(float t, float prev, bool cbs) { set(path.At(Eased(t))); }
	}

	public class Sequence : Tween
	{
		class Item { public float at, end; public Tween t; public TweenCallback cb; }
		readonly List<Item> items = new List<Item>();

		internal void Add(float at, Tween t, TweenCallback cb)
		{
			if (t != null) {
				DOTween.tweens.Remove(t);
				at += t.delay;
				t.nested = true;
				t.autoKill = false;
				t.delay = t.elapsedDelay = 0;
				// A nested infinite loop becomes a single loop, as in DOTween, but DOTween also
				// logs a warning and this stub does not.
				if (t.loops < 0) t.loops = 1;
			}
			var it = new Item { at = at, end = at + (t != null ? t.Full : 0), t = t, cb = cb };
			items.Add(it);
			duration = Math.Max(duration, it.end);
		}

		internal override void Apply(float t, float prev, bool cbs)
		{
			bool fwd = t >= prev;
			for (int n = items.Count, k = 0; k < n; k++) {
				var it = items[fwd ? k : n - 1 - k];
				if (it.t == null) {
					if (cbs && (fwd ? it.at > prev && it.at <= t : it.at < prev && it.at >= t)) it.cb();
				} else if (fwd ? it.at <= t && it.end >= prev : it.at <= prev && it.end >= t)
					it.t.Render(t - it.at, cbs);
			}
		}

		internal void KillItems()
		{
			foreach (var it in items) if (it.t != null) it.t.DoKill();
		}
	}
}
