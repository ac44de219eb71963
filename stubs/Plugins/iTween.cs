// Stand-in for the iTween tweening library: ScaleBy, ScaleTo, ShakeScale and PunchScale run on the target over game time, then call oncomplete.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each tween is an iTween component on its target. After "delay" seconds it runs for "time"
/// seconds (default 1), ends on its end value, sends "oncomplete" to the scripts of
/// "oncompletetarget" (the target by default) and removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { ScaleBy, ScaleTo, Shake, Punch }

	Kind kind;
	Hashtable args;
	Vector3 amount;
	float time = 1f;
	float delay;
	float elapsed;
	bool begun;
	Vector3 from;
	Vector3 to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Multiplies the scale by x, y and z.</summary>
	public static void ScaleBy(GameObject target, Hashtable args)
	{
		launch(target, Kind.ScaleBy, args, Vector3.zero);
	}

	/// <summary>Brings the scale to x, y and z (or "scale"); a missing axis keeps its value.</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		launch(target, Kind.ScaleTo, args, Vector3.zero);
	}

	/// <summary>Shakes the scale by up to "amount", less and less, and ends where it began.</summary>
	public static void ShakeScale(GameObject target, Hashtable args)
	{
		launch(target, Kind.Shake, args, args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero);
	}

	/// <summary>Punches the scale out by amount and lets it swing back to where it began.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		launch(target, Kind.Punch, Hash("time", time), amount);
	}

	static void launch(GameObject target, Kind kind, Hashtable args, Vector3 amount)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.amount = amount;
		if (args.ContainsKey("time"))
			tween.time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay"))
			tween.delay = Convert.ToSingle(args["delay"]);
	}

	float axis(string name, float current)
	{
		return args.ContainsKey(name) ? Convert.ToSingle(args[name]) : current;
	}

	void begin()
	{
		begun = true;
		from = transform.localScale;
		to = from;
		if (kind == Kind.ScaleBy)
			to = new Vector3(from.x * axis("x", 1f), from.y * axis("y", 1f), from.z * axis("z", 1f));
		else if (kind == Kind.ScaleTo)
		{
			Vector3 scale = args.ContainsKey("scale") ? (Vector3)args["scale"] : from;
			to = new Vector3(axis("x", scale.x), axis("y", scale.y), axis("z", scale.z));
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!begun)
			begin();
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		float fade = 1f - t;
		if (kind == Kind.Shake)
			transform.localScale = from + new Vector3(amount.x * UnityEngine.Random.Range(-1f, 1f), amount.y * UnityEngine.Random.Range(-1f, 1f), amount.z * UnityEngine.Random.Range(-1f, 1f)) * fade;
		else if (kind == Kind.Punch)
			transform.localScale = from + amount * (Mathf.Sin(t * Mathf.PI * 2f) * fade);
		else
			transform.localScale = Vector3.Lerp(from, to, t);
		if (t < 1f)
			return;

		transform.localScale = to;
		Destroy(this);
		if (args.ContainsKey("oncomplete"))
		{
			GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			// As SendMessage: every script of the receiver that has the method gets it (this frame's Invoke pass).
			foreach (MonoBehaviour script in receiver.GetComponents<MonoBehaviour>())
				if (script != this)
					script.Invoke((string)args["oncomplete"], 0f);
		}
	}
}
