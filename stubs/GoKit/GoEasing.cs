// Part of the GoKit stand-in: the easing curves behind GoEaseType. Each maps a tween's linear progress t (0..1) to
// the fraction of the way from start to end value (0 at t = 0, 1 at t = 1; BackOut overshoots past 1 on the way).
using System;

internal static class GoEasing
{
	// How far BackOut overshoots (about 10 %).
	private const float BackOvershoot = 1.70158f;

	internal static float Ease(GoEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
			case GoEaseType.ExpoIn:
				return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
			case GoEaseType.QuadIn:
				return t * t;
			case GoEaseType.QuintIn:
				return t * t * t * t * t;
			case GoEaseType.QuintOut:
				t = 1f - t;
				return 1f - t * t * t * t * t;
			case GoEaseType.SineIn:
				return 1f - (float)Math.Cos(t * Math.PI * 0.5);
			case GoEaseType.SineInOut:
				return 0.5f * (1f - (float)Math.Cos(t * Math.PI));
			case GoEaseType.SineOut:
				return (float)Math.Sin(t * Math.PI * 0.5);
			default:
				return t;
		}
	}
}
