using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
	/// 3D sprite renderer

	public class gx3DSprite : gxRenderable
	{
		public gxMaterial Material;
		public const int         DefaultMaxSprites = 50;

		/// <summary>
		/// Changing this field directly does not resize the buffers; use SetMaxSprites to do that.
		/// </summary>
		public int               MaxSprites		= DefaultMaxSprites;			// Used to determine the size of the vertex buffer.

		private VertexPositionColorTexture[] m_VertexArray;				// Vertex data, rewritten each time a sprite is submitted.
		private VertexBuffer m_VB;										// Single vertex buffer use for all sprites.
		private VertexBuffer m_VB2;										// Second vertex buffer used along with the first to synchronize rendering and vertex data rewrites.
		private VertexDeclaration m_VertexDeclaration;					// Vertex declaration for the vertex format used by this class.

		// Instance parameters
		public float Scale			= 1;								// Per-component sprite scale.  Applied in relation to the scale param for Draw().
		public float ZRotation;											// Sprite z-rotation radians. Applied in relation to the zrot param for Draw() when in camera-facing mode.

		// Stats
		public int               NumSprites;							// Number of sprites in the current batch.  Increments with each Submit() and resets to 0 with each Draw().

		public gx3DSprite( string MaterialName )
		{
			Init( MaterialName );
		}

		public gx3DSprite( string MaterialName, int maxSprites )
		{
			MaxSprites = maxSprites;
			Init( MaterialName );
		}

		private void Init( string MaterialName )
		{
			// Get the graphics device
			GraphicsDevice device = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

			// Create the material.
			Material = new gxMaterial( MaterialName );
			if ( Material.Effect == null )
				Material = new gxMaterial();

			// Create the vertex declaration
			m_VertexDeclaration = VertexPositionColorTexture.VertexDeclaration;

			// Default render state values for transparent sprites
			if ( Material.Phase != null )
				Phase = Material.Phase;

			// Create the vertex buffers and VertexArray used to render sprites.
			InitVertBuffers();
		}

		private void InitVertBuffers()
		{
			GraphicsDevice device = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

			// Six vertices per sprite, forming two triangles with no index buffer.
			m_VertexArray = new VertexPositionColorTexture[ MaxSprites * 6 ];

			if ( m_VB != null )
				m_VB.Dispose();
			if ( m_VB2 != null )
				m_VB2.Dispose();
			// Two equally sized buffers are alternated between frames so that a buffer is not
			// rewritten while the GPU may still be reading it.
			m_VB = new VertexBuffer( device, typeof( VertexPositionColorTexture ), MaxSprites * 6, BufferUsage.WriteOnly );
			m_VB2 = new VertexBuffer( device, typeof( VertexPositionColorTexture ), MaxSprites * 6, BufferUsage.WriteOnly );

			for ( int i = 0; i < MaxSprites; ++i )
			{
				int sprite						= i * 6;

				// Texture coordinates and the white default colour are set once here; Submit
				// rewrites only positions and colours.
				m_VertexArray[ sprite + 2 ].TextureCoordinate	= new Vector2( 0.0f, 0.0f );
				m_VertexArray[ sprite + 1 ].TextureCoordinate	= new Vector2( 0.0f, 1.0f );
				m_VertexArray[ sprite + 0 ].TextureCoordinate	= new Vector2( 1.0f, 0.0f );
				m_VertexArray[ sprite + 5 ].TextureCoordinate	= new Vector2( 1.0f, 0.0f );
				m_VertexArray[ sprite + 4 ].TextureCoordinate	= new Vector2( 0.0f, 1.0f );
				m_VertexArray[ sprite + 3 ].TextureCoordinate	= new Vector2( 1.0f, 1.0f );

				m_VertexArray[ sprite + 0 ].Color = Color.White;
				m_VertexArray[ sprite + 1 ].Color = Color.White;
				m_VertexArray[ sprite + 2 ].Color = Color.White;
				m_VertexArray[ sprite + 3 ].Color = Color.White;
				m_VertexArray[ sprite + 4 ].Color = Color.White;
				m_VertexArray[ sprite + 5 ].Color = Color.White;
			}
		}

		public void SetMaxSprites( int maxSprites )
		{
			MaxSprites = maxSprites;
			InitVertBuffers();
		}

		public void Submit(	Matrix V2W, Vector3 pos, float scale, float zrot, gxSpriteAlignment alignment, Color c )
		{
			// Sprites submitted past capacity are silently dropped until the next Draw.
			if ( this.NumSprites >= this.MaxSprites )
				return;

			// Half extent, so a combined scale of 1 produces a quad 1 unit wide. For example,
			// scale 2 with Scale 1 gives s = 1.
			float s		= 0.5f * scale * Scale;
			int sprite	= this.NumSprites * 6;

			switch ( alignment )
			{
				// Sprite coordinates are transformed such that the sprite is locked to the camera (billboarded)
				default:
					m_VertexArray[ sprite + 2 ].Position	= pos + ( V2W.Left  + V2W.Up )	* s;
					m_VertexArray[ sprite + 1 ].Position	= pos + ( V2W.Left  + V2W.Down )	* s;
					m_VertexArray[ sprite + 0 ].Position	= pos + ( V2W.Right + V2W.Up  )	* s;
					m_VertexArray[ sprite + 5 ].Position	= pos + ( V2W.Right + V2W.Up  )	* s;
					m_VertexArray[ sprite + 4 ].Position	= pos + ( V2W.Left  + V2W.Down )	* s;
					m_VertexArray[ sprite + 3 ].Position	= pos + ( V2W.Right + V2W.Down )	* s;
					break;

				// Sprite coordinates are transformed such that the sprite is locked to the camera except for yaw
				case gxSpriteAlignment.CameraFacingYawYAxis:
					m_VertexArray[ sprite + 0 ].Position	= pos + ( V2W.Right + Vector3.UnitY )	* s;
					m_VertexArray[ sprite + 1 ].Position	= pos + ( V2W.Left  + -Vector3.UnitY )	* s;
					m_VertexArray[ sprite + 2 ].Position	= pos + ( V2W.Left  + Vector3.UnitY )	* s;
					m_VertexArray[ sprite + 3 ].Position	= pos + ( V2W.Right + -Vector3.UnitY )	* s;
					m_VertexArray[ sprite + 4 ].Position	= pos + ( V2W.Left  + -Vector3.UnitY )	* s;
					m_VertexArray[ sprite + 5 ].Position	= pos + ( V2W.Right + Vector3.UnitY )	* s;
					break;

				// Sprite coordinates are transformed such that the sprite is locked to the camera except for rotation on the Z axis
				case gxSpriteAlignment.CameraFacingZRotation:
					// Uses the same vertex winding and UV layout as the other alignment modes.
					Matrix zRot = Matrix.CreateRotationZ( zrot );

					// The Z rotation is applied in camera space, so the sprite turns within the
					// view plane.
					zRot = zRot * V2W;

					Vector3 right	= zRot.Left;
					Vector3 up		= zRot.Up;
					Vector3 left	= -up;
					Vector3 down	= -right;

					m_VertexArray[ sprite + 2 ].Position	= pos + ( right + up )  * s;
					m_VertexArray[ sprite + 1 ].Position	= pos + ( right + left )  * s;
					m_VertexArray[ sprite + 0 ].Position	= pos + ( down + up )	* s;
					m_VertexArray[ sprite + 5 ].Position	= pos + ( down + up )	* s;
					m_VertexArray[ sprite + 4 ].Position	= pos + ( right + left )  * s;
					m_VertexArray[ sprite + 3 ].Position	= pos + ( down + left )  * s;
					break;
			}

			m_VertexArray[ sprite + 0 ].Color = c;
			m_VertexArray[ sprite + 1 ].Color = c;
			m_VertexArray[ sprite + 2 ].Color = c;
			m_VertexArray[ sprite + 3 ].Color = c;
			m_VertexArray[ sprite + 4 ].Color = c;
			m_VertexArray[ sprite + 5 ].Color = c;

			NumSprites++;
		}

		public void SubmitOriented( Matrix Matrix, Vector3 pos, float scale, Color c )
		{
			if ( this.NumSprites >= this.MaxSprites )
				return;

			float s = 0.5f * scale * Scale;
			int sprite = this.NumSprites * 6;

			// Sprite coordinates are transformed such that the sprite is oriented on the Y axis (normal on the floor plane)
			m_VertexArray[ sprite + 2 ].Position	= Vector3.Transform( pos + ( Vector3.UnitX + -Vector3.UnitZ ) * s,  Matrix );
			m_VertexArray[ sprite + 1 ].Position	= Vector3.Transform( pos + ( Vector3.UnitX + Vector3.UnitZ ) * s,  Matrix );
			m_VertexArray[ sprite + 0 ].Position	= Vector3.Transform( pos + ( -Vector3.UnitX + -Vector3.UnitZ ) * s, Matrix );
			m_VertexArray[ sprite + 5 ].Position	= Vector3.Transform( pos + ( -Vector3.UnitX + -Vector3.UnitZ ) * s, Matrix );
			m_VertexArray[ sprite + 4 ].Position	= Vector3.Transform( pos + ( Vector3.UnitX + Vector3.UnitZ ) * s,  Matrix );
			m_VertexArray[ sprite + 3 ].Position	= Vector3.Transform( pos + ( -Vector3.UnitX + Vector3.UnitZ ) * s, Matrix );

			m_VertexArray[ sprite + 0 ].Color = c;
			m_VertexArray[ sprite + 1 ].Color = c;
			m_VertexArray[ sprite + 2 ].Color = c;
			m_VertexArray[ sprite + 3 ].Color = c;
			m_VertexArray[ sprite + 4 ].Color = c;
			m_VertexArray[ sprite + 5 ].Color = c;

			NumSprites++;
		}

		public void Draw()
		{
			if ( NumSprites == 0 )
				return;

			GraphicsDevice device = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;

			// Copy ver position and texcoord data to the graphics system's managed buffer using a single bulk copy
			m_VB.SetData( m_VertexArray, 0, NumSprites * 6 );

			// Tell the GPU which vertex declaration and buffer to use
			device.VertexDeclaration					= m_VertexDeclaration;
			device.SetVertexBuffer( m_VB );

			// Effect to render in special cases
			Material.Effect.Parameters[ "WorldMatrix" ].SetValue( Matrix.Identity );

			if ( Material != null )
			{
				Material.Begin();

				for ( int pass = 0; pass < Material.Effect.Techniques[ 0 ].Passes.Count; pass++ )
				{
					Material.Effect.Techniques[ 0 ].Passes[ pass ].Begin();
					// Two triangles per sprite.
					device.DrawPrimitives( PrimitiveType.TriangleList, 0, NumSprites * 2 );
					Material.Effect.Techniques[ 0 ].Passes[ pass ].End();
				}

				Material.End();
			}

			// Synchronize vertex buffers for lock mitigation
			VertexBuffer temp	= m_VB;
			// Buffers are swapped after drawing so that the next frame writes into the other
			// buffer.
			m_VB				= m_VB2;
			m_VB2				= temp;

			// Resetting the count here is what starts a new batch.
			NumSprites			= 0;
		}

		protected override void Dispose( bool calledByUser )
		{
			if ( calledByUser )
			{
				if ( Material != null )
					Material.Dispose();
				if ( m_VB != null )
					m_VB.Dispose();
				if ( m_VB2 != null )
					m_VB2.Dispose();
				m_VertexDeclaration.Dispose();
			}
		}

		public override gxRenderInstance CreateRenderInstance( gxSceneInstance sceneInstance )
		{
			// Sprite scene instances get a sprite-specific render instance; any other scene
			// instance falls back to the base behaviour.
			if ( sceneInstance is gxSpriteSceneInstance )
				return new gxSpriteRenderInstance( this, sceneInstance as gxSpriteSceneInstance );
			else
				return base.CreateRenderInstance( sceneInstance );
		}
	}
}
