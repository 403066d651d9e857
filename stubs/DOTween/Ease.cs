// Stand-in for DOTween's Ease enum and its ease curves (DG.Tweening): Penner's equations with the tween's overshoot/amplitude.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Fewer members than DOTween's Ease, which also has Unset, quart, quint, expo, circ, other
	/// elastic and Flash eases.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }

	static class EaseCurve
	{
		/// <summary>
		/// The elastic period is fixed here, whereas DOTween takes it from SetEase(ease, amplitude,
		/// period), which this stub lacks.
		/// </summary>
		const float P = 0.3f;

		public static float Eval(Ease e, float t, float s)
		{
			if (t <= 0) return 0;
			if (t >= 1) return 1;
			switch (e) {
				case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2 - t);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1 - Out(Ease.InCubic, t);
				case Ease.InOutCubic: return InOut(Ease.InCubic, t);
				case Ease.OutElastic: return OutElastic(t, Math.Max(s, 1));
				case Ease.InBack: return Back(t, s);
				case Ease.OutBack: return 1 - Back(1 - t, s);
				case Ease.InOutBack: return t < 0.5f ? Back(2 * t, s * 1.525f) / 2 : 1 - Back(2 - 2 * t, s * 1.525f) / 2;
				case Ease.InBounce: return 1 - OutBounce(1 - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return InOut(Ease.InBounce, t);
			}
			return t;
		}

		static float Out(Ease inEase, float t) { return Eval(inEase, 1 - t, 0); }

		static float InOut(Ease inEase, float t) { return t < 0.5f ? Eval(inEase, 2 * t, 0) / 2 : 1 - Eval(inEase, 2 - 2 * t, 0) / 2; }

		static float Back(float t, float s) { return t * t * ((s + 1) * t - s); }

		static float OutElastic(float t, float a)
		{
			double s = P / (2 * Math.PI) * Math.Asin(1 / a);
			return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * 2 * Math.PI / P) + 1);
		}

		static float OutBounce(float t)
		{
			const float k = 7.5625f, d = 2.75f;
			if (t < 1 / d) return k * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
			t -= 2.625f / d;
			return k * t * t + 0.984375f;
		}
	}
}
