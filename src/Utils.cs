/*
 * Static helpers: bit rotations and one-step pseudo-random functions, random hex strings, and
 * reshaping of loosely typed data. HomogeniseObject rebuilds arrays and string-keyed dictionaries
 * recursively, passing each array to HomogeniseArray for typing; ChangeType converts values,
 * arrays and dictionaries to a requested type, logging failures and returning the input.
 * BinaryFormatter round trips give serialisation and deep clones, and URL requests run as
 * coroutines on a lazily created GameObject.
 */
using tiny;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public static class Utils
{
	/// <summary>
	/// Shift counts are masked to five bits, so a shift of 0 returns val unchanged.
	/// </summary>
	public static uint ROL32 (uint val, int shift) { return (val << shift) | (val >> (32 - shift)); }
	public static uint ROR32 (uint val, int shift) { return (val << (32 - shift)) | (val >> shift); }

	/// <summary>
	/// Each returns the next value from a seed with uint wraparound; SRAND also rotates right 13
	/// bits.
	/// </summary>
	public static uint SRAND (uint seed)       { return Utils.ROR32 (seed * 9377 + 9439, 13); }
	public static uint ANSI_RAND (uint seed)   { return seed * 1103515245 + 12345; }
	
    public static int TimeUTC
    {
        get
        {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (int)((System.DateTime.UtcNow - epochStart).TotalSeconds);
        }
    }
	
	public static void GetRandomBytes (byte[] bytes)
	{
		// Fills the whole array from the cryptographic generator, which is disposed afterwards.
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create ())
			rng.GetBytes (bytes);
	}
	
	public static string RandomHexBuffer (int num_bytes = 4)
	{
		byte[] xorseed = new byte[num_bytes];
		GetRandomBytes(xorseed);
		
		string ret = string.Empty;
		// Reads bytes last to first, two uppercase hex digits each, so 4 bytes give 8 characters.
		while (0 < num_bytes--)
			ret += xorseed[num_bytes].ToString("X2");
		
		return ret;
	}
	
	public static object HomogeniseObject (object src)
	{
		if (src == null)
		{
			return null;
		}

		//// Array
		if (src.GetType().IsArray)
		{
			// Elements are homogenised first, so nested arrays are typed before this one.
			object[] array = new object[((System.Array)src).Length];
			for (int index = 0; index < ((System.Array)src).Length; index++)
			{
				array[index] = HomogeniseObject(((System.Array)src).GetValue(index));
			}
			return HomogeniseArray(array);
		}
		
		//// Dictionary
		if (src.GetType() == typeof(Dictionary<string, object>))
		{
			// Only an exact Dictionary<string, object> is rebuilt; other dictionary types are
			// returned unchanged.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			
			foreach(KeyValuePair<string, object> kvp in (Dictionary<string, object>)src)
			{
				dict[kvp.Key] = HomogeniseObject(kvp.Value);
			}
			
			return dict;
		}
		
		return src;
	}
		
	public static object HomogeniseArray (System.Array src)
	{
		bool autoArrayConvert = true;

		if (0 >= src.Length)
		{
			return src;
		}
		
		// The object[] copy lets src be returned untouched when the array is mixed or holds a
		// null.
		object[] array = new object[src.Length];
		for (int index = 0; index < src.Length; index++)
		{
			array[index] = src.GetValue(index); 
		}
		bool hasDoubles = false;
		bool hasInts = false;
		bool hasBools = false;
		bool hasStrings = false;
		bool hasDictionaries = false;
		// Kinds are flagged by exact runtime type; types such as long or float set no flag.
		for(int d = 0; d < array.Length; d++)
		{
			if (null == array[d])
				return src;
			if (!hasDoubles)
				hasDoubles = (array[d].GetType() == typeof(double));
			if (!hasInts)
				hasInts = (array[d].GetType() == typeof(int));
			if (!hasBools)
				hasBools = (array[d].GetType() == typeof(bool));
			if (!hasStrings)
				hasStrings = (array[d].GetType() == typeof(string));
			if (!hasDictionaries)
				hasDictionaries = (array[d].GetType() == typeof(Dictionary<string,object>));
		}

		// Ints and doubles count as one kind; any other mix of kinds, like a null above, returns src
		// unchanged.
		int typeCount = 0;
		if (hasDoubles || hasInts)	typeCount += 1;
		if (hasBools)				typeCount += 1;
		if (hasStrings)				typeCount += 1;
		if (hasDictionaries)		typeCount += 1;

		if (1 < typeCount)
		{
			return src;
		}
		
		if (array[0].GetType() == typeof(bool))		{ return ((IEnumerable<object>)array).Select(d => (bool)d).ToArray();			}
		if (array[0].GetType() == typeof(string))	{ return ((IEnumerable<object>)array).Select(d => (string)d).ToArray();			}
		if (array[0].GetType() == typeof(Dictionary<string, object>))	{ return ((IEnumerable<object>)array).Select(d => (Dictionary<string, object>)d).ToArray();			}
		
		//// convert all ints to doubles
		if (autoArrayConvert == hasInts && hasDoubles)
		{
			// Reached only when ints and doubles both appear, since == binds tighter than &&: {1,
			// 2.5} becomes double[] {1.0, 2.5}; a failed conversion is logged and leaves that
			// element as it was.
			hasInts = false;

			for (int index = 0; index < array.Length; ++index)
			{
				try
				{
					array[index] = System.Convert.ChangeType	( array[index]
																, typeof(double)
																);
				}
				catch (System.Exception exception)
				{
					Debug.Log ("[EXCEPTION] " + exception);
				}
			}
		}

		// {1, 2} gives int[]; elements matching no flagged kind come back as a plain object[]
		// copy.
		if (hasInts)		{ return ((IEnumerable<object>)array).Select(d => (int)d).ToArray();			}
		if (hasDoubles)		{ return ((IEnumerable<object>)array).Select(d => (double)d).ToArray();		}
		return array;
	}
	
	public static int[] ConvertToIntArray(object arr)
	{
		// Truncates toward zero, so 2.7 and -2.7 give 2 and -2; inputs other than float[] and
		// double[], including int[], return null.
		if (arr.GetType()==typeof(float[]))
			return ((IEnumerable<float>)arr).Select(d=> (int)d).ToArray();
		else if (arr.GetType()==typeof(double[]))
			return ((IEnumerable<double>)arr).Select(d=> (int)d).ToArray();
		return null;
	}
	
	public static float[] ConvertToFloatArray(object arr)
	{
		if (arr.GetType()==typeof(int[]))
			return ((IEnumerable<int>)arr).Select(d=> (float)d).ToArray();
		else if (arr.GetType()==typeof(double[]))
			return ((IEnumerable<double>)arr).Select(d=> (float)d).ToArray();
		return null;
	}
	
	public static double[] ConvertToDoubleArray(object arr)
	{
		if (arr.GetType()==typeof(int[]))
			return ((IEnumerable<int>)arr).Select(d=> (double)d).ToArray();
		else if (arr.GetType()==typeof(float[]))
			return ((IEnumerable<float>)arr).Select(d=> (double)d).ToArray();
		return null;
	}
	
	public static object ConvertArray(object src, System.Type type)
	{
		// Target types other than int[], float[] and double[] give null.
		if (type == typeof(int[]))
			return Utils.ConvertToIntArray(src);
		else if (type == typeof(float[]))
			return Utils.ConvertToFloatArray(src);
		else if (type == typeof(double[]))
			return Utils.ConvertToDoubleArray(src);
		return null;				
	}
	
	public static object ChangeType(object src, System.Type type)
	{
		try
		{
			if (type == null)
				return src;

			if (src == null)
			{
				// A null source becomes an empty array for array targets and stays null otherwise.
				if (type.IsArray)
				{
					return System.Array.CreateInstance(type.GetElementType(), 0);
				}
				else
				{
					return src;
				}
			}
			
			// If object already of correct type then return it		
			if (src.GetType() == type)
				return src;

			// Arrays convert element by element through this method: object[] {1.0, 2.0} to int[]
			// gives int[] {1, 2}; a non-array target has no element type, so CreateInstance throws
			// and src is returned.
			if (src.GetType().IsArray)
			{
				if (((System.Array)src).Length == 0)
				{
					return System.Array.CreateInstance (type.GetElementType(), 0);
				}
				else 
				{
					object retArray = System.Array.CreateInstance(type.GetElementType(), ((System.Array)src).Length);
					for (int index = 0; index < ((System.Array)src).Length; index++)
					{
						((System.Array)retArray).SetValue(ChangeType(((System.Array)src).GetValue(index), type.GetElementType()), index);
					}
					return retArray;
				}
			}
			
			// Dictionary sources fill a new target instance, which needs a parameterless
			// constructor.
			if (src.GetType().IsGenericType && src.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				object obj = System.Activator.CreateInstance(type);
				
				if (type.IsGenericType)
				{
					// Keys and values are converted to the target's two type arguments; a key
					// duplicated by conversion makes Add throw.
					System.Type[] genericTypes = type.GetGenericArguments();
					foreach(System.Collections.DictionaryEntry kvp in src as IDictionary)
					{
						(obj as System.Collections.IDictionary).Add(ChangeType(kvp.Key, genericTypes[0]), ChangeType(kvp.Value, genericTypes[1]));
					}
					return obj;
				}
				else 
				{
					// Other targets get public instance fields set from string keys of the same
					// name; unmatched keys are ignored.
					System.Reflection.FieldInfo[] fields =	obj.GetType().GetFields(System.Reflection.BindingFlags.Public | 
																					System.Reflection.BindingFlags.Instance
																					);
					if (0 < fields.Length)
					{
						Dictionary<string, FieldInfo>		field_lookup = new Dictionary<string, FieldInfo>();
						for (int index = 0; index < fields.Length; ++index)
							field_lookup[fields[index].Name] = fields[index];
						foreach(System.Collections.DictionaryEntry kvp in src as IDictionary)
						{
							if (field_lookup.ContainsKey((string)kvp.Key))
								field_lookup[(string)kvp.Key].SetValue(obj, ChangeType(kvp.Value, field_lookup[(string)kvp.Key].FieldType));
						}
					}
					return obj;
				}
			}
			// Convert.ChangeType rounds to even, so 2.5 to int gives 2; a non-IConvertible source
			// throws.
			return System.Convert.ChangeType(src, type);
		}
		catch (System.Exception exception)
		{
			// Any exception is logged and src returned in place of a partly built result.
			Debug.Log ("[EXCEPTION] " + exception);
		}
		return src;
	}
		
	public static byte[] ObjectToByteArray (object objectData)
	{
		if (objectData == null)
			return null;
		
		// Every object in the graph must be serializable or Serialize throws.
		BinaryFormatter bf = new BinaryFormatter(); 
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, objectData);
		return ms.ToArray();
	}
	
	public static object ByteArrayToObject (byte[] arrayBytes)
	{		
		if (arrayBytes == null)
		{
			return null;
		}
		
		MemoryStream ms = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();
		ms.Write(arrayBytes, 0, arrayBytes.Length);
		// Write leaves the position at the end, so the stream is rewound before reading.
		ms.Seek(0, SeekOrigin.Begin);
		return bf.Deserialize(ms);
	}
	
	public static object CloneObject (object obj)
	{
		// Deep copy by serialisation round trip; null gives null.
		return Utils.ByteArrayToObject (Utils.ObjectToByteArray (obj));
	}
	
	public static bool compareObjects(object a, object b)
	{
		// Failing Equals, the values count as equal when jsontocs.ToJson gives the same string for
		// both.
		if ( a != null
			 && a.Equals(b)
			)
			return true;
	
		return	jsontocs.ToJson(a)
				== jsontocs.ToJson(b);
	}
	

	
	// Not thread safe; made again after a scene change destroys it
	static GameObject _URLManager = null;
	/// <summary>
	/// Coroutines need a MonoBehaviour instance, so a GameObject carrying an empty one is created
	/// on first use.
	/// </summary>
	static GameObject URLManager {
		get {
			if (null == _URLManager)
				_URLManager = new GameObject ("URLManager", new System.Type[] { typeof (EmptyMonoBehaviour) });
			return _URLManager;
		}
	}
	class EmptyMonoBehaviour : MonoBehaviour
	{
	}
	public delegate void OpenURLDelegate (WWW www);
	public static void OpenURL (string url, OpenURLDelegate callback)
	{
		URLManager.GetComponent<MonoBehaviour>().StartCoroutine ( LoadWWW (url, callback));
	}

	static void OpenURLSilentCallback (WWW www)
	{
		if (www.bytes == null || null != www.error)
			return;
		
		// The response body, read as UTF-8, is itself the URL opened; failed or empty responses
		// are skipped first.
		string url = System.Text.Encoding.UTF8.GetString (www.bytes);
		Debug.Log (url);
		Application.OpenURL (url);
	}
	
	// used to open target url silently from native apps
	public static void OpenUrlSilent(string url, bool bOpenTarget = false)
	{
		//// code here helps determine whether this method was actually called
		Debug.Log("OpenUrlSilent");
		
		// With bOpenTarget the response is opened as a URL; otherwise it is discarded.
		if (bOpenTarget)
		{
			URLManager.GetComponent<MonoBehaviour>().StartCoroutine ( LoadWWW ( url, OpenURLSilentCallback ) );
		}
		else
		{
			URLManager.GetComponent<MonoBehaviour>().StartCoroutine ( LoadWWW ( url ) );
		}
	}
	
	static IEnumerator LoadWWW (string url, OpenURLDelegate callback = null)
	{
		WWW www = new WWW (url);
		// Suspends until the request completes, successfully or with an error.
		yield return www;
		
		if (callback != null)
		{
			callback(www);
		}
		www.Dispose();
	}
}
