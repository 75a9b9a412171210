/*
 * Maps each gamepad key to a single keyboard key.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace LanraZo
{
	class gxKeymap
	{
		Dictionary<gxGamePadKeys, List<Keys>> bindings;

		public gxKeymap()
		{
			bindings = new Dictionary<gxGamePadKeys, List<Keys>>();
		}

		public void Add(gxGamePadKeys gk, Keys k)
		{
			// Add always replaces any earlier binding with a one-element list, so Get returns the
			// latest key; Get on an unbound key throws KeyNotFoundException.
			List<Keys> keys = new List<Keys>();
			keys.Add( k );

			if (bindings.ContainsKey(gk))
			{
				bindings.Remove(gk);
				bindings.Add(gk, keys);
			}
			else
				bindings.Add(gk, keys);
		}

		public Keys Get(gxGamePadKeys gk)
		{
			return bindings[gk][0];
		}
	}
}
