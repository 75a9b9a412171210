using System.Collections.Generic;

namespace LanraZo
{
	public class gxComponentList : List<gxComponent>
	{
	}

	/** ComponentFunctor
	  * Provides the base class for common component functors, which are units of logic that execute per
	  * top-level component in an actor tree or list.
	**/

	public abstract class gxComponentFunctor
	{
		/// <summary>
		/// Runs once for each top-level component and reports the outcome as a gxResults.
		/// </summary>
		public abstract gxResults Functor( gxComponent component );
	}
}
