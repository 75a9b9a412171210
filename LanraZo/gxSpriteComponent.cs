/*
 * Attaches a sprite to an actor as a renderable component. Setup gets a gx3DSprite from the
 * gx3DSpriteShare singleton, by material name or by material and texture, and adjusts its capacity
 * and scale. It then creates a gxSpriteSceneInstance for this component and registers it as the
 * component's SceneInstance and, through a render instance, in RenderInstanceList. Color, UV
 * matrix and alignment live on that scene instance, while scale and capacity are set on the sprite
 * object itself. OnDetached hands the sprite back to the share.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxSpriteComponent : gxRenderableComponent
    {
        public gx3DSprite Sprite;
        public gxSpriteSceneInstance SpriteSceneInstance;

        public gxSpriteComponent(gxActor a, string materialName) : base(a)
        {
            // Defaults are camera-facing yaw-pitch alignment, scale 1 and room for 50 sprites.
            Setup(a, materialName, gxSpriteAlignment.CameraFacingYawPitch, 1f, 50);
        }

        public gxSpriteComponent(gxActor a, string materialName, gxSpriteAlignment alignment, float scale) : base(a)
        {
            Setup(a, materialName, alignment, scale, 50);
        }
        public gxSpriteComponent(gxActor a, string materialName, gxSpriteAlignment alignment, float scale, int maxSprites) : base(a)
        {
            Setup(a, materialName, alignment, scale, maxSprites);
        }
        public gxSpriteComponent(gxActor a, string materialName, string textureName, gxSpriteAlignment alignment, float scale, int maxSprites)
            : base(a)
        {
            Setup(a, materialName, textureName, alignment, scale, maxSprites);
        }

        public override void OnDetached()
        {
            // The sprite goes back to the share before the base detach runs.
            gx3DSpriteShare.Singleton().Release(Sprite);
            base.OnDetached();
        }

        void Setup(gxActor a, string materialName, gxSpriteAlignment alignment, float scale, int maxSprites)
        {
            Sprite = gx3DSpriteShare.Singleton().Get3DSprite(materialName);
            // Capacity only grows: a sprite already sized for 50 stays at 50 for a request of 20,
            // and a request of 100 raises it to 100.
            if (Sprite.MaxSprites < maxSprites)
                Sprite.SetMaxSprites(maxSprites);
            Sprite.Scale = scale;

            SpriteSceneInstance = new gxSpriteSceneInstance(this);
            SpriteSceneInstance.Alignment = alignment;
            SceneInstance = SpriteSceneInstance;

            // The render instance is created from this component's scene instance, which carries
            // the color, UV matrix and alignment set through the properties below.
            RenderInstanceList.Add(Sprite.CreateRenderInstance(SpriteSceneInstance));
        }

        void Setup(gxActor a, string materialName, string textureName, gxSpriteAlignment alignment, float scale, int maxSprites)
        {
            Sprite = gx3DSpriteShare.Singleton().Get3DSpriteByTexture(materialName, textureName);
            if (Sprite.MaxSprites < maxSprites)
                Sprite.SetMaxSprites(maxSprites);
            Sprite.Scale = scale;

            SpriteSceneInstance = new gxSpriteSceneInstance(this);
            SpriteSceneInstance.Alignment = alignment;
            SceneInstance = SpriteSceneInstance;

            RenderInstanceList.Add(Sprite.CreateRenderInstance(SpriteSceneInstance));
        }


        /// <summary>
        /// These properties forward to the scene instance, so each component keeps its own values.
        /// </summary>
        public Matrix UVMatrix
        {
            get { return SpriteSceneInstance.UVMatrix; }
            set { SpriteSceneInstance.UVMatrix = value; }
        }
        public Color Color
        {
            get { return SpriteSceneInstance.Color; }
            set { SpriteSceneInstance.Color = value; }
        }
        public gxSpriteAlignment Alignment
        {
            get { return SpriteSceneInstance.Alignment; }
            set { SpriteSceneInstance.Alignment = value; }
        }

    }//EOC
}
