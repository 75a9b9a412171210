/*
 * Links a renderable component to its actor, world and scene, and copies the actor's world matrix
 * when constructed. On Submit, the sprite subclass works out a screen rotation for
 * CameraFacingZRotation sprites before passing submission on to the component.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
	public class gxSceneInstance
	{
		public gxActor Actor { get { return Component.Actor; } }
		public gxWorld World { get { return Actor.World; } }
		public gxScene scene;
		/// <summary>
		/// Falls back to the world's scene when no scene is set explicitly.
		/// </summary>
		public gxScene Scene { get { if ( scene == null ) return World.Scene; return scene; } set { scene = value; } }

		public gxRenderableComponent Component;
		public Matrix WorldMatrix;

		/// <summary>
		/// Matrix is a struct, so WorldMatrix is a copy, and later actor moves do not update it.
		/// </summary>
		public gxSceneInstance( gxRenderableComponent component ) { Component = component; if ( component != null && component.Actor != null ) WorldMatrix = component.Actor.Transform.Matrix; }

		public virtual void Submit( gxView view ) { Component.Submit( view ); }
		public virtual void PreDraw( gxView view ) { }
	}

	/** SPRITE **/

	public class gxSpriteSceneInstance : gxSceneInstance
	{
		public gxSpriteSceneInstance( gxSpriteComponent component ) : base( component ) { }

		public gxSpriteAlignment Alignment;
		public float ZRotation;
		public Matrix UVMatrix = Matrix.Identity;
		public Color Color = Color.White;

		public override void Submit( gxView view )
		{
			Alignment = ( Component as gxSpriteComponent ).Alignment;
			if ( Alignment == gxSpriteAlignment.CameraFacingZRotation )
			{
				Matrix V = view.ViewMatrix;
				Vector3 worldForward = WorldMatrix.Forward;

				Vector3 ViewD = Vector3.TransformNormal( worldForward, V );
				ViewD.Z = 0;
				ViewD = gxTrig.SafeNormalize( ViewD );

				float dot = Vector3.Dot( ViewD, Vector3.Up );
				// Acos only returns 0 to pi, so a direction pointing to view right is mirrored:
				// for ViewD (1,0,0), acos gives pi/2 and this becomes 3pi/2.
				ZRotation = (float)Math.Acos( dot );

				if ( Vector3.Dot( ViewD, Vector3.Left ) < 0 )
				{
					ZRotation = ( MathHelper.TwoPi ) - ZRotation;
				}
			}

			base.Submit( view );
		}
	}
}
