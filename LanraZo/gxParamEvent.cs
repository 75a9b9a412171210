/*
 * gxParamEvent attaches one object to a named event, and gxParamListEvent attaches an ordered list
 * that its constructors fill in argument order.
 */
using System.Collections.Generic;

namespace LanraZo
{
	public class gxParamEvent : gxEvent
	{
		public object Parameter;

		public gxParamEvent(string strEventName) : base(strEventName) 
		{
		}
		public gxParamEvent(string strEventName, object obj)
			: base(strEventName)
		{
			Parameter = obj;
		}
	}

	public class gxParamListEvent : gxEvent
	{
		public List<object> Parameters = new List<object>();

		public gxParamListEvent(string strEventName) : base(strEventName) 
		{ 
		}

		public gxParamListEvent(string strEventName, object obj1) : base(strEventName) 
		{ 
			Parameters.Add(obj1);
		}
		public gxParamListEvent(string strEventName, object obj1, object obj2) : base(strEventName) 
		{
			Parameters.Add(obj1);
			Parameters.Add(obj2);
		}
		public gxParamListEvent(string strEventName, object obj1, object obj2, object obj3) : base(strEventName) 
		{
			Parameters.Add(obj1);
			Parameters.Add(obj2);
			Parameters.Add(obj3);
		}
		public gxParamListEvent(string strEventName, List<object> objs) : base(strEventName) 
		{
			// The caller's list is stored, not copied, so later changes to it show in Parameters,
			// and a null list leaves Parameters null.
			Parameters = objs;
		}
	}
}
