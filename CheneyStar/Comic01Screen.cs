/*
 * Sets up an image screen that shows the comic01 texture from the UI comics folder, positioned at
 * (100, 100).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class Comic01Screen : ImageScreen
    {
        public Comic01Screen()
        {
            Filename = "UI/Textures/Comics/comic01";
            Pos = new Vector2(100, 100);
        }
    }
}
