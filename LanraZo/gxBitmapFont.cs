/*
 * Renders text from a bitmap font laid out as fixed-size glyph cells in a texture. gxFontInfo
 * describes the texture file, the character order, and the cell and spacing sizes. gxBitmapFont
 * maps each character to its cell by the character's position in Characters, loads the texture on
 * first use and draws each glyph as a sprite. CalcTextRect and MeasureString size text for
 * alignment, and DrawWrap splits text into words, breaks lines at a width and draws each line
 * through Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;

namespace LanraZo
{
	/// <summary>
	/// Characters lists glyphs in the order their cells appear in the texture. CharacterWidth and
	/// CharacterHeight give the size of a cell, CharacterSpacing is the pen advance per character,
	/// and CharacterVSpacing is the step between lines.
	/// </summary>
	public struct gxFontInfo
	{
		public const string kDefaultFontString = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzÀÈÌÒÙÑàèìòùñ¿[\\]^_~ÁÂÄÅáâäåÉÊËéêëÍÎÏíîïÝŸýÿÚÛÜúûüÓÔÖÕóôöõ¡ÇçÆæ";
		public string Filename;
		public string Characters;
		public int StartOffset;                                                                        // Starting offset in bitmap
		public int CharacterSpacing;                                                                        // Horizontal spacing
		public int CharacterVSpacing;                                                                        // distance between vertical lines
		public int CharacterWidth;
		public int CharacterHeight;
		public gxFontInfo( string fileName, string characters, int startOffset, int characterSpacing, int characterVSpacing, int characterWidth, int characterHeight )
		{
			Filename = fileName;
			Characters = characters;
			CharacterHeight = characterHeight;
			StartOffset = startOffset;
			CharacterSpacing = characterSpacing;
			CharacterVSpacing = characterVSpacing;
			CharacterWidth = characterWidth;
		}
	}; 

	public class gxBitmapFont
	{
		public gxFontInfo FontInfo;
		private Texture2D tex;

		public gxBitmapFont( gxFontInfo fontInfo)
		{
			FontInfo = fontInfo;
		}

		/// <summary>
		/// Draws a number at the specified location
		/// </summary>
		/// <param name="batch">Sprite batch</param>
		/// <param name="x">X location</param>
		/// <param name="y">Y location</param>
		/// <param name="number">number to draw</param>
		/// <param name="color">color to draw (applied regardless of alpha</param>
		public void Draw(SpriteBatch batch, int x, int y, int number, Vector4 color, BitmapFontFlags flags)
		{
			Draw( batch, x, y, 0, 0, number.ToString(), color, flags );
		}

		public void Draw(SpriteBatch batch, int x, int y, int number, BitmapFontFlags flags)
		{
			Draw( batch, x, y, 0, 0, number.ToString(), new Vector4( 1, 1, 1, 1 ), flags );
		}

		public void Draw( SpriteBatch batch, int x, int y, string digits, BitmapFontFlags flags )
		{
			Draw( batch, x, y, 0, 0, digits, new Vector4( 1, 1, 1, 1 ), flags );
		}

		public void Draw( SpriteBatch batch, int x, int y, string digits, Vector4 color, BitmapFontFlags flags )
		{
			Draw( batch, x, y, 0, 0, digits, color, flags );
		}

		public void Draw( SpriteBatch batch, int x, int y, int w, int h, string digits, Vector4 color, BitmapFontFlags flags )
		{
			// Alignment moves the measured box: Left puts its corner at (x,y), Center centers it
			// there, and Right puts its bottom-right corner there, while with no flag it stays at
			// the origin. Glyphs then start at the box's X but at height y.
			Rectangle rc = new Rectangle();
			CalcTextRect( digits, ref rc );
			if ( (flags & BitmapFontFlags.Left) != 0 )
			{
				rc.Offset( x, y );
			}
			else if ( (flags & BitmapFontFlags.Center) != 0 )
			{
				rc.Offset( x - rc.Width / 2, y - rc.Height / 2 );
			}
			else if ( (flags & BitmapFontFlags.Right) != 0 )
			{
				rc.Offset( x - rc.Width, y - rc.Height );
			}


			float ox = rc.X;
			float oy = y;
			for (int i = 0; i < digits.Length; i++)
			{
				// Spaces and characters missing from Characters draw nothing but still advance the
				// pen below.
				if (digits[i] != ' ' && FontInfo.Characters.IndexOf( digits[i] ) >= 0)
				{
					int index = FontInfo.Characters.IndexOf( digits[i] );

					if ( tex == null )
					{
						// The texture loads when the first glyph is drawn; if loading fails, the
						// call returns and the next call tries again.
						try
						{
							tex = gxContentManager.GetSingleton().Load<Texture2D>( FontInfo.Filename );
						}
						catch
						{
							return;
						}
					}
					// Cells run left to right and continue on the next row when they pass the
					// texture width. With a 256-pixel texture, 16-pixel cells, no start offset and
					// index 20, rx is 320, so the cell sits at x 64 on the second row.
					int rx = (index * FontInfo.CharacterWidth) + FontInfo.StartOffset;
					int ry = 0;
					if ( tex.Width > 0 && FontInfo.CharacterHeight > 0 )
					{
						while ( rx >= tex.Width )
						{
							rx -= tex.Width;
							ry += FontInfo.CharacterHeight;
						}
					}
					// When a width is given, the pen returns to x and moves down a line once it is
					// more than w past x. When a height is given, glyphs more than h below y are
					// skipped.
					if ( w > 0 && ox - x > w )
					{
						ox = x;
						oy += FontInfo.CharacterVSpacing;
					}
					if ( h > 0 && oy - y > h )
						continue;
					// Shadow
					if ( (flags & BitmapFontFlags.Shadow) != 0 )
						batch.Draw( tex, new Vector2( ox + 2, oy + 2 ), new Rectangle( rx, ry, FontInfo.CharacterWidth, FontInfo.CharacterHeight ), Color.Black, 0.0f, new Vector2( 0, 0 ), 1.0f, SpriteEffects.None, 1.0f );
					batch.Draw( tex, new Vector2( ox, oy ), new Rectangle( rx, ry, FontInfo.CharacterWidth, FontInfo.CharacterHeight ), new Color( color ), 0.0f, new Vector2( 0, 0 ), 1.0f, SpriteEffects.None, 0.0f );
				}
				// Commas and colons advance the pen by three quarters of the spacing, and a
				// newline returns it to the box's left edge one line down.
				if ( digits[i] == ',' || digits[i] == ':' )
					ox += FontInfo.CharacterSpacing * 3.0f / 4.0f;
				else if (digits[i] == '\n')
				{
					ox = rc.X;
					oy += FontInfo.CharacterVSpacing;
				}
				else
					ox += FontInfo.CharacterSpacing;
			}
		}
		/// <summary>
		/// The width adds CharacterSpacing for each character, half of it (rounded down) for commas
		/// and colons, and nothing for newlines, which add CharacterSpacing to the height instead.
		/// With a spacing of 10, "12,3" measures 35 wide and one CharacterHeight tall.
		/// </summary>
		public void CalcTextRect(string digits, ref Rectangle rcOut)
		{
			rcOut.X = 0;
			rcOut.Y = 0;
			rcOut.Width = 0;
			rcOut.Height = FontInfo.CharacterHeight;
			for (int i = 0; i < digits.Length; i++)
			{
				if (digits[i] == '\n')
					rcOut.Height += FontInfo.CharacterSpacing;
				else if (digits[i] == ',' || digits[i] == ':')
					rcOut.Width += FontInfo.CharacterSpacing/2;
				else
					rcOut.Width += FontInfo.CharacterSpacing;
			}

		}
		/// <summary>
		/// Returns a Vector2 of size object in pixels
		/// </summary>
		/// <param name="value">String to measure</param>
		/// <returns></returns>
		public Vector2 MeasureString( string value )
		{
			Rectangle result = Rectangle.Empty;
			CalcTextRect( value, ref result );
			return new Vector2( result.Width, result.Height );
		}

		public int DrawWrap(SpriteBatch batch, int x, int y, int w, int h, string digits, Vector4 color, BitmapFontFlags flags)
		{
			int yo = FontInfo.CharacterVSpacing;
			bool wasWhitespace=false;
			string newLine = "";
			List<string> words = new List<string>();
			int i = 0;

			// Splits the text into tokens that are runs of spaces, runs of other characters, or a
			// single newline, and stops at a NUL character; "ab  cd\nef" gives "ab", "  ", "cd",
			// "\n", "ef".
			while ( i < digits.Length )
			{
				if ( digits[i] == 0 )
					break;
				if ( newLine.Length <= 0 )
				{
					newLine = new string( digits[i], 1 );
					if ( newLine[0] == '\n' )
					{
						words.Add( newLine );
						newLine = "";
						i++;
						continue;
					}
					if ( digits[i] == ' ' )
						wasWhitespace = true;
					else
						wasWhitespace = false;
					i++;
				}
				else if ( wasWhitespace == true && digits[i] == ' ' ||
						  wasWhitespace == false && digits[i] != ' ' && digits[i] != '\n' )
				{
					newLine += new string( digits[i], 1 );
					i++;
				}
				else 
				{
					words.Add( newLine );
					newLine = "";
				}
			}

			if (newLine.Length > 0) {
				words.Add( newLine );
			}

			int linew = 0;
			int linecount = 0;
			string s = "";
			Rectangle rc = new Rectangle();

			for ( i = 0; i < words.Count; i++ )
			{
				newLine = words[i];
				if ( newLine[0] == ' ' )
					wasWhitespace = true;
				else
					wasWhitespace = false;
				// A line is flushed on a newline token, or when a non-space word would take it
				// past w. Space runs never force a break, and because a break needs linew to be
				// nonzero, a word wider than w can still start an empty line.
				CalcTextRect( newLine, ref rc );
				// must draw and reset
				if ( newLine[0] =='\n' ||
					( linew != 0 && wasWhitespace == false && 
						rc.Width + linew > w )
				   )
				{
					s = s.TrimEnd( ' ' );
					Draw( batch, x, y + linecount, linew, h, s, color, flags );
					linew = 0;
					linecount += yo;
					s = "";
				}
				if ( newLine[0] != '\n' )
				{
					s += newLine;
					linew += rc.Width;
				}
			}
			if ( linew > 0 )
			{
				s = s.TrimEnd( ' ' );
				Draw( batch, x, y + linecount, linew, h, s, color, flags );
			}
			
			// The return value is the height used, including the last line: two lines with a
			// CharacterVSpacing of 20 return 40, and empty text returns 20.
			linecount += yo;
			return linecount;
		}
	}
}
