// Stand-in for the Unity player's loop: the host (stubs/Player) builds scenes and calls Frame().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal class Invocation
		{
			public string method;
			public float at;
			public float repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		// Each trigger collider with the colliders that overlap it.
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static bool building;

		/// <summary>Builds a scene by name; set by the host.</summary>
		public static Action<string> SceneBuilder;
		public static string pendingLevel;
		public static bool quit;

		/// <summary>Every object of the scene, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

		/// <summary>Builds the named scene: objects that were not kept go, the host builds the new ones,
		/// and their Awake and OnEnable run once all are wired.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.level = name;
			Time.levelLoadTime = Time.time;
			building = true;
			try { SceneBuilder(name); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
		}

		/// <summary>The player stops: every object goes, kept ones too, and the next run starts afresh.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			toDestroy.Clear();
			touching.Clear();
			pendingLevel = null;
			quit = false;
			Time.time = Time.levelLoadTime = 0;
			// The frame count goes on: a static that remembers a frame (BravinexGUI's touch) must not match a frame of the next run.
		}

		/// <summary>One frame: Start, Update, trigger messages, Invoke, coroutines, LateUpdate, OnGUI, then a pending scene load.</summary>
		public static void Frame()
		{
			foreach (MonoBehaviour b in Live())
				if (b.awoken && !b.started && b.enabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in Live()) if (b.started && b.enabled) Send(b, "Update");
			Triggers();
			foreach (MonoBehaviour b in Live())
				foreach (Invocation i in b.invokes.Where(i => i.at <= Time.time + 1e-4f).ToArray())
				{
					if (i.repeat > 0) i.at += i.repeat; else b.invokes.Remove(i);
					Send(b, i.method);
				}
			foreach (MonoBehaviour b in Live())
			{
				foreach (Coroutine c in b.coroutines.ToArray()) c.SafeStep();
				b.coroutines.RemoveAll(c => c.done);
			}
			foreach (MonoBehaviour b in Live()) if (b.started && b.enabled) Send(b, "LateUpdate");
			foreach (MonoBehaviour b in Live()) if (b.started && b.enabled) Send(b, "OnGUI");
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			Input.EndFrame();
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>OnTriggerEnter(Collider) to the scripts of a trigger collider's object when another collider
		/// starts to overlap it, OnTriggerExit(Collider) when it stops.</summary>
		static void Triggers()
		{
			List<Collider> all = Physics.Colliders();
			touching.RemoveWhere(p => !all.Contains(p.Key) || !all.Contains(p.Value));
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider other in all)
				{
					if (other.owner == trigger.owner) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
					bool now = Physics.Overlap(trigger, other);
					if (now == touching.Contains(pair)) continue;
					if (now) touching.Add(pair); else touching.Remove(pair);
					foreach (MonoBehaviour b in trigger.owner.GetComponents<MonoBehaviour>())
						if (b.awoken) Send(b, now ? "OnTriggerEnter" : "OnTriggerExit", other);
				}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return behaviours.Where(b => !b.destroyed && b.owner.activeInHierarchy).ToArray();
		}

		/// <summary>Calls a message (Awake, Start, Update...) if the script declares it; a coroutine is started.</summary>
		internal static void Send(MonoBehaviour b, string message, Collider other = null)
		{
			if (b.destroyed) return;
			MethodInfo m = Find(b.GetType(), message, other != null);
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, other == null ? null : new object[] { other });
				if (r is System.Collections.IEnumerator) b.StartCoroutine((System.Collections.IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		/// <summary>As in Unity, a script's exception is logged and the loop goes on.</summary>
		internal static void LogException(Exception e)
		{
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static MethodInfo Find(Type type, string message, bool collider)
		{
			string key = type.FullName + ":" + message + (collider ? "(Collider)" : "");
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, collider ? new[] { typeof(Collider) } : Type.EmptyTypes, null);
				messages[key] = m;
			}
			return m;
		}

		/// <summary>Runs Awake and OnEnable for the scripts of an object that has become active.</summary>
		internal static void Activate(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (!b.awoken) Wake(b);
				else if (b.enabled && go.activeInHierarchy) Send(b, "OnEnable");
			}
			foreach (Transform t in go.transform) Activate(t.gameObject);
		}

		/// <summary>Awake, then OnEnable, once the script's object is active (Unity does it on AddComponent).</summary>
		internal static void Wake(MonoBehaviour b)
		{
			if (building || b.awoken || !b.owner.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && b.owner.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !b.awoken) continue;
				b.StopAllCoroutines();
				if (b.enabled) Send(b, "OnDisable");
			}
			foreach (Transform t in go.transform) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}

		internal static void Toggle(MonoBehaviour b, bool on)
		{
			if (b.awoken) Send(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				DestroyComponent((Component)o);
				if (!(o is Transform)) ((Component)o).owner.components.Remove((Component)o);
				return;
			}
			foreach (Transform t in go.transform) DestroyNow(t.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken) Send(b, "OnDestroy");
			c.destroyed = true;
			if (b != null) behaviours.Remove(b);
		}
	}
}
