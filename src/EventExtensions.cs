// The game's object events: listeners per GameObject by event type; an EventDispatcher component on
// the object sends "OnEnable"/"OnDisable" when the object is enabled or disabled.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EventListenerArgs
{
	public object target;
	public string type;

	public EventListenerArgs(object target, string type = null)
	{
		this.target = target;
		this.type = type;
	}
}

public class EventDispatcher : MonoBehaviour
{
	void OnEnable() { gameObject.DispatchEvent("OnEnable"); }
	void OnDisable() { gameObject.DispatchEvent("OnDisable"); }
}

public static class EventExtensions
{
	// Keyed by the GameObject itself, so a copy made by Instantiate starts with no listeners.
	static ConditionalWeakTable<GameObject, Dictionary<string, List<EventListener>>> table = new ConditionalWeakTable<GameObject, Dictionary<string, List<EventListener>>>();

	public static void AddEventListener(this GameObject go, string type, EventListener listener)
	{
		if (go.GetComponent<EventDispatcher>() == null) go.AddComponent<EventDispatcher>();
		var d = table.GetOrCreateValue(go);
		List<EventListener> l;
		if (!d.TryGetValue(type, out l)) d[type] = l = new List<EventListener>();
		l.Add(listener);
	}

	public static void RemoveEventListener(this GameObject go, string type, EventListener listener)
	{
		Dictionary<string, List<EventListener>> d;
		List<EventListener> l;
		if (table.TryGetValue(go, out d) && d.TryGetValue(type, out l)) l.Remove(listener);
	}

	public static void DispatchEvent(this GameObject go, string type)
	{
		Dictionary<string, List<EventListener>> d;
		List<EventListener> l;
		if (!table.TryGetValue(go, out d) || !d.TryGetValue(type, out l)) return;
		foreach (EventListener h in l.ToArray()) h(new EventListenerArgs(go, type));
	}

	public static void AddEventListener(this Component c, string type, EventListener listener) { c.gameObject.AddEventListener(type, listener); }
	public static void RemoveEventListener(this Component c, string type, EventListener listener) { c.gameObject.RemoveEventListener(type, listener); }
	public static void DispatchEvent(this Component c, string type) { c.gameObject.DispatchEvent(type); }

	public static GameObject[] FindChildGameObjectsWithName(this GameObject go, string name)
	{
		var found = new List<GameObject>();
		Collect(go.transform, name, found);
		return found.ToArray();
	}

	static void Collect(Transform t, string name, List<GameObject> found)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.name == name) found.Add(c.gameObject);
			Collect(c, name, found);
		}
	}
}
