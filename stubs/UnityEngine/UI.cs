// Stand-in for Unity's uGUI (RectTransform, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): components keep their values and draw nothing; UnityEvent calls its listeners.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A Transform with a size; its rect is centred on its pivot.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

		/// <summary>Makes this (already added to its GameObject) the object's transform in place of the plain Transform:
		/// same parent and sibling index, same local values, the children move over.</summary>
		internal void ReplaceTransform()
		{
			GameObject go = gameObject;
			Transform old = go.transform;
			if (old == this) return;
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			Transform p = old.parent;
			if (p != null)
			{
				int i = p.children.IndexOf(old);
				SetParent(p, false);
				p.children.RemoveAt(p.children.Count - 1);
				p.children[i] = this;
			}
			foreach (Transform c in old.children.ToArray()) c.SetParent(this, false);
			old.children.Clear();
			go.components.Remove(this);
			go.components[0] = this;
			old.destroyed = true;
		}

		internal override object CopyFields()
		{
			return new RectTransform { anchoredPosition = anchoredPosition, sizeDelta = sizeDelta, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public static class RectTransformUtility
	{
		/// <summary>The rect is centred on its position, in screen pixels, with size sizeDelta scaled by localScale.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			Vector3 p = rect.position, s = rect.localScale;
			float hw = Mathf.Abs(rect.sizeDelta.x * s.x) / 2f, hh = Mathf.Abs(rect.sizeDelta.y * s.y) / 2f;
			return screenPoint.x >= p.x - hw && screenPoint.x <= p.x + hw && screenPoint.y >= p.y - hh && screenPoint.y <= p.y + hh;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return RectangleContainsScreenPoint(rect, screenPoint);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData() { }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		internal List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		/// <summary>Calls every listener in the order they were added (a listener added meanwhile waits for the next Invoke).</summary>
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour { public Color color = Color.white; }
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : MaskableGraphic { public string text; }

	public class Selectable : UIBehaviour { public bool interactable = true; }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A copy gets its own event with the same listeners.
		internal override object CopyFields()
		{
			Button b = (Button)base.CopyFields();
			b.onClick = new ButtonClickedEvent();
			b.onClick.listeners.AddRange(onClick.listeners);
			return b;
		}
	}

	public class InputField : Selectable { public string text; }

	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
		public bool inertia = true;
	}
}
