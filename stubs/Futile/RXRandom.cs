// Stand-in for Futile's RXRandom: the game's random numbers, all from one System.Random with a fixed seed, so a run
// (and a test) can be repeated exactly. EngineLoop.Reset seeds it again.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RXRandom
{
	private const int Seed = 20140301;
	private static System.Random _random = new System.Random(Seed);

	static RXRandom()
	{
		EngineLoop.onReset += () => _random = new System.Random(Seed);
	}

	// 0 (inclusive) to 1 (exclusive).
	public static float Float()
	{
		return (float)_random.NextDouble();
	}

	// 0 to max (max may be negative: then the result lies between max and 0).
	public static float Float(float max)
	{
		return (float)_random.NextDouble() * max;
	}

	// -1 to 1.
	public static float Float_Minus1_1()
	{
		return (float)_random.NextDouble() * 2f - 1f;
	}

	// 0 to max - 1; 0 when max is 0 or less.
	public static int Int(int max)
	{
		return max > 0 ? _random.Next(max) : 0;
	}

	// Between a and b, whichever is larger.
	public static float Range(float a, float b)
	{
		return a + (float)_random.NextDouble() * (b - a);
	}

	public static bool Bool()
	{
		return _random.Next(2) == 0;
	}

	// Puts the list in a random order, in place (Fisher-Yates).
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = _random.Next(i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
