/*
 * Draws SpriteFont text aligned around a point. The int and color-less overloads turn the number
 * into its decimal string or use opaque white, and all of them lead to the string-and-Vector4
 * Draw, which measures the text, shifts the position and makes one SpriteBatch.DrawString call.
 * DrawWrap splits text into tokens the same way gxBitmapFont.DrawWrap does.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;

namespace LanraZo
{
	public static class Font
	{
		const string s_fontstring = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzÀÈÌÒÙÑàèìòùñ¿[\\]^_~ÁÂÄÅáâäåÉÊËéêëÍÎÏíîïÝŸýÿÚÛÜúûüÓÔÖÕóôöõ¡ÇçÆæ";

		public static void Draw( SpriteBatch batch, SpriteFont spriteFont, Vector2 pos, int number, Vector4 color, FontFlags flags )
		{
			Draw( batch, spriteFont, pos, number.ToString(), color, flags );
		}

		public static void Draw(SpriteBatch batch, SpriteFont spriteFont, Vector2 pos, int number, FontFlags flags)
		{
			Draw( batch, spriteFont, pos, number.ToString(), new Vector4( 1, 1, 1, 1 ), flags );
		}

		public static void Draw( SpriteBatch batch, SpriteFont spriteFont, Vector2 pos, string text, FontFlags flags)
		{
			Draw( batch, spriteFont, pos, text, new Vector4( 1, 1, 1, 1 ), flags );
		}

		public static void Draw(SpriteBatch batch, SpriteFont spriteFont, Vector2 pos, string text, Vector4 color, FontFlags flags)
		{
			Vector2 dp = pos;
			Vector2 size = spriteFont.MeasureString(text);
			// Left takes priority over the other flags. Center moves the point back by half the
			// measured size on both axes, and Right moves it back on X only. For a 40 by 16
			// measurement at (100,50), Center draws from (80,42) and Right draws from (60,50).
			if ( (flags & FontFlags.Left) == 0 )
			{

				if ( (flags & FontFlags.Center) != 0 )
				{
					dp.X -= size.X / 2.0f;
					dp.Y -= size.Y / 2.0f;
				}
				else if ( (flags & FontFlags.Right) != 0 )
				{
					dp.X -= size.X;
				}
			}
			batch.DrawString( spriteFont, text, dp, new Color( color ) );
		}

		public static int DrawWrap(SpriteBatch batch, SpriteFont spriteFont, Vector2 pos, Vector2 vSize, string text, Vector4 color, FontFlags flags)
		{
			bool wasWhitespace = false;
			string newLine = "";
			List<string> words = new List<string>();
			int i = 0;

			// Builds tokens that are runs of spaces, runs of other characters, or a single
			// newline, and stops at a NUL character; for example "ab  cd\nef" yields "ab", "  ",
			// "cd", "\n", "ef".
			while ( i < text.Length )
			{
				if ( text[i] == 0 )
					break;
				if ( newLine.Length <= 0 )
				{
					newLine = new string( text[i], 1 );
					if ( newLine[0] == '\n' )
					{
						words.Add( newLine );
						newLine = "";
						i++;
						continue;
					}
					if ( text[i] == ' ' )
						wasWhitespace = true;
					else
						wasWhitespace = false;
					i++;
				}
				else if ( wasWhitespace == true && text[i] == ' ' ||
						  wasWhitespace == false && text[i] != ' ' && text[i] != '\n' )
				{
					newLine += new string( text[i], 1 );
					i++;
				}
				else
				{
					words.Add( newLine );
					newLine = "";
				}
			}

			if ( newLine.Length > 0 )
			{
				words.Add( newLine );
			}

			for ( i = 0; i < words.Count; i++ )
			{
				spriteFont.MeasureString( words[i] );
			}

			return 0;
		}
	}
}
