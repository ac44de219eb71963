// Stand-in for Unity's GameObject: name, tag, active state, components and a Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keep;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag not defined in the tag
		/// manager is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was && !activeInHierarchy) PlayerLoop.Deactivate(this);
			else if (!was && activeInHierarchy) PlayerLoop.Activate(this);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform) t.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (c is RectTransform) ((RectTransform)c).ReplaceTransform();
			if (c is MonoBehaviour)
			{
				PlayerLoop.behaviours.Add((MonoBehaviour)c);
				PlayerLoop.Wake((MonoBehaviour)c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform t in transform)
				if (t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		/// <summary>An active object by name, or by a path of names from a root ("a/b").</summary>
		public static GameObject Find(string name)
		{
			// A leading slash is trimmed before the split, so "/a" yields one element, but the
			// untrimmed "/a" is then compared as a whole name and matches only an object named
			// "/a". Unity reads "/a" as a root object named a.
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (path.Length == 1 ? go.name == name : go.transform.parent == null && go.name == path[0])
				{
					if (path.Length == 1) return go;
					Transform t = go.transform.Find(string.Join("/", path, 1, path.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An unknown tag gives null here, while Unity throws for a tag not defined in the tag
			// manager.
			return PlayerLoop.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>A deep copy: the same components with their field values, and copies of the children.</summary>
		internal GameObject Clone(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(parent, map);
			// References inside the copied hierarchy point at the copies, as in Unity.
			foreach (Object o in map.Values)
			{
				if (!(o is Component) || o is Transform) continue;
				for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					{
						// Only fields that hold an Object directly are redirected to the copies,
						// while Unity also redirects references inside serialized arrays and
						// lists.
						Object v = f.GetValue(o) as Object;
						Object mapped;
						if (!ReferenceEquals(v, null) && map.TryGetValue(v, out mapped)) f.SetValue(o, mapped);
					}
				// A copied button's listeners on components of the hierarchy call the copies (Unity's persistent listeners).
				UnityEngine.UI.Button b = o as UnityEngine.UI.Button;
				if (b == null) continue;
				List<UnityEngine.Events.UnityAction> ls = b.onClick.listeners;
				for (int i = 0; i < ls.Count; i++)
				{
					Object to;
					if (ls[i].Target is Object && map.TryGetValue((Object)ls[i].Target, out to))
						ls[i] = (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), to, ls[i].Method);
				}
			}
			return copy;
		}

		GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.activeSelfValue = activeSelfValue;
			if (transform is RectTransform)
			{
				RectTransform rt = copy.AddComponent<RectTransform>();
				rt.anchoredPosition = ((RectTransform)transform).anchoredPosition;
				rt.sizeDelta = ((RectTransform)transform).sizeDelta;
			}
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Skip(1))
			{
				Component n = (Component)c.CopyFields();
				n.owner = copy;
				map[c] = n;
				copy.components.Add(n);
				if (n is MonoBehaviour) PlayerLoop.behaviours.Add((MonoBehaviour)n);
			}
			foreach (Transform child in transform) child.gameObject.Clone(copy.transform, map);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Renderer renderer { get { return owner.renderer; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public Animation animation { get { return owner.animation; } }
		public GUIText guiText { get { return owner.guiText; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

		internal virtual object CopyFields()
		{
			// Every field is copied, private and non-serialized ones too, and lists or arrays are
			// shared with the original. Unity's Instantiate copies only serialized fields and
			// gives the copy its own collections.
			return MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour && owner != null && owner.activeInHierarchy)
					PlayerLoop.Toggle((MonoBehaviour)this, value);
			}
		}
	}
}
