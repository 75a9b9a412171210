/*
 * Shows a black-background screen that records whether it was reached from the extras menu, and
 * passes that flag on when one extras screen leads to another.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CheneyStar
{
	public class ExtrasScreen : Screen
	{
		protected HintText			hints;
		public bool					FromExtrasMenu;

		public ExtrasScreen()
		{
			Color			= Color.Black;
		}

		public override void OnEnterScreen( UIScreen lastScreen )
		{
			// The flag is copied from a preceding ExtrasScreen so a chain of them keeps the first
			// answer; any other screen clears it.
			if( lastScreen is ExtrasMenuScreen )
			{
				FromExtrasMenu		= true;
			}
			else if( lastScreen is ExtrasScreen )
			{
				FromExtrasMenu		= ( lastScreen as ExtrasScreen ).FromExtrasMenu;
			}
			else
			{
				FromExtrasMenu		= false;
			}
			base.OnEnterScreen( lastScreen );
		}
	}
}
