// The game's array and dictionary helpers.
using System;
using System.Collections.Generic;

public static class ArrayExt
{
	public static void push<T>(ref T[] array, T item)
	{
		Array.Resize(ref array, array.Length + 1);
		array[array.Length - 1] = item;
	}

	public static void unshift<T>(ref T[] array, T item)
	{
		T[] r = new T[array.Length + 1];
		r[0] = item;
		Array.Copy(array, 0, r, 1, array.Length);
		array = r;
	}

	public static T shift<T>(ref T[] array)
	{
		if (array.Length == 0) return default(T);
		T first = array[0];
		array = RemoveAt(array, 0);
		return first;
	}

	public static T[] RemoveAt<T>(T[] array, int index)
	{
		var l = new List<T>(array);
		l.RemoveAt(index);
		return l.ToArray();
	}

	public static Dictionary<V, K> Inverse<K, V>(this Dictionary<K, V> dict)
	{
		var r = new Dictionary<V, K>();
		foreach (var kv in dict) r[kv.Value] = kv.Key;
		return r;
	}
}
