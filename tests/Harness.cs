// Starts the game for a test as the host does: a fresh device (its own PlayerPrefs folder), the scene,
// the frame loop, typed lines. The game keeps state in statics, so each start clears them first.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static StringWriter log = new StringWriter();

	// A collection is emptied, anything else set to its default, or to value where one is given.
	static void Clear(Type type, string field, params object[] value)
	{
		FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		object v = f.GetValue(null);
		if (value.Length > 0)
			f.SetValue(null, value[0]);
		else
		if (v is IEnumerable && !(v is string) && v.GetType().GetMethod("Clear") != null)
			v.GetType().GetMethod("Clear").Invoke(v, null);
		else
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
	}

	// A new device unless folder names one that an earlier start used.
	public static string Start(string folder = null, string version = "1.0", int seed = 1)
	{
		Stop();
		folder = folder ?? Path.Combine(Path.GetTempPath(), "scratch-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = folder;
		Application.productName = "ScratchCards";
		Application.version = version;
		foreach (string f in new[] { "_appConfig", "_appData", "_userData", "_userSettings" })
			Clear(typeof(Common), f);
		Clear(typeof(CardFactory), "_cards", new object[] { null });
		Clear(typeof(TextInputHandler), "admin");
		Clear(typeof(Community), "queue");
		Clear(typeof(DisplayMessage), "queue");
		foreach (string f in new[] { "initialisedAndLoaded", "loadedDelegate", "purchaseDelegate", "consumables" })
			Clear(typeof(Shop), f);
		Clear(typeof(Shop), "_productIDs", new object[] { null });
		Clear(typeof(Shop), "storeListener", Activator.CreateInstance(typeof(Shop).GetNestedType("StoreListener", BindingFlags.NonPublic)));
		UnityEngine.Purchasing.StandInStore.SetProducts();
		UnityEngine.Purchasing.StandInStore.SetPurchaseOutcome(false);
		Facebook.Unity.FB.StandInAppLink = string.Empty;
		ChartboostSDK.Chartboost.StandInInitialized = true;
		Debug.isDebugBuild = false;
		UnityEngine.Random.InitState(seed);
		log = new StringWriter();
		Console.SetOut(log);
		Player.exceptions.Clear();
		Scene.Build();
		Runner.Frames(1);
		return folder;
	}

	public static void Stop()
	{
		foreach (string root in new[] { "Main", "MainCanvas", "Menu" })
		{
			GameObject go = GameObject.Find(root);
			if (go != null)
				UnityEngine.Object.DestroyImmediate(go);
		}
	}

	public static string Run(params string[] lines)
	{
		var output = new StringWriter();
		foreach (string line in lines)
			Runner.Run(line, output);
		return output.ToString();
	}

	// Start, then the first-launch welcome pop-up dismissed.
	public static void Play()
	{
		Start();
		Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1");
	}
}
