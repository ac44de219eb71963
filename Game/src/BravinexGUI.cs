using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One GUI panel: a flat list of named elements laid out from their parents, drawn in OnGUI and
/// touched through Input. The layout is a view in Resources/gui/&lt;layout&gt; (the panel object's
/// name unless set), one element a line: "name parent x y width height [key=value...]", where
/// parent "-" is the screen, x and y are the offsets from the parent's corner that anchor names,
/// and a size ending in % is a share of the parent's. Keys: text (a locale key), visible, enabled,
/// field (a text field), anchor, textures (Resources paths for setTexture(int)), array (the count
/// of array_data items) and step (dx,dy between two items). A first line "depth N" sets depth.
/// </summary>
public class BravinexGUI : MonoBehaviour {

	public int depth;
	public string layout;
	public BravinexGUIController gui_controller;
	List<GUIObject> objects;
	int enabledOrder;
	static int enableCount;
	static int touchedFrame = -1;

	public List<GUIObject> scene_objects {
		get {
			if (objects == null) Load();
			return objects;
		}
	}

	public class GUIObjectData {
		public bool visible = true;
		public bool enabled = true;
		public Texture2D tex;
		public string text = string.Empty;
		public string payload;

		public void setTextLocale() {
			text = LocaleManager.getLiteral(text);
		}
	}

	public class GUIObject {
		public string name;
		public string parent;
		public bool visible = true;
		public bool enabled = true;
		public bool isScrollable;
		public bool isTextField;
		public int offx, offy;
		public int width, height;
		public float relWidth = -1, relHeight = -1;
		public float percentWidth = 1, percentHeight = 1;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAnchor text_anchor = TextAnchor.MiddleCenter;
		public RectOffset text_padding = new RectOffset();
		public Color color_tint = Color.white;
		public Color text_color = Color.white;
		public Texture2D tex;
		public Texture2D tex_pressed;
		public bool clickable = true;
		public float sliderValue;
		public GUIStyle sliderThumbStyle;
		public string[] textures = new string[0];
		public string text = string.Empty;
		public string textfieldText = string.Empty;
		public Vector2 scrollPositionY;
		public int scrollbox_height;
		public List<GUIObjectData> array_data = new List<GUIObjectData>();
		public Vector2 step;
		public float rotation, rotationSpeed;
		internal Rect rect;
		internal BravinexGUI gui;

		public void setText(string key) {
			text = LocaleManager.getLiteral(key);
		}

		public void setFullText(string t) {
			text = t;
		}

		public void setTexture(Texture2D t) {
			tex = t;
		}

		/// <summary>Picks one of the element's textures, counting from 1.</summary>
		public void setTexture(int index) {
			if (index >= 1 && index <= textures.Length) {
				tex = (Texture2D)Resources.Load(textures[index - 1]);
			}
		}

		public void rotate(float speed) {
			rotationSpeed = speed;
		}

		public Rect getRect() {
			if (gui != null) gui.Recalculate();
			return rect;
		}

		public void recalculateWithParent() {
			if (gui != null) gui.Recalculate();
		}

		/// <summary>A copy with its own data items, added to no panel until the caller does so.</summary>
		public GUIObject clone() {
			GUIObject c = (GUIObject)MemberwiseClone();
			c.text_padding = new RectOffset(text_padding.left, text_padding.right, text_padding.top, text_padding.bottom);
			c.array_data = new List<GUIObjectData>();
			foreach (GUIObjectData d in array_data) {
				c.array_data.Add(new GUIObjectData { visible = d.visible, enabled = d.enabled, tex = d.tex, text = d.text, payload = d.payload });
			}
			return c;
		}

		/// <summary>The rect of item i of array_data: the element's rect moved i steps.</summary>
		public Rect itemRect(int i) {
			return new Rect(rect.x + step.x * i, rect.y + step.y * i, rect.width, rect.height);
		}
	}

	public GUIObject FindElement(string name) {
		foreach (GUIObject o in scene_objects) {
			if (o.name == name) return o;
		}
		return null;
	}

	void Load() {
		objects = new List<GUIObject>();
		TextAsset text = Resources.Load("gui/" + (string.IsNullOrEmpty(layout) ? gameObject.name : layout)) as TextAsset;
		if (text == null) {
			Debug.LogError("No layout for GUI panel " + gameObject.name);
			return;
		}
		foreach (string raw in text.text.Split('\n')) {
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] w = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (w[0] == "depth") {
				depth = int.Parse(w[1]);
				continue;
			}
			GUIObject o = new GUIObject();
			o.name = w[0];
			o.parent = w[1] == "-" ? null : w[1];
			o.offx = int.Parse(w[2]);
			o.offy = int.Parse(w[3]);
			o.width = Size(w[4], ref o.relWidth);
			o.height = Size(w[5], ref o.relHeight);
			for (int i = 6; i < w.Length; i++) {
				int eq = w[i].IndexOf('=');
				string key = w[i].Substring(0, eq), value = w[i].Substring(eq + 1);
				if (key == "text") o.setText(value);
				else if (key == "visible") o.visible = value == "1";
				else if (key == "enabled") o.enabled = value == "1";
				else if (key == "field") o.isTextField = value == "1";
				else if (key == "anchor") o.anchor = (TextAnchor)System.Enum.Parse(typeof(TextAnchor), value);
				else if (key == "textures") o.textures = value.Split(',');
				else if (key == "array") {
					for (int n = int.Parse(value); n > 0; n--) o.array_data.Add(new GUIObjectData());
				} else if (key == "step") {
					string[] s = value.Split(',');
					o.step = new Vector2(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture));
				}
			}
			objects.Add(o);
		}
		Recalculate();
	}

	static int Size(string s, ref float relative) {
		if (s.EndsWith("%")) {
			relative = float.Parse(s.TrimEnd('%'), CultureInfo.InvariantCulture) / 100f;
			return 0;
		}
		return int.Parse(s);
	}

	/// <summary>Lays every element out from its parent: sizes first, then the offsets from the
	/// corner its anchor names.</summary>
	public void Recalculate() {
		Dictionary<string, GUIObject> byName = new Dictionary<string, GUIObject>();
		foreach (GUIObject o in scene_objects) {
			o.gui = this;
			byName[o.name] = o;
		}
		HashSet<GUIObject> done = new HashSet<GUIObject>();
		foreach (GUIObject o in scene_objects) Place(o, byName, done);
	}

	void Place(GUIObject o, Dictionary<string, GUIObject> byName, HashSet<GUIObject> done) {
		if (!done.Add(o)) return;
		GUIObject p = null;
		Rect pr = new Rect(0, 0, Screen.width, Screen.height);
		if (o.parent != null && byName.TryGetValue(o.parent, out p)) {
			Place(p, byName, done);
			pr = p.rect;
		}
		if (o.relWidth >= 0) o.width = (int)(pr.width * o.relWidth);
		if (o.relHeight >= 0) o.height = (int)(pr.height * o.relHeight);
		int column = (int)o.anchor % 3, row = (int)o.anchor / 3;
		float x = column == 0 ? pr.x + o.offx : column == 1 ? pr.x + (pr.width - o.width) / 2 + o.offx : pr.xMax - o.width - o.offx;
		float y = row == 0 ? pr.y + o.offy : row == 1 ? pr.y + (pr.height - o.height) / 2 + o.offy : pr.yMax - o.height - o.offy;
		o.rect = new Rect(x, y, o.width, o.height);
	}

	/// <summary>An element shows when it and every parent are visible.</summary>
	public bool isShown(GUIObject o) {
		for (int guard = 0; o != null && guard < 64; guard++) {
			if (!o.visible) return false;
			o = o.parent == null ? null : FindElement(o.parent);
		}
		return true;
	}

	BravinexGUIController Controller() {
		if (gui_controller == null) {
			for (Transform t = transform; t != null && gui_controller == null; t = t.parent) {
				gui_controller = t.GetComponent<BravinexGUIController>();
			}
		}
		return gui_controller;
	}

	void Start() {
		if (Controller() != null) gui_controller.OnClickListener("load", "start", 0, 0);
	}

	void OnEnable() {
		enabledOrder = ++enableCount;
		if (Controller() != null) gui_controller.OnClickListener(gameObject.name, "awake", 0, 0);
	}

	void Update() {
		foreach (GUIObject o in scene_objects) {
			o.rotation += o.rotationSpeed * Time.deltaTime;
		}
		if (touchedFrame == Time.frameCount) return;
		if (Input.GetMouseButtonUp(0)) {
			touchedFrame = Time.frameCount;
			Touch(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		} else if (Input.GetKeyUp(KeyCode.Escape)) {
			touchedFrame = Time.frameCount;
			BravinexGUI top = Topmost();
			if (top != null) top.Controller().goBack();
		}
	}

	/// <summary>Active panels with a controller, topmost first: lower depth, then the later shown.</summary>
	static List<BravinexGUI> Panels() {
		List<BravinexGUI> panels = new List<BravinexGUI>();
		foreach (GameObject go in PlayerLoop.Objects) {
			BravinexGUI g = go.GetComponent<BravinexGUI>();
			if (g != null && g.enabled && go.activeInHierarchy && g.Controller() != null) panels.Add(g);
		}
		panels.Sort((a, b) => a.depth != b.depth ? a.depth.CompareTo(b.depth) : b.enabledOrder.CompareTo(a.enabledOrder));
		return panels;
	}

	static BravinexGUI Topmost() {
		List<BravinexGUI> panels = Panels();
		return panels.Count > 0 ? panels[0] : null;
	}

	/// <summary>The touch goes to the topmost shown, enabled element under it (the last drawn of
	/// its panel), with the index of the array item it falls on.</summary>
	static void Touch(Vector2 point) {
		foreach (BravinexGUI g in Panels()) {
			g.Recalculate();
			for (int i = g.scene_objects.Count - 1; i >= 0; i--) {
				GUIObject o = g.scene_objects[i];
				if (!o.enabled || !o.clickable || !g.isShown(o)) continue;
				int items = System.Math.Max(1, o.array_data.Count);
				for (int n = 0; n < items; n++) {
					if (o.array_data.Count > 0 && (!o.array_data[n].visible || !o.array_data[n].enabled)) continue;
					if (o.itemRect(n).Contains(point)) {
						g.Controller().OnClickListener(g.gameObject.name, o.name, n, 0);
						return;
					}
				}
			}
		}
	}

	void OnGUI() {
		GUI.depth = depth;
		foreach (GUIObject o in scene_objects) {
			if (!isShown(o)) continue;
			if (o.tex != null) {
				GUI.DrawTexture(new Rect(o.rect.x, o.rect.y, o.tex.width * o.percentWidth, o.tex.height * o.percentHeight), o.tex);
			}
			if (!string.IsNullOrEmpty(o.text)) GUI.Label(o.rect, o.text);
			for (int n = 0; n < o.array_data.Count; n++) {
				if (o.array_data[n].visible && !string.IsNullOrEmpty(o.array_data[n].text)) GUI.Label(o.itemRect(n), o.array_data[n].text);
			}
		}
	}
}
