/*
 * Shows one card texture as an image screen with its position set to (100, 100).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class CardScreen_FENTARO01 : ImageScreen
    {
        public CardScreen_FENTARO01()
        {
            Filename = "UI/Textures/Cards/card_fentaro01";
            Pos = new Vector2(100f, 100f);
        }
    }
}
