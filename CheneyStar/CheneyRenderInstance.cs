/*
 * Draws one entry of the sprite stack: Submit places its sprite at the shared world position plus
 * the entry's vOffset, with the shared roll, and Draw renders it only while Visible is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
	public class CheneyRenderInstance : gxRenderInstance
	{
		public CheneySceneInstance CheneySceneInstance;
		public gx3DSprite Sprite;
		public CheneyPieces CheneyPieces;
		public bool Visible;
		public Color Color = Color.White;
		public Vector3 vOffset = Vector3.Zero;
		public float fParam;

		public CheneyRenderInstance(gx3DSprite renderable, CheneySceneInstance sceneInstance, CheneyPieces cheneyPieces) :
			base(renderable, sceneInstance)
		{
			this.CheneyPieces = cheneyPieces;
			this.CheneySceneInstance = sceneInstance;
			this.Sprite = renderable;
		}

		public override void Submit(gxView view)
		{
			// Read straight from the matrix: MonoGame's Decompose throws on the NaN rotation the
			// bonus stage gives while the boss sits on the camera's up axis (XNA drew nothing).
			Vector3 vScale = new Vector3(CheneySceneInstance.WorldMatrix.Right.Length());
			Vector3 vPosition = CheneySceneInstance.WorldMatrix.Translation;

			float fHeartRotation = CheneySceneInstance.ZRotation;
			// Only the heart uses the spinning ZHeartRotation; every other entry takes the
			// view-derived ZRotation.
			if (this.CheneyPieces == CheneyPieces.Heart)
			{
				fHeartRotation = CheneySceneInstance.ZHeartRotation;
			}

			Sprite.Submit(view.InverseViewMatrix,
				vPosition + vOffset,
				vScale.X,
				fHeartRotation,
				CheneySceneInstance.Alignment,
				Color
			);

			base.Submit(view);
		}

		public override void Draw(gxView view)
		{
			if (Visible == false)
			{
				return;
			}

			// Refreshes the shared rotations each time a visible entry draws.
			SceneInstance.PreDraw(view);

			// Effect matrices are set and the sprite drawn only when it holds at least one sprite.
			if (Sprite.NumSprites > 0)
			{
				Sprite.Material.Effect.Parameters["ViewMatrix"].SetValue(view.ViewMatrix);
				Sprite.Material.Effect.Parameters["ProjectionMatrix"].SetValue(view.ProjectionMatrix);
				Sprite.Draw();
			}
		}
	}
}
