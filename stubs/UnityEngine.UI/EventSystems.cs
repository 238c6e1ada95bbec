// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, EventTrigger, pointer events, UIBehaviour).
// Input: only the left mouse button, read in EventSystem.Update through Input.mousePosition,
// Input.GetMouseButtonDown(0), Input.GetMouseButton(0) and Input.GetMouseButtonUp(0); touches are not read.
// A tap is one frame with the button held at a point, then a frame with it released.
// Raycast: the last active, enabled Graphic with raycastTarget whose world rectangle holds the point, in
// depth-first order over the root objects (later siblings on top); a CanvasGroup with blocksRaycasts off hides
// its subtree. Down: the selection is dropped unless the press lands on it, then PointerDown goes to the first
// object up from the hit with a handler (EventTrigger, Selectable). Held and moved: once the pointer is
// pixelDragThreshold from the press, BeginDrag/Drag go to the first object up from the hit with a drag handler
// (EventTrigger, ScrollRect); if that is not the pressed object the press is cancelled (PointerUp, no click).
// Up: PointerUp to the pressed object, PointerClick if the release lands on it again, EndDrag.
// Disabling the EventSystem drops the press and the selection.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
		public bool eligibleForClick { get; set; }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

	public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drag, Select, Deselect, BeginDrag, EndDrag }

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id && e.callback != null)
					e.callback.Invoke(eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
		public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
	}

	public class EventSystem : UIBehaviour
	{
		static List<EventSystem> s_Systems = new List<EventSystem>();
		public static EventSystem current { get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; } }

		const int pixelDragThreshold = 10;
		GameObject m_Selected;
		PointerEventData m_Pointer;
		public GameObject currentSelectedGameObject { get { return m_Selected; } }

		protected override void OnEnable() { s_Systems.Add(this); }
		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			m_Pointer = null;
			SetSelectedGameObject(null);
		}

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == m_Selected)
				return;
			GameObject old = m_Selected;
			m_Selected = selected;
			// The object left behind hears of it even when it is being switched off.
			Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer), true);
			Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
		}

		protected virtual void Update()
		{
			if (current != this)
				return;
			Vector2 pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
				Press(pos);
			else if (m_Pointer != null && Input.GetMouseButton(0))
				Move(pos);
			if (Input.GetMouseButtonUp(0))
				Release(pos);
		}

		void Press(Vector2 pos)
		{
			var e = new PointerEventData(this) { position = pos, pressPosition = pos, eligibleForClick = true };
			GameObject hit = Raycast(pos);
			if (GetHandler<ISelectHandler>(hit) != m_Selected)
				SetSelectedGameObject(null, e);
			e.pointerPress = GetHandler<IPointerDownHandler>(hit);
			e.pointerDrag = GetHandler<IDragHandler>(hit);
			m_Pointer = e;
			Execute<IPointerDownHandler>(e.pointerPress, h => h.OnPointerDown(e));
		}

		void Move(Vector2 pos)
		{
			PointerEventData e = m_Pointer;
			e.delta = pos - e.position;
			e.position = pos;
			if (e.delta == Vector2.zero || e.pointerDrag == null)
				return;
			if (!e.dragging && (pos - e.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
			{
				e.dragging = true;
				Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
			}
			if (!e.dragging)
				return;
			if (e.pointerPress != null && e.pointerPress != e.pointerDrag)
			{
				Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
				e.eligibleForClick = false;
				e.pointerPress = null;
			}
			Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
		}

		void Release(Vector2 pos)
		{
			PointerEventData e = m_Pointer;
			if (e == null)
				return;
			m_Pointer = null;
			e.delta = pos - e.position;
			e.position = pos;
			GameObject hit = Raycast(pos);
			Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
			if (e.eligibleForClick && e.pointerPress != null && e.pointerPress == GetHandler<IPointerClickHandler>(hit))
				Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
			if (e.dragging)
				Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
		}

		static GameObject Raycast(Vector2 p)
		{
			GameObject hit = null;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null)
					Raycast(go, p, ref hit);
			return hit;
		}

		static void Raycast(GameObject go, Vector2 p, ref GameObject hit)
		{
			if (!go.activeInHierarchy)
				return;
			CanvasGroup group = go.GetComponent<CanvasGroup>();
			if (group != null && group.enabled && !group.blocksRaycasts)
				return;
			UI.Graphic g = go.GetComponent<UI.Graphic>();
			if (g != null && g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, p))
				hit = go;
			foreach (Transform child in go.transform)
				Raycast(child.gameObject, p, ref hit);
		}

		static GameObject GetHandler<T>(GameObject go) where T : class
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				foreach (T h in t.GetComponents<T>())
					if (h is Behaviour b && b.isActiveAndEnabled)
						return t.gameObject;
			return null;
		}

		static void Execute<T>(GameObject go, Action<T> f, bool evenIfOff = false) where T : class
		{
			if (go != null)
				foreach (T h in go.GetComponents<T>())
					if (evenIfOff || (h is Behaviour b && b.isActiveAndEnabled))
						f(h);
		}
	}
}
