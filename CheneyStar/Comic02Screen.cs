// Game
using LanraZo;
using LanraZo.UI;

// Xna 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace CheneyStar
{
	public class Comic02Screen : ImageScreen
    {

        /// <summary>
        /// Shows one fixed comic image: the texture at this asset path, positioned at (100, 100).
        /// </summary>
        public Comic02Screen()
            : base()
        {
            Filename = "UI/Textures/Comics/comic02";
            Pos = new Vector2(100, 100);
        }

	}
}
