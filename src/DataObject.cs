// The game's data base class: named members with defaults, change listeners, and storage of the
// Default group through PlayerPrefs (one JSON value per member, key "<ClassName>.<member>").
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using tiny;

public static class GroupFilter
{
	public const int None = 0;
	public const int Default = 1;
	public const int Savable = 2;
}

public static class DataFlags
{
	public const int SAVEABLE = GroupFilter.Default | GroupFilter.Savable;
}

public class DataObject
{
	class Member
	{
		public object value, def;
		public int groups;
		public PropertyListener listeners;
	}

	Dictionary<string, Member> members = new Dictionary<string, Member>();
	Dictionary<string, List<EventListener>> events = new Dictionary<string, List<EventListener>>();

	public DataObject()
	{
		Awake();
		// Defaults that were never stored are stored now, so values made at first launch (ids, times) last.
		foreach (var kv in members)
		{
			if ((kv.Value.groups & GroupFilter.Default) == 0) continue;
			if (!PlayerPrefs.HasKey(Key(kv.Key))) { Store(kv.Key, kv.Value); continue; }
			try
			{
				object v = Utils.HomogeniseObject(jsontocs.FromJson(PlayerPrefs.GetString(Key(kv.Key))));
				if (kv.Value.def != null) v = Utils.ChangeType(v, kv.Value.def.GetType());
				if (v == null || kv.Value.def == null || v.GetType() == kv.Value.def.GetType()) kv.Value.value = v;
			}
			catch (Exception e)
			{
				Debug.Log("[DataObject] cannot load " + Key(kv.Key) + ": " + e.Message);
			}
		}
		Start();
	}

	protected virtual void Awake() { }
	protected virtual void Start() { }

	string Key(string name)
	{
		return GetType().Name + "." + name;
	}

	void Store(string name, Member m)
	{
		if ((m.groups & GroupFilter.Default) != 0) PlayerPrefs.SetString(Key(name), jsontocs.ToJson(m.value));
	}

	static object Copy(object v)
	{
		if (v == null || v is string || v.GetType().IsPrimitive || v is Enum) return v;
		return Utils.ChangeType(Utils.HomogeniseObject(jsontocs.FromJson(jsontocs.ToJson(v))), v.GetType());
	}

	protected void initMember(string name, object value, int groups = GroupFilter.Default)
	{
		members[name] = new Member { def = value, value = Copy(value), groups = groups };
	}

	public object getMember(string name)
	{
		Member m;
		return members.TryGetValue(name, out m) ? m.value : null;
	}

	public void setMember(string name, object value)
	{
		Member m;
		if (!members.TryGetValue(name, out m)) members[name] = m = new Member { groups = GroupFilter.Default };
		object old = m.value;
		if (Utils.compareObjects(old, value)) return;
		m.value = value;
		Store(name, m);
		if (m.listeners != null) m.listeners(this, new PropertyListenerArgs(name, old, value));
		DispatchEvent("DataChanged");
	}

	public void addPropertyListener(string name, PropertyListener listener)
	{
		members[name].listeners += listener;
	}

	public void eraseMember(string name)
	{
		PlayerPrefs.DeleteKey(Key(name));
	}

	public void AddEventListener(string type, EventListener listener)
	{
		List<EventListener> l;
		if (!events.TryGetValue(type, out l)) events[type] = l = new List<EventListener>();
		l.Add(listener);
	}

	void DispatchEvent(string type)
	{
		List<EventListener> l;
		if (!events.TryGetValue(type, out l)) return;
		foreach (EventListener h in l.ToArray()) h(new EventListenerArgs(this, type));
	}

	public string toJson(int groups)
	{
		var d = new Dictionary<string, object>();
		foreach (var kv in members)
			if ((kv.Value.groups & groups) != 0) d[kv.Key] = kv.Value.value;
		return jsontocs.ToJson(d);
	}

	public string toBase64()
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(toJson(DataFlags.SAVEABLE)));
	}

	public void Reset()
	{
		var changed = new List<KeyValuePair<string, object>>();
		foreach (var kv in members)
		{
			object old = kv.Value.value;
			kv.Value.value = Copy(kv.Value.def);
			PlayerPrefs.DeleteKey(Key(kv.Key));
			Store(kv.Key, kv.Value);
			if (!Utils.compareObjects(old, kv.Value.value)) changed.Add(new KeyValuePair<string, object>(kv.Key, old));
		}
		foreach (var c in changed)
		{
			Member m = members[c.Key];
			if (m.listeners != null) m.listeners(this, new PropertyListenerArgs(c.Key, c.Value, m.value));
		}
		DispatchEvent("DataChanged");
	}
}
