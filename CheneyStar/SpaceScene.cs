/*
 * Builds a backdrop world holding an optional planet or point of interest, 200 stars, 5 nebulas
 * and a sun. It then renders that world from the origin into the six faces of a 1024-pixel cube
 * render target, which becomes CubeMap. BuildScene fills the world that RenderScene draws.
 * RenderScene submits the scene to the shared View once per face, with a cube viewport and a
 * square 90-degree projection. It then restores the earlier render target, viewport and View
 * matrices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanraZo;

namespace CheneyStar
{
    public class SpaceScene : gxWorld
    {
        /// <summary>
        /// This is passed to each Star, Nebula and Sun constructor.
        /// </summary>
        private string strStarSet = "";
        private string POI = "";
        /// <summary>
        /// Edge length in pixels of each cube face and of the viewport used to draw it.
        /// </summary>
        private const int MapSize = 1024;
        private RenderTargetCube RenderTarget;
        /// <summary>
        /// A value of -1 means no planet is added.
        /// </summary>
        private int Planet;
        private float PlanetRadius;
        public Color ClearColor = Color.Black;
        public gxView View = new gxView();
        public TextureCube CubeMap;

        public SpaceScene(int planetID, string poi, string starset, float planetRadius)
        {
            strStarSet = starset;
            Planet = planetID;
            POI = poi;
            PlanetRadius = planetRadius;
        }

        public void BuildScene()
        {
            gxRandom Random = new gxRandom();

            if (Planet != -1)
            {
                Planetiod p = new Planetiod(Planet, PlanetRadius);
                p.Transform.Position = Vector3.UnitZ * -20f;
                // The scale is a thousandth of the radius: a radius of 5000 gives a scale of 5.
                // The same factor sizes the SpaceRock and Nebula points of interest.
                p.Transform.UniScale = PlanetRadius * 0.001f;
                AddToWorld(p);
            }

            // Only the names SpaceRock and Nebula add an object. Any other name adds nothing.
            if (POI.Length > 0)
            {
                if (POI == "SpaceRock")
                {
                    SpaceRock s = new SpaceRock();
                    s.Transform.Position = Vector3.UnitZ * -20f;
                    s.Transform.UniScale = PlanetRadius * 0.001f;
                    AddToWorld(s);
                }
                else if (POI == "Nebula")
                {
                    gxSFXActor n = new gxSFXActor("Nebula");
                    n.Transform.Position = Vector3.UnitZ * -20f;
                    n.Transform.UniScale = PlanetRadius * 0.001f;
                    AddToWorld(n);
                }
            }

            for (int i = 0; i < 200; i++)
            {
                int variation = 1;

                // add a variation
                if (Random.RollPercentChance() > 70)
                {
                    variation = Random.Next(4) + 1;
                }
                
                Star s = new Star(strStarSet, variation);
                // Each star is placed along RandomNormal scaled by 100 to 180 and turned to face
                // the origin, which is where RenderScene puts the camera for every face.
                s.Transform.Position = Random.RandomNormal() * Random.RandomFloat(100f, 180f);
                s.Transform.UniScale = Random.RandomFloat(60f, 100f);
                s.Transform.Rotation = GameHelper.CreateQuaternionFacingTowardsOrigin(s.Transform);
                AddToWorld(s);
            }

            for (int i = 0; i < 5; i++)
            {
                int step = 1;

                // add a variation
                if (Random.RollPercentChance() > 70)
                {
                    // Nebulas follow the same pattern as the stars, with a step of Random.Next(3)
                    // + 1 when the roll exceeds 70.
                    step = Random.Next(3) + 1;
                }

                Nebula s = new Nebula(strStarSet, step);
                s.Transform.Position = Random.RandomNormal() * Random.RandomFloat(100f, 180f);
                s.Transform.UniScale = Random.RandomFloat(60f, 100f);
                s.Transform.Rotation = GameHelper.CreateQuaternionFacingTowardsOrigin(s.Transform);
                AddToWorld(s);
            }

            // add a sun
            int variation2 = 1;
            Sun sun = new Sun(strStarSet, variation2);
            // The sun lies along (1,1,0). At a factor of 175 it sits at (175,175,0), about 247
            // from the origin and between the +X and +Y faces.
            sun.Transform.Position = (Vector3.UnitY + Vector3.UnitX) * Random.RandomFloat(170f, 180f);
            sun.Transform.UniScale = Random.RandomFloat(80f, 100f);
            sun.Transform.Rotation = GameHelper.CreateQuaternionFacingTowardsOrigin(sun.Transform);
            AddToWorld(sun);
        }

        public void RenderScene()
        {
            GraphicsDevice device = gxGraphicsDeviceManager.GetGraphicsDevice();
            // Each call creates a new cube target, and CubeMap ends up referring to the newest
            // one.
            RenderTarget = new RenderTargetCube(device, SpaceScene.MapSize, false, device.DisplayMode.Format, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PlatformContents);

            // The current target and viewport are saved here and put back once all
            // faces are drawn.
            RenderTarget2D oldTarget = device.GetRenderTarget(0) as RenderTarget2D;
            Viewport viewport = device.Viewport;

            Viewport cube = device.Viewport;
            cube.X = 0;
            cube.Y = 0;
            cube.Width = MapSize;
            cube.Height = MapSize;

            Matrix oldViewMatrix = View.ViewMatrix;
            Matrix oldPerspMatrix = View.ProjectionMatrix;

            View.Viewport = cube;
            device.Viewport = cube;

            // A 90-degree field of view with aspect 1 makes each face cover exactly a quarter
            // turn, so the six faces meet without gaps.
            Matrix perspMatrix = Matrix.CreatePerspectiveFieldOfView((float)(Math.PI / 2), 1.0f, 1f, 10000f);
            Matrix renderMatrix = Matrix.Identity;
            Vector3 lookAt = Vector3.Zero, up = Vector3.Zero;
            // The loop relies on the CubeMapFace enum order, from PositiveX through NegativeZ, to
            // visit all six faces.
            for (CubeMapFace cm = CubeMapFace.PositiveX; cm <= CubeMapFace.NegativeZ; cm++)
            {
                switch (cm)
                {
                    case CubeMapFace.PositiveX:
                        lookAt = Vector3.UnitX;
                        up = new Vector3(0, 1, 0);
                        break;
                    case CubeMapFace.NegativeX:
                        lookAt = -Vector3.UnitX;
                        up = new Vector3(0, 1, 0);
                        break;
                    case CubeMapFace.PositiveZ:
                        lookAt = Vector3.UnitZ;
                        up = new Vector3(0, 1, 0);
                        break;
                    case CubeMapFace.NegativeZ:
                        lookAt = -Vector3.UnitZ;
                        up = new Vector3(0, 1, 0);
                        break;
                    case CubeMapFace.PositiveY:
                        lookAt = Vector3.UnitY;
                        // The Y faces need an up vector along Z because up can't be parallel to
                        // the view direction. +Y uses -Z and -Y uses +Z.
                        up = new Vector3(0, 0, -1);
                        break;
                    case CubeMapFace.NegativeY:
                        lookAt = -Vector3.UnitY;
                        up = new Vector3(0, 0, 1);
                        break;
                }

                renderMatrix = Matrix.CreateLookAt(Vector3.Zero, lookAt, up);
                renderMatrix.M41 = renderMatrix.M41 * -1f;

                // Negating row 3 mirrors the world along Z before viewing, which is done for the X
                // faces. Negating row 1 mirrors it along X, which is done for the other four
                // faces.
                switch (cm)
                {
                    case CubeMapFace.PositiveX:
                    case CubeMapFace.NegativeX:
                        renderMatrix.M31 = renderMatrix.M31 * -1f;
                        renderMatrix.M32 = renderMatrix.M32 * -1f;
                        renderMatrix.M33 = renderMatrix.M33 * -1f;
                        renderMatrix.M34 = renderMatrix.M34 * -1f;
                        break;
                    case CubeMapFace.PositiveY:
                    case CubeMapFace.NegativeY:
                    case CubeMapFace.PositiveZ:
                    case CubeMapFace.NegativeZ:
                        renderMatrix.M11 = renderMatrix.M11 * -1f;
                        renderMatrix.M12 = renderMatrix.M12 * -1f;
                        renderMatrix.M13 = renderMatrix.M13 * -1f;
                        renderMatrix.M14 = renderMatrix.M14 * -1f;
                        break;
                }

                // Each face becomes the render target before the clear, so the clear and the draw
                // land on that face alone.
                device.SetRenderTarget(0, RenderTarget, cm);
                device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, ClearColor, 1, 0);

                // The viewport is set again for each face, because in XNA setting a render target
                // resets the device viewport.
                cube.X = 0;
                cube.Y = 0;
                cube.Width = SpaceScene.MapSize;
                cube.Height = SpaceScene.MapSize;

                View.Viewport = cube;
                device.Viewport = cube;
                View.ViewMatrix = renderMatrix;
                View.ProjectionMatrix = perspMatrix;

                Scene.SubmitScene(View);
                View.Render();
            }

            // The old target was kept only if it was a RenderTarget2D. A null here returns drawing
            // to the back buffer.
            device.SetRenderTarget(0, oldTarget);
            CubeMap = RenderTarget;
            // This clears the restored target to black, so anything drawn on it before RenderScene
            // is gone.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

            View.ViewMatrix = oldViewMatrix;
            View.ProjectionMatrix = oldPerspMatrix;
            View.Viewport = viewport;
            device.Viewport = viewport;
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
