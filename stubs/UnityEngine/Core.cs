// Stand-in for Unity's object model, messages, coroutines, invokes, time, input and the player's frame loop.
// Plain geometry, no rendering; the host drives it through Player and Input.SetMouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && (object)a == b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return GetInstanceID(); }

		public static void Destroy(Object obj, float t = 0f) { if (obj) Player.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

		static Object Clone(Object original, Transform parent)
		{
			if (original is Component c)
				return ((GameObject)Clone(c.gameObject, parent)).GetComponent(c.GetType());
			if (!(original is GameObject go))
				return (Object)original.MemberwiseClone();
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(go, map);
			foreach (var pair in map)
				if (pair.Value is Component comp)
					RemapFields(comp, map);
			copy.name = go.name + "(Clone)";
			copy.transform.SetParent(parent, false);
			return copy;
		}

		static GameObject CloneTree(GameObject go, Dictionary<object, object> map)
		{
			var copy = new GameObject(go.name) { active = false };
			copy.components.Clear();
			foreach (Component comp in go.components)
			{
				// Every field is copied here, serialized or not; Unity's Instantiate copies only
				// serialized fields and leaves the others at their initial values.
				var clone = (Component)comp.MemberwiseClone();
				clone.gameObject = copy;
				clone.ResetState();
				copy.components.Add(clone);
				map[comp] = clone;
				if (comp is Transform t)
				{
					var ct = (Transform)clone;
					ct.parentTransform = null;
					ct.children = new List<Transform>();
					copy.transform = ct;
				}
			}
			map[go] = copy;
			foreach (Transform child in go.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			copy.active = go.active;
			return copy;
		}

		static void RemapFields(Component comp, Dictionary<object, object> map)
		{
			for (Type t = comp.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "parentTransform" || f.Name == "children" || f.FieldType.IsValueType)
						continue;
					object v = f.GetValue(comp);
					if (v == null)
						continue;
					if (map.TryGetValue(v, out object mapped))
						f.SetValue(comp, mapped);
					else if (v is Delegate)
						f.SetValue(comp, null);
					else if (v is UnityEngine.Events.UnityEventBase || (v is IList && !(v is Array) && t.Assembly == typeof(Object).Assembly))
						f.SetValue(comp, Activator.CreateInstance(v.GetType()));
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform { get; internal set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			all.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Refresh(this);
		}

		// Brings every component under go in line with the active state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b)
					b.Sync(true);
			if (!go.activeInHierarchy)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb)
						mb.StopAllCoroutines();
			foreach (Transform child in go.transform.children.ToArray())
				if (child.parentTransform == go.transform)
					Refresh(child.gameObject);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null)
					AddComponent(rc.m_Type0);
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				var rt = new RectTransform { gameObject = this };
				rt.parentTransform = transform.parentTransform;
				rt.children = transform.children;
				rt.localPosition = transform.localPosition;
				foreach (Transform child in rt.children)
					child.parentTransform = rt;
				if (rt.parentTransform != null)
					rt.parentTransform.children[rt.parentTransform.children.IndexOf(transform)] = rt;
				components[components.IndexOf(transform)] = rt;
				transform = rt;
				return rt;
			}
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.gameObject = this;
			components.Add(comp);
			if (comp is Behaviour b)
				b.Sync(true);
			return comp;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, list, includeInactive);
		}

		/// <summary>
		/// Matches whole names only here; Unity's Find also takes a path through the hierarchy
		/// separated by '/'.
		/// </summary>
		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			// As in Unity, the whole hierarchy is disabled before any of it is destroyed.
			foreach (Behaviour b in GetComponentsInChildren<Behaviour>(true))
				b.Sync(false);
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
				c.DestroyNow();
			transform.SetParent(null, false);
			all.Remove(this);
			destroyed = true;
		}
	}

	public class Component : Object
	{
		GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		internal virtual void ResetState() { }
		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (this is Behaviour b)
				b.Sync(false);
			if (this is MonoBehaviour mb)
			{
				// OnDestroy is sent here whether or not the behaviour was ever awoken; Unity calls
				// it only on objects that have been active.
				Player.Send(mb, "OnDestroy");
				mb.CancelInvoke();
				mb.StopAllCoroutines();
			}
			owner.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool enabledSelf = true;
		internal bool awoken, onEnabled, started;
		public bool enabled
		{
			get { return enabledSelf; }
			set { if (enabledSelf != value) { enabledSelf = value; Sync(true); } }
		}
		public bool isActiveAndEnabled { get { return onEnabled; } }
		internal override void ResetState() { awoken = onEnabled = started = false; }

		// allow false: switch off whatever the object's state (on destroy).
		internal void Sync(bool allow)
		{
			if (destroyed)
				return;
			bool objectActive = allow && gameObject.activeInHierarchy;
			if (objectActive && !awoken)
			{
				awoken = true;
				Player.Send(this, "Awake");
				if (destroyed || !gameObject.activeInHierarchy)
					return;
			}
			bool on = objectActive && enabledSelf && gameObject.activeInHierarchy;
			if (on == onEnabled)
				return;
			onEnabled = on;
			Player.Send(this, on ? "OnEnable" : "OnDisable");
		}
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Func<bool> waiting;

		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds ws)
				{
					float until = Time.time + ws.seconds;
					waiting = () => Time.time < until;
				}
				else if (y is Coroutine co)
					waiting = () => !co.done;
				else if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				else
					waiting = null;
				return;
			}
			done = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<KeyValuePair<string, float[]>> invokes = new List<KeyValuePair<string, float[]>>();
		internal override void ResetState() { base.ResetState(); coroutines = new List<Coroutine>(); invokes = new List<KeyValuePair<string, float[]>>(); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Player.Find(GetType(), methodName, value == null ? 0 : 1);
			return Start((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine co in coroutines) if (co.routine == routine) co.done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine co in coroutines) if (co.methodName == methodName) co.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine co in coroutines) co.done = true; coroutines.Clear(); }

		internal void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && (co.waiting == null || !co.waiting()))
					co.Step();
			coroutines.RemoveAll(co => co.done);
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, repeatRate })); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }

		internal void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (destroyed || !invokes.Contains(inv) || inv.Value[0] > Time.time)
					continue;
				if (inv.Value[1] < 0f)
					invokes.Remove(inv);
				else
					inv.Value[0] += Math.Max(inv.Value[1], Time.deltaTime);
				Player.Send(this, inv.Key);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position
		{
			// World position here is the sum of the local positions up the chain; Unity also
			// applies each parent's rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		/// <summary>
		/// Sets the local rotation in this stub; Unity's setter takes a world rotation.
		/// </summary>
		public Quaternion rotation { set { localRotation = value; } }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		/// <summary>
		/// Moves along the parent's axes here, ignoring this transform's rotation; Unity's
		/// Translate defaults to Space.Self and moves along the object's own rotated axes.
		/// </summary>
		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
				position = world;
			if (!gameObject.destroyed)
				GameObject.Refresh(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null)
				return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.gameObject.name == part)) == null)
					return null;
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Fixed at the centre in this stub; Unity's RectTransform lets the pivot be set.
		/// </summary>
		public Vector2 pivot { get; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Equal to localPosition only in this stub; in Unity the two differ by the offset of the
		/// anchor reference point from the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

		// Size follows the anchors: the anchored share of the parent's size plus sizeDelta.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parentTransform is RectTransform p)
				{
					Rect pr = p.rect;
					size = new Vector2(size.x + pr.width * (anchorMax.x - anchorMin.x), size.y + pr.height * (anchorMax.y - anchorMin.y));
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
			set
			{
				Vector2 d = new Vector2(value.x - offsetMin.x, value.y - offsetMin.y);
				sizeDelta = new Vector2(sizeDelta.x - d.x, sizeDelta.y - d.y);
				anchoredPosition = new Vector2(anchoredPosition.x + d.x * (1f - pivot.x), anchoredPosition.y + d.y * (1f - pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
			set
			{
				Vector2 d = new Vector2(value.x - offsetMax.x, value.y - offsetMax.y);
				sizeDelta = new Vector2(sizeDelta.x + d.x, sizeDelta.y + d.y);
				anchoredPosition = new Vector2(anchoredPosition.x + d.x * pivot.x, anchoredPosition.y + d.y * pivot.y);
			}
		}

		// Bottom-left, top-left, top-right, bottom-right, in world (= screen pixel) coordinates.
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			Vector3 p = position;
			corners[0] = new Vector3(p.x + r.xMin, p.y + r.yMin, p.z);
			corners[1] = new Vector3(p.x + r.xMin, p.y + r.yMax, p.z);
			corners[2] = new Vector3(p.x + r.xMax, p.y + r.yMax, p.z);
			corners[3] = new Vector3(p.x + r.xMax, p.y + r.yMin, p.z);
		}
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		/// <summary>
		/// The camera is ignored; Unity uses it to map the point for camera-space and world-space
		/// canvases.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			var c = new Vector3[4];
			rect.GetWorldCorners(c);
			return screenPoint.x >= c[0].x && screenPoint.x <= c[2].x && screenPoint.y >= c[0].y && screenPoint.y <= c[2].y;
		}
	}

	public static class Time
	{
		public static float time, deltaTime = 1f / 60f, unscaledTime, unscaledDeltaTime = 1f / 60f, fixedTime, realtimeSinceStartup, timeScale = 1f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 mouse, lastMouse;
		static bool held, wasHeld;
		static HashSet<string> keys = new HashSet<string>(), lastKeys = new HashSet<string>();

		// Host side: the pointer's state for the coming frame.
		public static void SetMouse(Vector3 position, bool button) { mouse = position; held = button; }
		public static void SetKey(string key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the left button (0) is tracked here; any other button always reads as up.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		/// <summary>
		/// An axis other than the two mouse axes reads 0 here, whereas Unity throws for an axis
		/// that is not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse X" ? (mouse.x - lastMouse.x) * 0.1f : axis == "Mouse Y" ? (mouse.y - lastMouse.y) * 0.1f : 0f; }
		public static bool GetKeyUp(string key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		/// <summary>
		/// This stub has no touch input: touches is always empty and touchCount is 0.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		internal static void EndFrame()
		{
			lastMouse = mouse;
			wasHeld = held;
			lastKeys = new HashSet<string>(keys);
		}
	}

	// The player's part, called by the host: the frame loop and the application's messages.
	public static class Player
	{
		public const float step = 1f / 60f;
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		public static List<Exception> exceptions = new List<Exception>();

		internal static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			if (methods.TryGetValue(key, out MethodInfo m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[key] = m;
		}

		internal static void Send(Behaviour b, string message, params object[] args)
		{
			if (!(b is MonoBehaviour))
				return;
			MethodInfo m = Find(b.GetType(), message, args.Length);
			if (m == null)
				return;
			try
			{
				m.Invoke(b, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException.ToString());
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours(bool activeOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parentTransform == null)
					Collect(go, list, activeOnly);
			return list;
		}
		static void Collect(GameObject go, List<MonoBehaviour> list, bool activeOnly)
		{
			if (activeOnly && !go.activeInHierarchy)
				return;
			list.AddRange(go.components.OfType<MonoBehaviour>());
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, list, activeOnly);
		}

		public static void Frame()
		{
			// Every clock moves by the fixed step regardless of timeScale; in Unity time is scaled
			// by timeScale and deltaTime follows the real frame length.
			Time.time += step;
			Time.unscaledTime += step;
			Time.fixedTime += step;
			Time.realtimeSinceStartup += step;
			MonoBehaviour[] active = Behaviours(true).ToArray();
			foreach (MonoBehaviour b in active)
				if (b.onEnabled && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			// No FixedUpdate or LateUpdate is ever sent in this stub; Unity's loop calls
			// FixedUpdate before Update and LateUpdate after it.
			foreach (MonoBehaviour b in active)
				if (b.onEnabled && b.started)
					Send(b, "Update");
			foreach (MonoBehaviour b in active)
				if (!b.destroyed)
					b.RunCoroutines();
			foreach (MonoBehaviour b in Behaviours(false))
				b.RunInvokes();
			GUI.labels.Clear();
			// OnGUI is sent once per frame here; Unity may call it several times per frame, once
			// for each GUI event.
			foreach (MonoBehaviour b in active)
				if (b.onEnabled)
					Send(b, "OnGUI");
			foreach (var pair in pendingDestroys.ToArray())
				if (pair.Value <= Time.time)
				{
					pendingDestroys.Remove(pair);
					Object.DestroyImmediate(pair.Key);
				}
			Input.EndFrame();
		}

		public static void Focus(bool focus) { foreach (MonoBehaviour b in Behaviours(true)) Send(b, "OnApplicationFocus", focus); }
		public static void Quit() { foreach (MonoBehaviour b in Behaviours(true)) Send(b, "OnApplicationQuit"); }
	}
}
