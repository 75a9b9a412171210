#region Using Statements

using Microsoft.Xna.Framework;

using LanraZo;

using LanraZo.UI;
#endregion

namespace CheneyStar
{
    /// <summary>
    /// Info card for harvesters, drawn from its texture at 100,100.
    /// </summary>
    public class CardScreen_Harvester : ImageScreen
    {
        public CardScreen_Harvester()
        {
            Filename = "UI/Textures/Cards/card_harvester";

            Pos = new Vector2(100,100);
        }
    }
}
