using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class CardScreen_CaveIn : ImageScreen
    {
        public CardScreen_CaveIn()
        {
            // A fixed position, independent of screen resolution.
            Filename = "UI/Textures/Cards/card_cavein";
            Pos = new Vector2(100, 100);
        }
    }
}
