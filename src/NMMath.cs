/*
 * Small shared helpers. NMMath interpolates and eases floats and turns a packed RGB integer into a
 * Color. NMRandom wraps one shared System.Random, and EaseMethods holds easing curves as delegates
 * that Lerp_ease and the particle code call with a progress value.
 */
using System;
using UnityEngine;

public class NMMath {

	// 0 at 0, 1 at 0.5 and 0 again at 1.
	public static float C_curve(float progress) {
		return Mathf.Sin(Mathf.Clamp01(progress) * Mathf.PI);
	}

	public static float Lerp(float from, float to, float progress) {
		// Progress is not clamped: Lerp(0, 10, 1.5) gives 15.
		return from + (to - from) * progress;
	}

	public static float Lerp_ease(float from, float to, float progress, Func<float, float> easeMethod) {
		return Lerp(from, to, easeMethod(progress));
	}

	public static float Lerp_clamp_ease(float from, float to, float progress, Func<float, float> easeMethod) {
		// Unlike Lerp_ease, this clamps before easing, so the ease method only sees 0..1.
		return Lerp(from, to, easeMethod(Mathf.Clamp01(progress)));
	}

	// Moves current towards target by the given share of the distance.
	public static float Merge(float current, float target, float share) {
		// Merge(0, 1, 0.25) gives 0.25, and merging again from there gives 0.4375; a share above 1
		// snaps to the target.
		return Lerp(current, target, Mathf.Clamp01(share));
	}

	// Progress is clamped to 0..1.
	public static float EaseInSine(float progress) {
		return EaseMethods.easeMethodInSine(Mathf.Clamp01(progress));
	}

	public static float EaseInQuint(float progress) {
		return EaseMethods.easeMethodInQuint(Mathf.Clamp01(progress));
	}

	public static Color GetColorFromHex(int hex) {
		// Bits 16-23 give red, 8-15 green and 0-7 blue, and alpha is 1. For example, 0x336699
		// gives 0.2, 0.4 and 0.6.
		return new Color(((hex >> 16) & 0xff) / 255f, ((hex >> 8) & 0xff) / 255f, (hex & 0xff) / 255f);
	}
}

public class NMRandom {
	static readonly System.Random _random = new System.Random();

	// 0 up to max - 1.
	public static int Int(int max) {
		// System.Random.Next returns 0 when max is 0 and throws when max is negative.
		return _random.Next(max);
	}

	public static float Range(float min, float max) {
		// NextDouble stays below 1, so the result is at least min and below max.
		return min + (max - min) * (float)_random.NextDouble();
	}
}

// Ease methods map progress 0..1 to 0..1.
public class EaseMethods {
	public static readonly Func<float, float> easeMethodLinear = t => t;
	// Holds the start value for the whole life.
	public static readonly Func<float, float> easeMethodFixed = t => 0f;
	public static readonly Func<float, float> easeMethodInSine = t => 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
	public static readonly Func<float, float> easeMethodInOutSine = t => 0.5f - Mathf.Cos(t * Mathf.PI) * 0.5f;
	public static readonly Func<float, float> easeMethodInQuint = t => t * t * t * t * t;
	public static readonly Func<float, float> easeMethodOutQuint = t => 1f - Mathf.Pow(1f - t, 5);
	/// <summary>
	/// Max keeps the square root's argument from going negative when t is past 1.
	/// </summary>
	public static readonly Func<float, float> easeMethodInCirc = t => 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
}
