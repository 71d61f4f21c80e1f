using System;
using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// A bus of handlers by event. One event may carry handlers of several forms; an invoke
	/// reaches those of its own form, and none of an object that has been destroyed.
	/// </summary>
	public static class Events
	{
		public static class HandlerImpl0
		{
			public delegate void Method();
		}

		public static class HandlerImpl1<T>
		{
			public delegate void Method(T a);
		}

		public static class HandlerImpl2<T1, T2>
		{
			public delegate void Method(T1 a, T2 b);
		}

		private static readonly Dictionary<EventEnum, List<Delegate>> handlers = new Dictionary<EventEnum, List<Delegate>>();

		private static List<Delegate> Handlers(EventEnum eventType)
		{
			if (!handlers.TryGetValue(eventType, out List<Delegate> list))
				handlers[eventType] = list = new List<Delegate>();
			return list;
		}

		/// <summary>
		/// The handlers of an event, less those whose object has been destroyed (they go with it).
		/// </summary>
		private static Delegate[] Live(EventEnum eventType)
		{
			Handlers(eventType).RemoveAll(handler => handler.Target is UnityEngine.Object owner && !owner);
			return Handlers(eventType).ToArray();
		}

		public static void Subscribe(EventEnum eventType, HandlerImpl0.Method handler) { Handlers(eventType).Add(handler); }

		public static void Subscribe<T>(EventEnum eventType, HandlerImpl1<T>.Method handler) { Handlers(eventType).Add(handler); }

		public static void Subscribe<T1, T2>(EventEnum eventType, HandlerImpl2<T1, T2>.Method handler) { Handlers(eventType).Add(handler); }

		public static void Unsubscribe(EventEnum eventType, HandlerImpl0.Method handler) { Handlers(eventType).Remove(handler); }

		public static void Unsubscribe<T>(EventEnum eventType, HandlerImpl1<T>.Method handler) { Handlers(eventType).Remove(handler); }

		public static void Unsubscribe<T1, T2>(EventEnum eventType, HandlerImpl2<T1, T2>.Method handler) { Handlers(eventType).Remove(handler); }

		public static void Invoke(EventEnum eventType)
		{
			foreach (Delegate handler in Live(eventType))
				(handler as HandlerImpl0.Method)?.Invoke();
		}

		public static void Invoke<T>(EventEnum eventType, T a)
		{
			foreach (Delegate handler in Live(eventType))
				(handler as HandlerImpl1<T>.Method)?.Invoke(a);
		}

		public static void Invoke<T1, T2>(EventEnum eventType, T1 a, T2 b)
		{
			foreach (Delegate handler in Live(eventType))
				(handler as HandlerImpl2<T1, T2>.Method)?.Invoke(a, b);
		}
	}
}
