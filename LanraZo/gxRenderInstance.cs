/*
 * Pairs a renderable with the scene instance it stands for, submits the pair to a view's display
 * list, and draws it later. The sprite subclass writes its quad into a shared gx3DSprite batch on
 * Submit. On Draw it flushes the whole batch, and because gx3DSprite.Draw resets the count, later
 * instances that share the sprite find nothing left to draw.
 */
namespace LanraZo
{
	public class gxRenderInstance
	{
		public gxRenderable Renderable;
		public gxSceneInstance SceneInstance;

		public gxRenderInstance( gxRenderable renderable, gxSceneInstance sceneInstance )
		{
			Renderable = renderable;
			SceneInstance = sceneInstance;
		}

		public virtual void Submit(gxView view)
		{
			view.DisplayList.Submit( this );
		}

		public virtual void Draw( gxView view )
		{
			if ( SceneInstance != null )
				SceneInstance.PreDraw( view );

			Renderable.Draw( view, this );
		}
	}

	/** SPRITE **/

	public class gxSpriteRenderInstance : gxRenderInstance
	{
		public gxSpriteSceneInstance SpriteSceneInstance;
		public gx3DSprite Sprite;

		public gxSpriteRenderInstance(gx3DSprite renderable, gxSpriteSceneInstance sceneInstance)
			: base(renderable, sceneInstance)
		{
			SpriteSceneInstance = sceneInstance;
			Sprite = renderable;
		}

		public override void Submit( gxView view )
		{
			// XZAxis sprites transform a local quad at the origin by the full world matrix; the
			// other alignments use only the translation and a uniform scale.
			if ( SpriteSceneInstance.Alignment == gxSpriteAlignment.XZAxis )
				Sprite.SubmitOriented( SpriteSceneInstance.WorldMatrix, Microsoft.Xna.Framework.Vector3.Zero, 1.0f, SpriteSceneInstance.Color );
			else
			{
				// Read straight from the matrix: MonoGame's Decompose throws on a NaN rotation, such
				// as one built facing along the camera's up axis (XNA drew nothing).
				Microsoft.Xna.Framework.Vector3 scale = new Microsoft.Xna.Framework.Vector3( SpriteSceneInstance.WorldMatrix.Right.Length() );
				Microsoft.Xna.Framework.Vector3 translation = SpriteSceneInstance.WorldMatrix.Translation;

				Sprite.Submit( view.InverseViewMatrix, translation, scale.X, SpriteSceneInstance.ZRotation, SpriteSceneInstance.Alignment, SpriteSceneInstance.Color );
			}

			base.Submit( view );
		}

		public override void Draw( gxView view )
		{
			SceneInstance.PreDraw( view );

			if ( Sprite.NumSprites > 0 )
			{
				Sprite.Material.Effect.Parameters[ "ViewMatrix" ].SetValue( view.ViewMatrix );
				Sprite.Material.Effect.Parameters[ "ProjectionMatrix" ].SetValue( view.ProjectionMatrix );
				Sprite.Draw();
			}
		}
	}
}
