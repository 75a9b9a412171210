/*
 * Draws one mesh part of a loaded model through its own copy of the part's BasicEffect.
 * CreateRenderInstance returns a gxBasicModelPieceRenderInstance for model scene instances. Each
 * frame, its Draw loads the shared specular settings, default lighting and the view's matrices
 * into that copy, then calls Render, which binds the part's buffers and issues one indexed draw
 * per effect pass. Dispose releases the copied effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
	public class gxBasicModelPiece : gxRenderable
	{
		public Model Model;
		public ModelMesh ModelMesh;
		public ModelMeshPart ModelMeshPiece;

		public BasicEffect BasicEffect;

		public gxBasicModelPiece(Model model, ModelMesh modelMesh, ModelMeshPart modelMeshPiece)
		{
			Model = model;
			ModelMesh = modelMesh;
			ModelMeshPiece = modelMeshPiece;

			if (ModelMeshPiece.Effect != null)
			{
				// Cloning gives this piece its own effect, so the lighting and matrices set in
				// Draw do not change the effect stored on the model part; when the part has no
				// effect, BasicEffect stays null.
				BasicEffect = ((Effect)(ModelMeshPiece.Effect as BasicEffect)).Clone(ModelMeshPiece.Effect.GraphicsDevice) as BasicEffect;
			}

			Phase = gxPhase.GetPhase("");
		}

		/// <summary>
		/// Static, so one value is shared by every piece and copied into each piece's effect on
		/// every Draw.
		/// </summary>
		public static Color SpecularColor = Color.White;
		public static float SpecularPower = 10.0f;

		public override gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance)
		{
			// Any other scene instance type falls back to the base renderable's instance.
			if (sceneInstance is gxModelSceneInstance)
				return new gxBasicModelPieceRenderInstance(this, sceneInstance as gxModelSceneInstance);
			else
				return base.CreateRenderInstance(sceneInstance);
		}

		public void Render()
		{
			GraphicsDevice oGraphicsDevice = gxGraphicsDeviceManager.GetGraphicsDevice();

			// SaveState makes End restore the device state the effect changed.
			BasicEffect.Begin(SaveStateMode.SaveState);

			for (int pass = 0; pass < BasicEffect.CurrentTechnique.Passes.Count; pass++)
			{
				BasicEffect.CurrentTechnique.Passes[pass].Begin();

				if (ModelMeshPiece.PrimitiveCount > 0)
				{
					oGraphicsDevice.VertexDeclaration = ModelMeshPiece.VertexDeclaration;
					oGraphicsDevice.SetVertexBuffer(ModelMeshPiece.VertexBuffer);
					oGraphicsDevice.Indices = ModelMeshPiece.IndexBuffer;

					oGraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, ModelMeshPiece.BaseVertex, 0, ModelMeshPiece.NumVertices, ModelMeshPiece.StartIndex, ModelMeshPiece.PrimitiveCount);
				}

				BasicEffect.CurrentTechnique.Passes[pass].End();
			}

			BasicEffect.End();
		}
		protected override void Dispose(bool calledByUser)
		{
			if (calledByUser)
			{
				BasicEffect.Dispose();
			}
		}
	}

	public class gxBasicModelPieceRenderInstance : gxRenderInstance
	{
		public gxModelSceneInstance ModelSceneInstance;
		public gxBasicModelPiece ModelPiece;

		public gxBasicModelPieceRenderInstance(gxBasicModelPiece renderable, gxModelSceneInstance sceneInstance)
			: base(renderable, sceneInstance)
		{
			ModelSceneInstance = sceneInstance;
			ModelPiece = renderable;
		}

		public override void Draw(gxView view)
		{
			ModelPiece.BasicEffect.SpecularColor = gxBasicModelPiece.SpecularColor.ToVector3();
			ModelPiece.BasicEffect.SpecularPower = gxBasicModelPiece.SpecularPower;
			ModelPiece.BasicEffect.EnableDefaultLighting();
			ModelPiece.BasicEffect.PreferPerPixelLighting = true;
			ModelPiece.BasicEffect.FogEnabled = false;

			ModelPiece.BasicEffect.World = SceneInstance.WorldMatrix;
			ModelPiece.BasicEffect.Projection = view.ProjectionMatrix;
			ModelPiece.BasicEffect.View = view.ViewMatrix;

			ModelPiece.Render();

			base.Draw(view);
		}
	}
}
