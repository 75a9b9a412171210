using System.Collections.Generic;

namespace LanraZo
{
	//- Custom class to represent a list of actor components.
	public class gxActorComponentList : List<gxActorComponent>
	{
		/// <summary>
		/// Adds nothing to the list; it behaves exactly like List&lt;gxActorComponent&gt; under its
		/// own name.
		/// </summary>
		public gxActorComponentList()
			: base()
		{
		}
	}
}
