// Stand-in for Unity's coroutines: a routine runs at once up to its first yield, then resumes in the
// player loop after Update (null, WaitForSeconds, WaitForSecondsRealtime, WaitUntil/WaitWhile, a nested
// IEnumerator or Coroutine, AsyncOperation) or at the end of the frame (WaitForEndOfFrame).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each Coroutine keeps a stack of enumerators: Advance runs the top one, pushes nested
	/// IEnumerators (not CustomYieldInstructions), pops finished ones and stores the first other
	/// yielded value as Waiting. Tick runs twice a frame, endOfFrame false then true; IsReady
	/// resumes WaitForEndOfFrame only on the second call and every other wait only on the first. A
	/// destroyed or inactive owner stops its coroutines at the next tick.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly string Name;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal float ResumeAt;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Owner = owner;
			Name = name;
			Stack.Push(routine);
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) => Seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly System.Func<bool> _predicate;
		public WaitUntil(System.Func<bool> predicate) => _predicate = predicate;
		public override bool keepWaiting => !_predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; } = true;
		public bool allowSceneActivation { get; set; } = true;
	}

	internal static class Coroutines
	{
		private static readonly List<Coroutine> Running = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name = null)
		{
			var coroutine = new Coroutine(owner, routine, name);
			Running.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		public static void Stop(Coroutine coroutine)
		{
			if (coroutine == null)
				return;
			coroutine.Done = true;
			Running.Remove(coroutine);
		}

		public static void StopAll(MonoBehaviour owner)
		{
			foreach (var c in Running.Where(c => ReferenceEquals(c.Owner, owner) && c.Name == null).ToArray())
				Stop(c);
		}

		public static void StopAllNamed(MonoBehaviour owner, string name)
		{
			foreach (var c in Running.Where(c => ReferenceEquals(c.Owner, owner) && c.Name != null && (name == null || c.Name == name)).ToArray())
				Stop(c);
		}

		public static void Tick(bool endOfFrame)
		{
			foreach (var coroutine in Running.ToArray())
			{
				if (coroutine.Done)
					continue;
				if (!coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy)
				{
					Stop(coroutine);
					continue;
				}
				if (IsReady(coroutine, endOfFrame))
					Advance(coroutine);
			}
		}

		private static bool IsReady(Coroutine coroutine, bool endOfFrame)
		{
			switch (coroutine.Waiting)
			{
				case WaitForEndOfFrame _:
					return endOfFrame;
				case WaitForSeconds _:
					return !endOfFrame && Time.time >= coroutine.ResumeAt;
				case Coroutine other:
					return !endOfFrame && other.Done;
				case AsyncOperation operation:
					return !endOfFrame && operation.isDone;
				case CustomYieldInstruction instruction:
					return !endOfFrame && !instruction.keepWaiting;
				default:
					return !endOfFrame;
			}
		}

		private static void Advance(Coroutine coroutine)
		{
			while (!coroutine.Done)
			{
				var top = coroutine.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e, coroutine.Owner);
					Stop(coroutine);
					return;
				}
				if (!moved)
				{
					coroutine.Stack.Pop();
					if (coroutine.Stack.Count == 0)
						Stop(coroutine);
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					coroutine.Stack.Push(nested);
					continue;
				}
				coroutine.Waiting = current;
				if (current is WaitForSeconds wait)
					coroutine.ResumeAt = Time.time + wait.Seconds;
				return;
			}
		}
	}
}
