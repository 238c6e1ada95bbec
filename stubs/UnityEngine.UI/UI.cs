// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, RawImage, Button, Toggle, InputField, ScrollRect ...)
// and UnityEngine's Canvas and CanvasGroup: plain state, no rendering. Pointer input comes from EventSystem.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		/// <summary>
		/// The renderMode and worldCamera values are dropped in this stub, whereas Unity's Canvas
		/// keeps them and renders by them.
		/// </summary>
		public RenderMode renderMode { set { } }
		public Camera worldCamera { set { } }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
	}

	// Holds a triangle list: three vertices a triangle.
	public class VertexHelper
	{
		List<UIVertex> m_Verts = new List<UIVertex>();
		public void Clear() { m_Verts.Clear(); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_Verts.AddRange(verts); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Verts); }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		/// <summary>
		/// The color is not kept in this stub; Unity's Graphic stores it and marks the vertices
		/// dirty only when it changes.
		/// </summary>
		public virtual Color color { set { SetVerticesDirty(); } }
		public virtual bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		protected override void OnEnable() { SetAllDirty(); }
		public virtual void SetAllDirty() { SetVerticesDirty(); SetMaterialDirty(); }
		/// <summary>
		/// Marking dirty does nothing here, so OnPopulateMesh and BaseMeshEffect.ModifyMesh are
		/// never called by this stub; Unity queues a rebuild that runs both.
		/// </summary>
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Text : Graphic
	{
		string m_Text = "";
		public virtual string text { get { return m_Text; } set { if (m_Text != (value ?? "")) { m_Text = value ?? ""; SetVerticesDirty(); } } }
		/// <summary>
		/// Fixed at 14 with no setter in this stub; Unity's Text lets fontSize be set.
		/// </summary>
		public int fontSize { get; } = 14;
		public TextAnchor alignment { get; } = TextAnchor.UpperLeft;
	}

	public class Image : Graphic
	{
		Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
		/// <summary>
		/// The fill amount is dropped here; Unity's Image clamps it to 0..1 and keeps it.
		/// </summary>
		public float fillAmount { set { SetVerticesDirty(); } }
	}

	public class RawImage : Graphic
	{
		Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; SetAllDirty(); } }
		public Rect uvRect { set { SetVerticesDirty(); } }
	}

	public struct ColorBlock
	{
		public Color disabledColor;
		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) }; }
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		public virtual bool IsInteractable() { return interactable; }

		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		internal override void ResetState() { base.ResetState(); onClick = new ButtonClickedEvent(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		internal override void ResetState() { base.ResetState(); onValueChanged = new ToggleEvent(); }

		bool m_IsOn;
		ToggleGroup m_Group;

		// Switching on turns the group's other toggles off first; every change raises onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (value && m_Group != null)
					m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		// The group holds its toggles whether or not they are active, so at most one of them is on.
		public ToggleGroup group
		{
			set
			{
				if (m_Group != null)
					m_Group.m_Toggles.Remove(this);
				m_Group = value;
				if (value == null)
					return;
				value.m_Toggles.Add(this);
				if (m_IsOn)
					value.NotifyToggleOn(this);
			}
		}

		// A click flips the toggle, except the one that is on in a group (a group may not be left all off).
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity's ToggleGroup has allowSwitchOff to let the last toggle be switched off; this
			// stub has no such setting.
			if (!IsActive() || !IsInteractable() || (m_IsOn && m_Group != null))
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> m_Toggles = new List<Toggle>();
		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in m_Toggles.ToArray())
				if (t != toggle)
					t.isOn = false;
		}
	}

	// Focused while it is the EventSystem's selected object: a tap on it selects it (OnSelect, focus),
	// a press elsewhere, DeactivateInputField or switching it off ends the edit (onEndEdit, then OnDeselect).
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		internal override void ResetState() { base.ResetState(); onValueChanged = new OnChangeEvent(); onEndEdit = new SubmitEvent(); m_Focused = false; }

		string m_Text = "";
		bool m_Focused;

		public string text
		{
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}

		public void ActivateInputField()
		{
			if (m_Focused || !IsActive() || !IsInteractable())
				return;
			m_Focused = true;
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public void DeactivateInputField()
		{
			if (!m_Focused)
				return;
			m_Focused = false;
			onEndEdit.Invoke(m_Text);
			EventSystem es = EventSystem.current;
			if (es != null && es.currentSelectedGameObject == gameObject)
				es.SetSelectedGameObject(null);
		}

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}

	// Drags move the content (no inertia, kept inside the viewport); velocity is the last drag's speed.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		Vector2 m_PointerStart;
		Vector3 m_ContentStart;

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(0, value); } }

		static Rect WorldRect(RectTransform t)
		{
			var c = new Vector3[4];
			t.GetWorldCorners(c);
			return Rect.MinMaxRect(c[0].x, c[0].y, c[2].x, c[2].y);
		}

		// 0: content's left (bottom) edge at the view's, 1: its right (top) edge at the view's.
		float GetNormalized(int axis)
		{
			Rect v = WorldRect(viewport != null ? viewport : (RectTransform)transform), c = WorldRect(content);
			float viewMin = axis == 0 ? v.xMin : v.yMin, contentMin = axis == 0 ? c.xMin : c.yMin;
			float hidden = axis == 0 ? c.width - v.width : c.height - v.height;
			return hidden > 0f ? (viewMin - contentMin) / hidden : (viewMin > contentMin ? 1f : 0f);
		}

		void SetNormalized(int axis, float value)
		{
			Rect v = WorldRect(viewport != null ? viewport : (RectTransform)transform), c = WorldRect(content);
			float move = axis == 0 ? v.xMin - value * (c.width - v.width) - c.xMin : v.yMin - value * (c.height - v.height) - c.yMin;
			content.position += axis == 0 ? new Vector3(move, 0f, 0f) : new Vector3(0f, move, 0f);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			m_PointerStart = eventData.position;
			m_ContentStart = content.position;
			velocity = Vector2.zero;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			Vector2 d = eventData.position - m_PointerStart;
			Vector3 old = content.position;
			content.position = m_ContentStart + new Vector3(d.x, vertical ? d.y : 0f, 0f);
			for (int axis = 0; axis < 2; axis++)
				if (axis == 0 || vertical)
					SetNormalized(axis, Mathf.Clamp01(GetNormalized(axis)));
			velocity = (Vector2)(content.position - old) / Time.unscaledDeltaTime;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { velocity = Vector2.zero; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode { None, HeightControlsWidth }
		AspectMode m_AspectMode;
		float m_AspectRatio = 1f;
		public AspectMode aspectMode { set { m_AspectMode = value; Apply(); } }
		public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; Apply(); } }

		protected override void OnEnable() { Apply(); }

		// Only HeightControlsWidth resizes.
		void Apply()
		{
			var rt = transform as RectTransform;
			if (!IsActive() || rt == null)
				return;
			Rect r = rt.rect;
			if (m_AspectMode == AspectMode.HeightControlsWidth)
				rt.sizeDelta += new Vector2(r.height * m_AspectRatio - r.width, 0f);
		}
	}
}
