// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): runtime listeners, called in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> m_Calls = new List<UnityAction>();
		/// <summary>
		/// Unlike Unity's UnityEvent, this stub has no way to remove a listener once added.
		/// </summary>
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
	}
}
