// Stand-in for UnityEngine's MonoBehaviour, coroutines and their yield instructions
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		/// <summary>
		/// Only a parameterless method declared below MonoBehaviour is found. A miss writes a LOG
		/// line to the engine's output rather than to Unity's console.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
			}
			Engine.Out.WriteLine("LOG Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// a running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal List<IEnumerator> stack = new List<IEnumerator>();
		internal double wakeAt;
		internal Coroutine waitFor;
		internal bool done;
		internal int frame;
	}
}
