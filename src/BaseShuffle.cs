/*
 * In-place Fisher–Yates shuffles for arrays and lists, drawing from Unity's random generator.
 */
using System.Collections.Generic;

public static class BaseShuffle
{
	public static void ShuffleArray<T>(T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			// The int Range excludes its max, so j runs 0..i and an element may stay put; lengths
			// 0 and 1 skip the loop.
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}

	public static void ShuffleList<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}
}
