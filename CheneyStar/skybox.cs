// ============================================================================================================
// ============================================================================================================
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class Skybox : GameActor
    {
        /// <summary>
        /// False means the cube map must be built. Tick renders the space scene once and sets the
        /// flag, and the device-reset handler clears it so the scene renders again.
        /// </summary>
        private bool bRenderedScene = false;
        private bool bRotate = false;
        private gxModelComponent m;
        private int SkyMode;
        private int Planet;
        private float PlanetRadius;
        private string POI = "";
        private string strStarSet = "";
        // ============================================================================================================
        public Skybox(int skyMode, int planetID, string poi, string starset, float planetRadius)
        {
            // An inverted box at the origin, scaled 500 times with zero max velocity, so it stays
            // put around the scene.
            m = new gxModelComponent(this, "Models/invertbox", "Material/skybox");
            AttachComponent(m);
            MovementMode = EMovementMode.User;
            Transform.Position = Microsoft.Xna.Framework.Vector3.Zero;
            Transform.UniScale = 500.0f;
            MaxVelocity = 0.0f;
            strStarSet = starset;

            SkyMode = skyMode;
            Planet = planetID;
            POI = poi;
            PlanetRadius = planetRadius;

            // Sky mode 1 is the only mode that makes the box spin.
            if (SkyMode == 1) bRotate = true;
        }
        // ============================================================================================================
        public override void AttachComponent(gxActorComponent comp)
        {
            // Every attached component adds another DeviceReset subscription, and each detach
            // removes one. A newly built delegate can remove an earlier one because delegates for
            // the same method and target compare equal.
            gxGraphicsDeviceManager.GetGraphicsDevice().DeviceReset += new EventHandler<EventArgs>(Skybox_OnReset_EventHandler);
            base.AttachComponent(comp);
        }
        // ============================================================================================================
        public override void DetachComponent(gxActorComponent comp)
        {
            gxGraphicsDeviceManager.GetGraphicsDevice().DeviceReset -= new EventHandler<EventArgs>(Skybox_OnReset_EventHandler);
            base.DetachComponent(comp);
        }
        // ============================================================================================================
        public override void Tick(float elapsedTime)
        {
            // The scene is built lazily on a tick, not in the constructor, and rebuilt after a
            // device reset. It is rendered into a cube map, cleared, and the cube map becomes the
            // texture of a new skybox material.
            if (bRenderedScene == false)
            {
                // Create Space Scene
                SpaceScene ss = new SpaceScene(Planet, POI, strStarSet, PlanetRadius);
                // The Blue star set gets a dark blue clear color. Other sets keep the scene's
                // default.
                if (strStarSet == "Blue")
                {
                    ss.ClearColor = new Microsoft.Xna.Framework.Color(0, 0, 32);
                }

                ss.BuildScene();
                ss.RenderScene();
                ss.Clear();

                // material
                gxMaterial material = new gxMaterial("Material/skybox");
                material.SetTexture(ss.CubeMap);
                m.Model.SetMaterial(material);
                bRenderedScene = true;
            }
            if (bRotate == true)
            {
                // Turns pi/2 radians per second on the first axis, so one full turn takes four
                // seconds.
                Transform.PreRotate(MathHelper.PiOver2 * elapsedTime, 0, 0);
            }
            base.Tick(elapsedTime);
        }
        // ============================================================================================================
        private void Skybox_OnReset_EventHandler(object sender, System.EventArgs e)
        {
            // The device was reset, render the scene again
            bRenderedScene = false;
        }
    }
}
