using System;
using System.Collections.Generic;

namespace LanraZo
{
	/// <summary>
	/// int and string registrations share one table. String overloads key by
	/// eventName.GetHashCode(), which holds only within the running process.
	/// </summary>
	public static class gxEventSystem
	{
		private static int RegCount = 0;

		private static Dictionary<int, Delegate> eventTable = new Dictionary<int, Delegate>();

		public static void RegisterEvent(int ieventName, gxEventHandler handler)
		{
			if (!eventTable.ContainsKey(ieventName))
				eventTable.Add(ieventName, null);

			eventTable[ieventName] = (gxEventHandler)Delegate.Combine((gxEventHandler)eventTable[ieventName], handler);

			RegCount++;
		}
		/// <summary>
		/// Throws KeyNotFoundException when nothing was ever registered under this key.
		/// </summary>
		public static void UnregisterEvent(int ieventName, gxEventHandler handler)
		{
			eventTable[ieventName] = (gxEventHandler)Delegate.Remove((gxEventHandler)eventTable[ieventName], handler);

			RegCount--;
		}

		public static void RegisterEvent(string eventName, gxEventHandler handler)
		{
			int ieventCode = eventName.GetHashCode();

			if (!eventTable.ContainsKey(ieventCode))
				eventTable.Add(ieventCode, null);

			//- Handle accumulates all new methods into the event, even if the method is the same.
			//- Do not attach the same method unless you want to call it twice.
			eventTable[ieventCode] = (gxEventHandler) Delegate.Combine((gxEventHandler)eventTable[ieventCode], handler);

			RegCount++;
		}
		public static void UnregisterEvent(string eventName, gxEventHandler handler)
		{
			int ieventName = eventName.GetHashCode();
			eventTable[ieventName] = (gxEventHandler)Delegate.Remove((gxEventHandler)eventTable[ieventName], handler);

			RegCount--;
		}

		public static void Event(gxEvent e)
		{
			gxEventHandler thisEvent;

			int ieventName = e.EventName.GetHashCode();

			if (eventTable.ContainsKey(ieventName))
			{
				thisEvent = (gxEventHandler)eventTable[ieventName];

				// Once every handler is removed the entry holds null and is skipped.
				if (thisEvent != null)
				{
					// Handlers run synchronously in registration order.
					thisEvent(e);
				}
			}
		}

		//- Extra operations

		public static int EventRegCount()
		{
			return RegCount;
		}
	}  //- End Class: gxEventSystem
} //- End Namespace: LanraZo
