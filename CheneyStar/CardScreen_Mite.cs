/*
 * An image screen that shows the mite card texture, placed at position 100,100.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

using LanraZo.UI;
#endregion

namespace CheneyStar
{
    public class CardScreen_Mite : ImageScreen
    {
        public CardScreen_Mite()
        {
            Filename = "UI/Textures/Cards/card_mites";

            Pos = new Vector2(100,100);
        }
    }
}
