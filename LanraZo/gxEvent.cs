/*
 * Carries an event name, fixed at construction, for dispatch by name.
 */
namespace LanraZo
{
	public class gxEvent
	{
		private string m_strEventName;

		public gxEvent(string strEventName) 
		{
			m_strEventName = strEventName;
		}

		public string EventName
		{
			get { return m_strEventName; }
		}
	}
}
