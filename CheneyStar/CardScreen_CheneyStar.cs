/*
 * Shows the Cheney Star card image as a screen, with the texture path and an on-screen position of
 * (100, 100) set once in the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class CardScreen_CheneyStar : ImageScreen
    {
        public CardScreen_CheneyStar()
        {
            Filename = "UI/Textures/Cards/card_cheneystar";
            Pos = new Vector2(100, 100);
        }
    }
}
