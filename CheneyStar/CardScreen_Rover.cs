/*
 * Image screen that shows the rover card texture, positioned at 100, 100.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
	public class CardScreen_Rover : ImageScreen
	{
		public CardScreen_Rover()
		{
			Filename = "UI/Textures/Cards/card_rover";
			Pos = new Vector2(100, 100);
		}
	}
}
