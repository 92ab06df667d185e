/*
 * Each value is kept as one PlayerPrefs int or string: a bool as 1 or 0, a Vector3 as three
 * comma-separated floats, an int or bool array as comma-separated ints, and a Vector3 array as
 * such triples joined by semicolons. Every Get method reverses the matching Set, and both sides
 * use invariant culture, so the decimal point and the separators never clash under any locale.
 */
using UnityEngine;
using System;
using System.Globalization;

/* DESCRIPTION
 * Stores bools, Vector3s and arrays in PlayerPrefs as strings.
 * A missing key gives the default: false, zero or an empty array.
 */

public class PlayerPrefsX
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key)
	{
		// Any stored int other than 1 reads as false.
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static void SetVector3(string key, Vector3 value)
	{
		PlayerPrefs.SetString(key, Vector3ToString(value));
	}

	public static Vector3 GetVector3(string key)
	{
		return PlayerPrefs.HasKey(key) ? StringToVector3(PlayerPrefs.GetString(key)) : Vector3.zero;
	}

	public static void SetIntArray(string key, int[] intArray)
	{
		// {3, 0, 7} is stored as "3,0,7".
		PlayerPrefs.SetString(key, string.Join(",", intArray));
	}

	public static int[] GetIntArray(string key)
	{
		// A missing key reads as an empty string, which Split turns into no items, so the result
		// is an empty array.
		string[] values = Split(PlayerPrefs.GetString(key), ',');
		int[] intArray = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			intArray[i] = int.Parse(values[i], CultureInfo.InvariantCulture);
		}
		return intArray;
	}

	// Without the key: defaultSize copies of defaultValue
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		// A key that is present but holds an empty string gives an empty array, not the defaults.
		if (PlayerPrefs.HasKey(key))
		{
			return GetIntArray(key);
		}
		int[] intArray = new int[defaultSize];
		for (int i = 0; i < defaultSize; i++)
		{
			intArray[i] = defaultValue;
		}
		return intArray;
	}

	public static void SetBoolArray(string key, bool[] boolArray)
	{
		int[] intArray = new int[boolArray.Length];
		for (int i = 0; i < boolArray.Length; i++)
		{
			intArray[i] = boolArray[i] ? 1 : 0;
		}
		SetIntArray(key, intArray);
	}

	public static bool[] GetBoolArray(string key)
	{
		int[] intArray = GetIntArray(key);
		bool[] boolArray = new bool[intArray.Length];
		for (int i = 0; i < intArray.Length; i++)
		{
			boolArray[i] = intArray[i] == 1;
		}
		return boolArray;
	}

	public static void SetVector3Array(string key, Vector3[] vector3Array)
	{
		string[] values = new string[vector3Array.Length];
		for (int i = 0; i < vector3Array.Length; i++)
		{
			values[i] = Vector3ToString(vector3Array[i]);
		}
		PlayerPrefs.SetString(key, string.Join(";", values));
	}

	public static Vector3[] GetVector3Array(string key)
	{
		string[] values = Split(PlayerPrefs.GetString(key), ';');
		Vector3[] vector3Array = new Vector3[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			vector3Array[i] = StringToVector3(values[i]);
		}
		return vector3Array;
	}

	static string[] Split(string text, char separator)
	{
		// Without this check, an empty text would split into one empty item, which int.Parse or
		// float.Parse would reject.
		return text == string.Empty ? new string[0] : text.Split(separator);
	}

	static string Vector3ToString(Vector3 v)
	{
		// "R" is the round-trip format, so each float reads back exactly. (1.5, 0, -2) becomes
		// "1.5,0,-2".
		return v.x.ToString("R", CultureInfo.InvariantCulture) + "," + v.y.ToString("R", CultureInfo.InvariantCulture) + "," + v.z.ToString("R", CultureInfo.InvariantCulture);
	}

	static Vector3 StringToVector3(string text)
	{
		string[] values = text.Split(',');
		// A text with fewer than three parts throws IndexOutOfRangeException.
		return new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));
	}
}
