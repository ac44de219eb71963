// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by the player loop (PlayerLoop.cs).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<PlayerLoop.Invocation> invokes = new List<PlayerLoop.Invocation>();

		internal override object CopyFields()
		{
			MonoBehaviour copy = (MonoBehaviour)MemberwiseClone();
			copy.awoken = copy.started = false;
			copy.coroutines = new List<Coroutine>();
			copy.invokes = new List<PlayerLoop.Invocation>();
			return copy;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			c.SafeStep();
			return c;
		}

		public void StopCoroutine(Coroutine c)
		{
			c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
		}

		public void Invoke(string method, float time)
		{
			InvokeRepeating(method, time, 0);
		}

		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			invokes.Add(new PlayerLoop.Invocation { method = method, at = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		public void CancelInvoke(string method)
		{
			invokes.RemoveAll(i => i.method == method);
		}

		public bool IsInvoking(string method)
		{
			return invokes.Exists(i => i.method == method);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
	public sealed class Coroutine
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		internal bool done;

		internal Coroutine(IEnumerator routine)
		{
			stack.Push(routine);
		}

		bool Ready()
		{
			if (waiting is WaitForSeconds) return Time.time >= ((WaitForSeconds)waiting).until;
			if (waiting is WWW) return ((WWW)waiting).isDone;
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			return true;
		}

		internal void SafeStep()
		{
			try
			{
				Step();
			}
			catch (System.Exception e)
			{
				done = true;
				PlayerLoop.LogException(e);
			}
		}

		void Step()
		{
			while (!done && Ready())
			{
				if (stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); waiting = null; continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); waiting = null; continue; }
				if (y is WaitForSeconds) ((WaitForSeconds)y).until = Time.time + ((WaitForSeconds)y).seconds;
				waiting = y;
				// null, numbers and anything else wait for the next frame.
				if (!(y is WaitForSeconds || y is WWW || y is Coroutine)) return;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		/// <summary>
		/// The end time is stored on the instance and reset at each yield. So if two running
		/// coroutines yield one shared instance, both wait until the end time set by the later
		/// yield. In Unity, each yield of a shared instance waits on its own.
		/// </summary>
		internal float until;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
