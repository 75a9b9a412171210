/*
 * Builds a material from a single texture file with the DiffuseTexture shader and can also set its
 * UVScale parameter; it does not read a .material file the way the base class does.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxDiffuseMaterial : gxMaterial
    {
        public gxDiffuseMaterial(string filename)
        {
            Load(filename);
        }

        public gxDiffuseMaterial(string filename, Vector2 uvScale)
        {
            Load(filename);
            // Assumes the shader declares a parameter named UVScale.
            Effect.Parameters["UVScale"].SetValue(uvScale);
        }

        ~gxDiffuseMaterial()
        {
        }

        public void Load(string filename)
        {
            Effect = gxContentManager.GetSingleton().Load<Effect>("shaders/DiffuseTexture");
            // Cloning keeps this material's texture and UVScale values on its own copy, apart from
            // the effect returned by the content manager.
            Effect = Effect.Clone(gxGraphicsDeviceManager.GetSingleton().GraphicsDevice);
            Texture2D texture = gxContentManager.GetSingleton().Load<Texture2D>(filename);
            Effect.Parameters["DiffuseTexture"].SetValue(texture);
            Textures.Add(texture);
        }
    }
}
