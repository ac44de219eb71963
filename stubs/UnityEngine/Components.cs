// Stand-in for Unity's rendering, audio, animation, physics, IMGUI, random and Android components: they keep the values they are given and draw or play nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Clamp = Once, Loop, PingPong, ClampForever }

	public class AnimationState
	{
		public string name;
		public int layer;
		public float length, time, speed = 1f;
		public WrapMode wrapMode;
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	/// <summary>Named states made on demand; Play and CrossFade mark it playing until Stop.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public WrapMode wrapMode;
		public bool isPlaying { get; private set; }
		/// <summary>The state last played or faded to; null for the default clip.</summary>
		public string current { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				// Unlike Unity, whose indexer gives null for a name that has no state, this stub
				// makes and keeps a new state for any name, so Play, CrossFade and Stop never fail
				// on an unknown clip.
				if (s == null) states.Add(s = new AnimationState { name = name, wrapMode = wrapMode });
				return s;
			}
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string name) { this[name].time = 0f; current = name; isPlaying = true; return true; }
		public void CrossFade(string name) { _ = this[name]; current = name; isPlaying = true; }
		public bool IsPlaying(string name) { return isPlaying && current == name; }
		public void Stop() { isPlaying = false; foreach (AnimationState s in states) s.time = 0f; }
		public void Stop(string name) { this[name].time = 0f; if (current == name) isPlaying = false; }

		internal override object CopyFields()
		{
			Animation a = (Animation)MemberwiseClone();
			a.states = states.ConvertAll(s => s.Copy());
			return a;
		}
	}

	public struct AnimatorStateInfo { public int nameHash; }

	/// <summary>Parameters are kept (a trigger is a bool set to true until ResetTrigger); the state is whatever currentStateHash says.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		public float speed = 1f;
		/// <summary>The nameHash GetCurrentAnimatorStateInfo reports, for every layer.</summary>
		public int currentStateHash;

		/// <summary>
		/// The layer argument is ignored and every layer reports the one currentStateHash, whereas
		/// Unity keeps a separate current state for each layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { nameHash = currentStateHash }; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }

		/// <summary>FNV-1a (32-bit) of the string's UTF-8 bytes.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) h = (h ^ b) * 16777619;
			return unchecked((int)h);
		}

		internal override object CopyFields()
		{
			Animator a = (Animator)MemberwiseClone();
			a.bools = new Dictionary<string, bool>(bools);
			a.floats = new Dictionary<string, float>(floats);
			a.ints = new Dictionary<string, int>(ints);
			return a;
		}
	}

	public class AudioClip : Object { }

	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1f;
	}

	/// <summary>Plays nothing: isPlaying is true from Play until Pause or Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// No clip is ever played, so isPlaying stays true until Pause or Stop; in Unity it turns
		/// false by itself once a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Unity makes a temporary object that plays the clip at the point; here both overloads do
		/// nothing.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Collider : Component { public bool enabled = true, isTrigger; }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	/// <summary>Rays against the enabled box colliders (axis-aligned, unrotated) and sphere colliders of active objects;
	/// the same shapes tell which colliders overlap, for trigger messages.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin, d = ray.direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				Vector3 centre, half;
				float t = Shape(c, out centre, out half) ? HitBox(o, d, centre, half) : HitSphere(o, d, centre, half.x);
				if (t < 0f || t > best) continue;
				best = t;
				found = true;
				hit = new RaycastHit { collider = c, point = o + d * t, distance = t };
			}
			return found;
		}

		/// <summary>The enabled box and sphere colliders of active objects.</summary>
		internal static List<Collider> Colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in new List<GameObject>(PlayerLoop.Objects))
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled && (c is BoxCollider || c is SphereCollider)) all.Add(c);
			return all;
		}

		/// <summary>True for a box, with its world centre and half size; for a sphere, its centre and radius in half.x.</summary>
		static bool Shape(Collider c, out Vector3 centre, out Vector3 half)
		{
			// Boxes use only this transform's localScale and position and ignore rotation, whereas
			// Unity tests a box rotated and scaled with its whole hierarchy; a rotated or parented
			// collider can hit or overlap differently here.
			Vector3 p = c.transform.position, s = c.transform.localScale;
			BoxCollider box = c as BoxCollider;
			if (box != null)
			{
				Vector3 z = box.size;
				centre = p + box.center;
				half = new Vector3(Mathf.Abs(z.x * s.x), Mathf.Abs(z.y * s.y), Mathf.Abs(z.z * s.z)) * 0.5f;
				return true;
			}
			SphereCollider sphere = (SphereCollider)c;
			centre = p + sphere.center;
			float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			half = new Vector3(r, r, r);
			return false;
		}

		/// <summary>Whether two colliders touch: the nearest point of one's box to the other's centre, or two boxes' extents.</summary>
		internal static bool Overlap(Collider a, Collider b)
		{
			Vector3 ca, ha, cb, hb;
			bool boxA = Shape(a, out ca, out ha), boxB = Shape(b, out cb, out hb);
			if (boxA && boxB)
				return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
			if (!boxA && !boxB) return (ca - cb).magnitude <= ha.x + hb.x;
			if (!boxA) { Vector3 t = ca; ca = cb; cb = t; t = ha; ha = hb; hb = t; }
			Vector3 near = new Vector3(Mathf.Clamp(cb.x, ca.x - ha.x, ca.x + ha.x), Mathf.Clamp(cb.y, ca.y - ha.y, ca.y + ha.y), Mathf.Clamp(cb.z, ca.z - ha.z, ca.z + ha.z));
			return (near - cb).magnitude <= hb.x;
		}

		// Distance along d to where the ray enters the box, or -1; a ray starting inside does not hit it.
		static float HitBox(Vector3 o, Vector3 d, Vector3 c, Vector3 half)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oo = { o.x - c.x, o.y - c.y, o.z - c.z }, dd = { d.x, d.y, d.z }, hh = { half.x, half.y, half.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < -hh[i] || oo[i] > hh[i]) return -1f;
					continue;
				}
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			return near <= far && near >= 0f ? near : -1f;
		}

		static float HitSphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), k = m.sqrMagnitude - r * r;
			if (k <= 0f) return -1f;
			float disc = b * b - k;
			if (disc < 0f) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0f ? t : -1f;
		}
	}

	/// <summary>Draws nothing; its projections are a pinhole (fieldOfView vertical) or orthographic camera over the Screen size.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
		public bool orthographic;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Half the height of the view at depth z along forward.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 v = new Quaternion(-r.x, -r.y, -r.z, r.w) * (p - transform.position);
			float h = HalfHeight(v.z);
			if (Mathf.Abs(h) < 1e-9f) h = 1e-9f;
			return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			float x = (p.x / Screen.width * 2f - 1f) * h * aspect, y = (p.y / Screen.height * 2f - 1f) * h;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 start = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(start, orthographic ? transform.forward : start - transform.position);
		}
	}

	public class Font : Object { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public Font font;
		public int fontSize;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			font = other.font;
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
	}

	/// <summary>Draws nothing.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		/// <summary>
		/// No input reaches IMGUI in this stub, so a button never reports a click, unlike Unity,
		/// which returns true on the frame it is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
	}

	public class GUIText : Behaviour { public string text; }

	public class TextMesh : Component { public string text; }

	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : System.Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class TooltipAttribute : System.Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public class InteractiveCloth : Component { public bool enabled = true; }

	/// <summary>Keeps its colours and floats by property name; color is "_Color".</summary>
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture mainTexture;

		public Material() { name = "Default-Material"; colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			mainTexture = source.mainTexture;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void AddTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		internal void CopyTo(MaterialPropertyBlock dest) { foreach (var kv in textures) dest.textures[kv.Key] = kv.Value; }
	}

	/// <summary>Draws nothing; always has at least one material, material being materials[0].</summary>
	public class Renderer : Component
	{
		Material[] materialsValue;
		MaterialPropertyBlock block;
		public bool enabled = true;

		public Material[] materials
		{
			get
			{
				// The getter hands out this renderer's own array, so changing an element changes
				// the renderer; Unity's materials getter returns a copy of the array.
				if (materialsValue == null || materialsValue.Length == 0) materialsValue = new[] { new Material() };
				return materialsValue;
			}
			set { materialsValue = value; }
		}

		/// <summary>
		/// Unity's material getter clones the shared material for this renderer on first use, so
		/// that changes stay local to it; here material and sharedMaterial are the same object, and
		/// a change shows on every renderer that holds it.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { if (block != null) block.CopyTo(dest); }

		internal override object CopyFields()
		{
			Renderer r = (Renderer)MemberwiseClone();
			if (materialsValue != null) r.materialsValue = (Material[])materialsValue.Clone();
			return r;
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleEmitter : Component { public bool emit = true; }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class UnityException : System.Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class Random
	{
		static int seedValue = System.Environment.TickCount;
		static System.Random rng = new System.Random(seedValue);

		public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
		/// <summary>0..1, both ends included.</summary>
		public static float value { get { return rng.Next(16777217) / 16777216f; } }
		/// <summary>min included, max excluded; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		/// <summary>min and max both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	/// <summary>No Java here: Call, Call&lt;T&gt; and GetStatic ask Bridge(className, method or field name, args)
	/// (args is empty for GetStatic); without a Bridge, or when it answers null, the result is default(T).</summary>
	public class AndroidJavaObject
	{
		public static System.Func<string, string, object[], object> Bridge;
		public string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		object Ask(string member, object[] args) { return Bridge == null ? null : Bridge(className, member, args ?? new object[0]); }
		public void Call(string method, params object[] args) { Ask(method, args); }
		public T Call<T>(string method, params object[] args) { object r = Ask(method, args); return r == null ? default(T) : (T)r; }
		public T GetStatic<T>(string fieldName) { object r = Ask(fieldName, new object[0]); return r == null ? default(T) : (T)r; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
