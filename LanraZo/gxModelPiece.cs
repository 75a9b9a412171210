/*
 * Draws one mesh part of a loaded model through a gxMaterial rather than a BasicEffect. The
 * constructor picks the material, and CreateRenderInstance returns a gxModelPieceRenderInstance
 * for model scene instances. That instance's Draw pushes the world, view and projection matrices
 * into the material's effect, then Render binds the part's buffers and draws once per effect pass
 * between Material.Begin and Material.End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
	public class gxModelPiece : gxRenderable
	{
		public Model Model;
		public ModelMesh ModelMesh;
		public ModelMeshPart ModelMeshPiece;

		public gxMaterial Material;

		public gxTransform Transform;

		public gxModelPiece(Model model, ModelMesh modelMesh, ModelMeshPart modelMeshPiece, string strMaterialOverride)
		{
			Model = model;
			ModelMesh = modelMesh;
			ModelMeshPiece = modelMeshPiece;

			// A named override wins; otherwise a custom effect on the part is cloned into the
			// material, and a BasicEffect or a missing effect gets a default gxMaterial.
			if (string.IsNullOrEmpty(strMaterialOverride))
			{
				if (!(ModelMeshPiece.Effect is BasicEffect) && ModelMeshPiece.Effect != null)
				{
					Material = new gxMaterial(ModelMeshPiece.Effect.Clone(ModelMeshPiece.Effect.GraphicsDevice));
				}
				else
				{
					Material = new gxMaterial();
				}
			}
			else
			{
				Material = new gxMaterial(strMaterialOverride);
			}

			// When the material has no phase, the piece keeps whatever Phase it already held.
			if (Material.Phase != null)
			{
				Phase = Material.Phase;
			}
		}

		protected override void Dispose(bool calledByUser)
		{
			if (calledByUser)
			{
				Material.Dispose();
			}
		}
		public override gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance)
		{
			if (sceneInstance is gxModelSceneInstance)
				return new gxModelPieceRenderInstance(this, sceneInstance as gxModelSceneInstance);
			else
				return base.CreateRenderInstance(sceneInstance);
		}

		public void Render()
		{
			GraphicsDevice oGraphicsDevice = gxGraphicsDeviceManager.GetGraphicsDevice();

			// A part with no primitives draws nothing and never begins the material.
			if (ModelMeshPiece.PrimitiveCount > 0)
			{
				oGraphicsDevice.VertexDeclaration = ModelMeshPiece.VertexDeclaration;
				oGraphicsDevice.SetVertexBuffer(ModelMeshPiece.VertexBuffer);
				oGraphicsDevice.Indices = ModelMeshPiece.IndexBuffer;

				Material.Begin();
				for (int pass = 0; pass < Material.Effect.CurrentTechnique.Passes.Count; pass++)
				{
					Material.Effect.CurrentTechnique.Passes[pass].Begin();

					if (ModelMeshPiece.PrimitiveCount > 0)
					{
						oGraphicsDevice.VertexDeclaration = ModelMeshPiece.VertexDeclaration;
						oGraphicsDevice.SetVertexBuffer(ModelMeshPiece.VertexBuffer);
						oGraphicsDevice.Indices = ModelMeshPiece.IndexBuffer;
						oGraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, ModelMeshPiece.BaseVertex, 0, ModelMeshPiece.NumVertices, ModelMeshPiece.StartIndex, ModelMeshPiece.PrimitiveCount);
					}

					Material.Effect.CurrentTechnique.Passes[pass].End();
				}
				Material.End();
			}
		}
		public class gxModelPieceRenderInstance : gxRenderInstance
		{
			public gxModelSceneInstance ModelSceneInstance;
			public gxModelPiece ModelPiece;

			public gxModelPieceRenderInstance(gxModelPiece renderable, gxModelSceneInstance sceneInstance)
				: base(renderable, sceneInstance)
			{
				ModelSceneInstance = sceneInstance;
				ModelPiece = renderable;
			}

			public override void Draw(gxView view)
			{
				// If the effect lacks one of these named parameters, the lookup fails, the catch
				// skips the remaining sets, and the piece is still rendered with whatever values
				// the effect already held.
				try
				{
					ModelPiece.Material.Effect.Parameters["WorldMatrix"].SetValue(SceneInstance.WorldMatrix);
					ModelPiece.Material.Effect.Parameters["ViewMatrix"].SetValue(view.ViewMatrix);
					ModelPiece.Material.Effect.Parameters["ProjectionMatrix"].SetValue(view.ProjectionMatrix);
					ModelPiece.Material.Effect.CommitChanges();
				}
				catch
				{ }

				ModelPiece.Render();

				base.Draw(view);
			}
		}
	}
}
