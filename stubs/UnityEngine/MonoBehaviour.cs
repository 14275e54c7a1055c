// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines and Invoke by name, run by Engine's frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, this);
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.Call(this, methodName, null));
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
		}

		public void StopCoroutine(IEnumerator routine)
		{
			coroutines.FindAll(c => c.routine == routine).ForEach(c => c.done = true);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		public void StopCoroutine(string methodName)
		{
			// Matches the name taken from each routine's type, whichever overload started it;
			// Unity's string overload stops only coroutines started by name.
			coroutines.FindAll(c => c.methodName == methodName).ForEach(c => c.done = true);
		}

		public void Invoke(string methodName, float time)
		{
			invocations.Add(new Engine.Invocation { method = methodName, due = Time.time + time });
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Ready has no case for this, so a coroutine waiting on it resumes at the next check like any
	/// plain yield, while Unity resumes it after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly IEnumerator routine;
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal bool atEndOfFrame;
		object waitingFor;
		float resumeAt;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
			methodName = routine?.GetType().Name.TrimStart('<').Split('>')[0];
			if (routine != null)
			{
				stack.Push(routine);
			}
			else
			{
				done = true;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || atEndOfFrame != endOfFrame)
			{
				return false;
			}
			switch (waitingFor)
			{
				case WaitForSeconds _:
					return Time.time >= resumeAt;
				case Coroutine c:
					return c.done;
				case WWW www:
					return www.isDone;
				default:
					return true;
			}
		}

		internal void Step()
		{
			waitingFor = null;
			atEndOfFrame = false;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingFor = current;
				if (current is WaitForSeconds wait)
				{
					resumeAt = Time.time + wait.seconds;
				}
				atEndOfFrame = current is WaitForEndOfFrame;
				return;
			}
			done = true;
		}
	}
}
