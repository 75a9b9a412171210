/*
 * Reads a text file into a flat list of string tokens and then serves them through a cursor. Load
 * splits each line on spaces, tabs and ';', drops everything after a ';', and keeps a
 * double-quoted run as one token, spaces included. Each TryRead method parses CurrentToken and
 * advances only when parsing succeeds. A failed read therefore leaves the cursor where it was,
 * except for multi-part values, where earlier parts are already consumed. TryReadProperty reads a
 * property name, then uses reflection to pick the matching reader and assign the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Reflection;

namespace LanraZo
{
    public class gxTokenFile
    {
        public List<string> TokenList = new List<string>();

        public int CurrentTokenIndex = 0;

        public gxTokenFile()
        {
        }

        /// <summary>
        /// A missing file returns silently. Each Load appends to TokenList without resetting
        /// CurrentTokenIndex.
        /// </summary>
        public void Load(string filename)
        {
            // Content paths are built with backslashes; this machine separates folders with /.
            filename = filename.Replace('\\', '/');

            // Validate file exists
            if (false == File.Exists(filename))
            {
                return;
            }

            bool bInString = false;

            int LineNum = 0;

            string szLine;
            string szToken = string.Empty;
            StreamReader str = new StreamReader(filename);
            while ((szLine = str.ReadLine()) != null)
            {
                for (int i = 0; i < szLine.Length; i++)
                {
                    char c = szLine[i];

                    // An opening quote switches to string mode and is not stored. A quote in the
                    // middle of a word does not split it, so ab"c d" yields the single token abc
                    // d.
                    if (c == '\"' && bInString == false)
                    {
                        bInString = true;
                        continue;
                    }
                    else
                    {
                        // Outside a string, whitespace or ';' ends the token. Inside a string,
                        // only the closing quote does, so ';' and spaces are kept.
                        if ((bInString == false && (c == ';' || c == ' ' || c == '\t' || c == '\n')) || (c == '"'))
                        {
                            // String mode forces the add, so "" produces an empty token.
                            if (szToken.Length > 0 || bInString == true)
                            {
                                TokenList.Add(szToken);
                                szToken = string.Empty;
                                bInString = false;
                            }

                            // A ';' outside a string drops the rest of the line; for example, name
                            // "big box" ; note gives the tokens name and big box.
                            if (c == ';')
                            {
                                break;
                            }

                            if (c != '\n')
                            {
                                continue;
                            }

                            break;
                        }
                        else
                        {
                            szToken = szToken + c;
                        }
                    }
                }

                // A token still open at the end of the line is stored, and string mode is reset,
                // so a quoted string never spans two lines.
                if (szToken.Length > 0 || bInString == true)
                {
                    TokenList.Add(szToken);
                    szToken = string.Empty;
                    bInString = false;
                }
                LineNum++;
            }
            str.Close();
        }

        /// <summary>
        /// Past the last token, this returns "" instead of throwing.
        /// </summary>
        public string CurrentToken
        {
            get
            {
                if (IsEOF)
                {
                    return "";
                }
                return TokenList[CurrentTokenIndex];
            }
        }

        public bool IsEOF
        {
            get
            {
                return CurrentTokenIndex >= TokenList.Count;
            }
        }

        public void NextToken()
        {
            CurrentTokenIndex = gxUtils.Clamp(CurrentTokenIndex + 1, 0, TokenList.Count);
        }

        public void Rewind()
        {
            CurrentTokenIndex = 0;
        }

        public delegate void TokenFunction(string token);

        /// <summary>
        /// Visits every token from the start; the cursor is neither used nor moved.
        /// </summary>
        public void Enumerate(TokenFunction function)
        {
            foreach (string token in TokenList)
            {
                function(token);
            }
        }

        /// <summary>
        /// Parsing is delegated to gxStringizer.ToInt; the cursor advances only on success.
        /// </summary>
        public bool TryReadInt(out int result)
        {
            result = 0;
            if (TokenList.Count > 0)
            {
                if (gxStringizer.ToInt(CurrentToken, out result))
                {
                    NextToken();
                    return true;
                }
            }
            return false;
        }

        public bool TryReadFloat(out float result)
        {
            result = 0.0f;
            if (TokenList.Count > 0)
            {
                if (gxStringizer.ToFloat(CurrentToken, out result))
                {
                    NextToken();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Components are read one at a time. For Vector3, the tokens 1 2 x consume 1 and 2, then
        /// fail on x, leaving v as (1, 2, 0) with the cursor on x.
        /// </summary>
        public bool TryReadVector2(out Vector2 v)
        {
            v = Vector2.Zero;
            if (TryReadFloat(out v.X))
            {
                if (TryReadFloat(out v.Y))
                {
                    return true;
                }
            }
            return false;
        }

        public bool TryReadVector3(out Vector3 v)
        {
            v = Vector3.Zero;
            if (TryReadFloat(out v.X))
            {
                if (TryReadFloat(out v.Y))
                {
                    if (TryReadFloat(out v.Z))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool TryReadVector4(out Vector4 v)
        {
            v = Vector4.Zero;
            if (TryReadFloat(out v.X))
            {
                if (TryReadFloat(out v.Y))
                {
                    if (TryReadFloat(out v.Z))
                    {
                        if (TryReadFloat(out v.W))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads four floats as RGBA in 0..1, so 1 0 0 1 gives opaque red. On failure, c is Black,
        /// but any floats already read stay consumed.
        /// </summary>
        public bool TryReadColor(out Color c)
        {
            Vector4 v = Vector4.Zero;
            if (TryReadFloat(out v.X))
            {
                if (TryReadFloat(out v.Y))
                {
                    if (TryReadFloat(out v.Z))
                    {
                        if (TryReadFloat(out v.W))
                        {
                            c = new Color(v);
                            return true;
                        }
                    }
                }
            }
            c = Color.Black;
            return false;
        }

        /// <summary>
        /// The match ignores case through ToUpper and accepts TRUE, YES or 1 and FALSE, NO or 0.
        /// Any other token is left unconsumed.
        /// </summary>
        public bool TryReadBool(out bool result)
        {
            result = false;
            if (TokenList.Count > 0)
            {
                string token = PeekString().ToUpper();
                if ("TRUE" == token || "YES" == token || "1" == token)
                {
                    result = true;
                    NextToken();
                    return true;
                }
                else if ("FALSE" == token || "NO" == token || "0" == token)
                {
                    result = false;
                    NextToken();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any token is accepted, so this fails only at the end of the list.
        /// </summary>
        public bool TryReadString(out string s)
        {
            s = "";
            if (!IsEOF)
            {
                s = CurrentToken;
                NextToken();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the current token without moving the cursor.
        /// </summary>
        public string PeekString()
        {
            if (TokenList.Count > 0)
            {
                return CurrentToken;
            }
            return "";
        }

        public string ReadString()
        {
            if (TokenList.Count > 0)
            {
                string result = CurrentToken;
                NextToken();
                return result;
            }
            return "";
        }

        /// <summary>
        /// The current token must name a public, writable property on o's runtime type, with
        /// case-sensitive matching; otherwise nothing is consumed. Once the name is consumed, a
        /// value that fails to parse, or a type other than float, int, Color, Vector2, Vector3,
        /// bool or string, returns false with the name already gone. For example, Speed 2.5 on an
        /// object with a float Speed sets it to 2.5 and leaves the cursor after 2.5.
        /// </summary>
        public bool TryReadProperty(ref object o)
        {
            string PropertyName = PeekString();
            PropertyInfo info = o.GetType().GetProperty(PropertyName);
            if (info == null)
                return false;

            if (!info.CanWrite)
                return false;

            NextToken();
            if (info.PropertyType == typeof(float))
            {
                float f;
                if (TryReadFloat(out f))
                {
                    info.SetValue(o, f, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(int))
            {
                int i;
                if (TryReadInt(out i))
                {
                    info.SetValue(o, i, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(Color))
            {
                Color c;
                if (TryReadColor(out c))
                {
                    info.SetValue(o, c, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(Vector2))
            {
                Vector2 v;
                if (TryReadVector2(out v))
                {
                    info.SetValue(o, v, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(Vector3))
            {
                Vector3 v;
                if (TryReadVector3(out v))
                {
                    info.SetValue(o, v, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(bool))
            {
                bool b;
                if (TryReadBool(out b))
                {
                    info.SetValue(o, b, null);
                    return true;
                }
            }
            else if (info.PropertyType == typeof(string))
            {
                string s;
                if (TryReadString(out s))
                {
                    info.SetValue(o, s, null);
                    return true;
                }
            }
            return false;
        }
    }
}
