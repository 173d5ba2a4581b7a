// Stand-in for Unity's UnityEvent and UnityAction: runtime listeners, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase<TAction> where TAction : Delegate {
		protected readonly List<TAction> Calls = new List<TAction>();
		public void AddListener(TAction call) { Calls.Add(call); }
		/// <summary>
		/// Removes only the first copy of call; Unity's RemoveListener removes every matching
		/// runtime listener.
		/// </summary>
		public void RemoveListener(TAction call) { Calls.Remove(call); }
		public void RemoveAllListeners() { Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction> {
		public void Invoke() { foreach (var call in Calls.ToArray()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
		public void Invoke(T0 arg0) { foreach (var call in Calls.ToArray()) call(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> {
		public void Invoke(T0 arg0, T1 arg1) { foreach (var call in Calls.ToArray()) call(arg0, arg1); }
	}
}
