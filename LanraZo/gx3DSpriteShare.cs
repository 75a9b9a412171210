/*
 * Hands out one gx3DSprite per key from a single static cache, so every caller asking for the same
 * material or texture gets the same sprite and draws into its batch.
 */
using Microsoft.Xna.Framework;


using System.Collections.Generic;

namespace LanraZo
{
	public class gx3DSpriteShare
	{
		private static gx3DSpriteShare s_this = new gx3DSpriteShare();
		private Dictionary<string, gx3DSprite> Cache = new Dictionary< string, gx3DSprite >();

		public gx3DSpriteShare()
		{
		}

		public static gx3DSpriteShare Singleton()
		{
			return s_this;
		}

		public gx3DSprite Get3DSprite( string material )
		{
			if ( Cache.ContainsKey( material ) )
				return Cache[ material ];

			gx3DSprite sprite = new gx3DSprite( material );
			Cache[ material ] = sprite;
			return sprite;
		}

		public gx3DSprite Get3DSpriteByTexture( string material, string texture )
		{
			// The key is the texture name alone and shares the dictionary with material keys, so a
			// later call with the same texture but a different material returns the first sprite.
			if ( Cache.ContainsKey( texture ) )
				return Cache[ texture ];

			gx3DSprite sprite = new gx3DSprite( material );
			sprite.Material.SetTexture( texture );
			Cache[ texture ] = sprite;
			return sprite;
		}

		public void Release( gx3DSprite sprite )
		{
		}

		public void ClearCache()
		{
			Cache.Clear();
		}
	}
}
