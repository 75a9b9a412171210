/*
 * Wraps a shader effect together with the textures, phase and matrices used to draw with it. A
 * material comes either from a cloned Effect or from a text .material file. Load reads that file's
 * tokens front to back: first an Effect tag and asset name, then a phase from the technique's
 * annotations, then Parameter entries through ReadParameter. ReadParameter relies on GetTag,
 * ReadString and ReadFloat, each of which consumes tokens from the front of the list. Begin and
 * End bracket drawing; for a BasicEffect, Begin also copies the global matrices and applies fixed
 * lighting.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxMaterial : IDisposable
    {
        /// <summary>
        /// Refers to the same object as Effect when that effect is a BasicEffect, and is null
        /// otherwise; the matrix setters and Begin prefer it over named parameters.
        /// </summary>
        public BasicEffect BasicEffect;
        /// <summary>
        /// Stays null when the parameterless constructor is used and neither an annotation nor the
        /// file names a phase.
        /// </summary>
        public gxPhase Phase;
        public Effect Effect;
        /// <summary>
        /// Textures loaded or assigned by this material, appended in order with no duplicate check.
        /// </summary>
        public List<Texture> Textures = new List<Texture>();

        public gxMaterial()
        {
        }

        public gxMaterial(string filename)
        {
            Load(filename);
        }

        public gxMaterial(Effect effect)
        {
            // Cloning means parameter changes on this material do not reach the effect passed in.
            Effect = effect.Clone(gxGraphicsDeviceManager.GetSingleton().GraphicsDevice);
            if (Effect is BasicEffect)
            {
                BasicEffect = Effect as BasicEffect;
            }
            Phase = gxPhase.DefaultPhase;
        }

        ~gxMaterial()
        {
        }

        // マテリアルファイル（*.material）から有効な情報を取得して、保持するための処理
        public void Load(string filename)
        {
            // トークンファイル（*.material）を読み込む
            gxTokenFile tokenFile = new gxTokenFile();
            // Example: with root directory R and filename wood, the file read is R\wood.material.
            tokenFile.Load(gxContentManager.GetSingleton().RootDirectory + "\\" + filename + ".material");

            // マテリアルファイルからEffectファイルの識別タグを取得する
            string effectfilename = "";
            // The file must begin with the tag Effect followed by the effect's asset name. An
            // empty token list makes GetTag return null, which fails here too. On failure, Effect
            // stays unset and no parameters are read.
            if (GetTag(ref tokenFile) != "Effect" || !ReadString(ref tokenFile, out effectfilename))
            {
                Console.Write(filename);
                Console.Write(": Problem creating effect: ");
                Console.WriteLine(effectfilename);
                return;
            }

            // マテリアルファイルから読み込んだエフェクトのファイル名を使って
            // 実際のエフェクトファイルをロードする
            Effect = gxContentManager.GetSingleton().Load<Effect>(effectfilename);
            // Cloning gives this material its own parameter values, separate from the effect
            // returned by the content manager.
            Effect = Effect.Clone(gxGraphicsDeviceManager.GetSingleton().GraphicsDevice);
            if (Effect is BasicEffect)
            {
                BasicEffect = Effect as BasicEffect;
            }

            // 読み込んだエフェクトからアノテーションとして記述された情報を取得して
            // マテリアルが使用するレンダリングフェーズを取得する
            IEnumerator<EffectAnnotation> annoEnum = Effect.CurrentTechnique.Annotations.GetEnumerator();
            while(annoEnum.MoveNext())
            {
                // Only string-typed annotations named Phase on the current technique are
                // considered.
                if(annoEnum.Current.Name == "Phase"
                    && annoEnum.Current.ParameterType == EffectParameterType.String)
                {
                    string phaseName = annoEnum.Current.GetValueString();
                    // After one annotation has set a phase other than the default, later Phase
                    // annotations are ignored. A Phase entry in the file is read afterwards and
                    // still overrides it.
                    if(Phase == null || Phase == gxPhase.DefaultPhase)
                    {
                        Phase = gxPhase.GetPhase(phaseName);
                    }
                }
            }

            while (ReadParameter(ref tokenFile)) ;
        }

        // 浮動小数点数値を読み取る処理
        public bool ReadFloat(ref gxTokenFile tokenFile, out float result)
        {
            // A token is removed only when it parses as a float, so a failed read leaves the list
            // as it was.
            result = 0.0f;
            if (tokenFile.TokenList.Count > 0 && gxStringizer.ToFloat(tokenFile.TokenList[0], out result))
            {
                tokenFile.TokenList.RemoveAt(0);
                return true;
            }
            return false;
        }

        // ２次元ベクトルを読み取る処理
        public bool ReadVector2(ref gxTokenFile tokenFile, out Vector2 v)
        {
            v = Vector2.Zero;
            // Each coordinate uses its own token. With tokens 1.5 and abc, X becomes 1.5 and its
            // token is removed, then the call returns false with abc still at the front.
            if (ReadFloat(ref tokenFile, out v.X) && ReadFloat(ref tokenFile, out v.Y))
            {
                return true;
            }
            return false;
        }

        // ３次元ベクトルを読み取る処理
        public bool ReadVector3(ref gxTokenFile tokenFile, out Vector3 v)
        {
            v = Vector3.Zero;
            // Consumes tokens the same way as ReadVector2: components already parsed stay removed
            // when a later one fails.
            if (ReadFloat(ref tokenFile, out v.X) && ReadFloat(ref tokenFile, out v.Y) && ReadFloat(ref tokenFile, out v.Z))
            {
                return true;
            }
            return false;
        }

        // 文字列を読み取る処理
        public bool ReadString(ref gxTokenFile tokenFile, out string s)
        {
            s = "";
            // Any token is accepted as a string, even one that looks like a number or a tag.
            if(tokenFile.TokenList.Count > 0)
            {
                // 文字列をトークンリストから切り出して
                s = tokenFile.TokenList[0];
                // トークンリストから取り除く
                tokenFile.TokenList.RemoveAt(0);
                return true;
            }
            return false;
        }

        // タグを取り出す処理
        public string GetTag(ref gxTokenFile tokenFile)
        {
            // Returns null on an empty list, and null never matches the tags callers compare
            // against.
            if(tokenFile.TokenList.Count > 0)
            {
                string tag = tokenFile.TokenList[0];
                tokenFile.TokenList.RemoveAt(0);
                return tag;
            }
            return null;
        }

        // マテリアルファイルから取り出したトークンを解釈して
        // マテリアル内に保存されているエフェクトパラメータを初期化するための処理
        public bool ReadParameter(ref gxTokenFile tokenFile)
        {
            string type = "";
            // Each entry has the form Parameter, type, parameter name and values, for example
            // Parameter Float Shininess 0.5. A false result ends the loop in Load, so tokens after
            // a malformed or failing entry are never applied.
            if (GetTag(ref tokenFile) != "Parameter" || !ReadString(ref tokenFile, out type))
            {
                return false;
            }

            // マテリアルファイル内のParameterタグの値がPhaseだった時
            if (type == "Phase")
            {
                string tagname = "";
                if (ReadString(ref tokenFile, out tagname))
                {
                    // Phaseマネージャから実際に使用するフェーズを取得して設定する
                    gxPhase targetPhase = gxPhase.GetPhase(tagname);
                    // An unknown phase name is consumed but leaves the current phase unchanged.
                    if (targetPhase != null)
                    {
                        Phase = targetPhase;
                    }
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がTexture2Dだった時
            if (type == "Texture2D")
            {
                string tagname;
                string valueFileName = "";
                if (ReadString(ref tokenFile, out tagname) && ReadString(ref tokenFile, out valueFileName))
                {
                    //　gxTokenListから取得した値（フォルダ名＋ファイル名）を使って、画像を読み込む
                    Texture2D texture = null;
                    try
                    {
                        // A load failure is swallowed and stops parameter parsing; the entry's
                        // tokens are already consumed.
                        texture = gxContentManager.GetSingleton().Load<Texture2D>(valueFileName);
                    }
                    catch
                    {
                        return false;
                    }
                    // 読み込んだ画像をモデルの持つエフェクトパラメータに設定する
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(texture);
                    Textures.Add(texture);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がTexture3Dだった時
            if (type == "Texture3D")
            {
                string tagname;
                string valueFileName = "";
                if (ReadString(ref tokenFile, out tagname) && ReadString(ref tokenFile, out valueFileName))
                {
                    Texture3D texture = null;
                    try
                    {
                        // Load failures are handled the same way as in the Texture2D branch.
                        texture = gxContentManager.GetSingleton().Load<Texture3D>(valueFileName);
                    }
                    catch
                    {
                        return false;
                    }
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(texture);
                    Textures.Add(texture);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がTextureCubeだった時
            if (type == "TextureCube")
            {
                string tagname;
                string valueFileName = "";
                if (ReadString(ref tokenFile, out tagname) && ReadString(ref tokenFile, out valueFileName))
                {
                    TextureCube texture = null;
                    try
                    {
                        texture = gxContentManager.GetSingleton().Load<TextureCube>(valueFileName);
                    }
                    catch
                    {
                        return false;
                    }
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        // Unlike the Texture2D and Texture3D branches, an unknown parameter name
                        // is reported on the console.
                        Console.WriteLine(string.Format("{0} is invalid parameter name", tagname));
                        return false;
                    }
                    
                    Effect.Parameters[tagname].SetValue(texture);
                    Textures.Add(texture);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がFloatだった時
            if (type == "Float")
            {
                string tagname;
                float value = 0.0f;
                // The parameter name is consumed even when the value that follows does not parse.
                if (ReadString(ref tokenFile, out tagname) && ReadFloat(ref tokenFile, out value))
                {
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        Console.WriteLine(string.Format("{0} is invalid parameter name", tagname));
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(value);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がVector2だった時
            if (type == "Vector2")
            {
                string tagname;
                Vector2 v = Vector2.Zero;
                // Components are read inline, consuming tokens the same way as ReadVector2.
                if (ReadString(ref tokenFile, out tagname) && ReadFloat(ref tokenFile, out v.X) && ReadFloat(ref tokenFile, out v.Y))
                {
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        Console.WriteLine(string.Format("{0} is invalid parameter name", tagname));
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(v);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がVector3だった時
            if (type == "Vector3")
            {
                string tagname;
                Vector3 v = Vector3.Zero;
                // Example: Parameter Vector3 LightDir 0 1 0 sets LightDir to (0, 1, 0) and
                // consumes all six tokens.
                if (ReadString(ref tokenFile, out tagname) && ReadFloat(ref tokenFile, out v.X) && ReadFloat(ref tokenFile, out v.Y) && ReadFloat(ref tokenFile, out v.Z))
                {
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        Console.WriteLine(string.Format("{0} is invalid parameter name", tagname));
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(v);
                }
                else
                {
                    return false;
                }
            }

            // マテリアルファイル内のParameterタグの値がVector4だった時
            if (type == "Vector4")
            {
                string tagname;
                Vector4 v = Vector4.Zero;
                if (ReadString(ref tokenFile, out tagname) 
                    && ReadFloat(ref tokenFile, out v.X) 
                    && ReadFloat(ref tokenFile, out v.Y) 
                    && ReadFloat(ref tokenFile, out v.Z) 
                    && ReadFloat(ref tokenFile, out v.W))
                {
                    if (Effect == null || Effect.Parameters[tagname] == null)
                    {
                        Console.WriteLine(string.Format("{0} is invalid parameter name", tagname));
                        return false;
                    }
                    Effect.Parameters[tagname].SetValue(v);
                }
                else
                {
                    return false;
                }
            }

            // An unknown type also reaches this point after consuming only the Parameter tag and
            // the type. Its remaining tokens are then read as the next tag, which normally ends
            // the loop in Load.
            return true;
        }

        public void SetTexture(string textureName)
        {
            // A null or empty name does nothing, and a texture that fails to load is silently
            // ignored.
            if (!string.IsNullOrEmpty(textureName))
            {
                Texture2D texture = null;
                try
                {
                    texture = gxContentManager.GetSingleton().Load<Texture2D>(textureName);
                }
                catch
                {
                    return;
                }
                SetTexture(texture);
            }
        }

        public void SetTexture(Texture tex)
        {
            // Recorded before the parameter scan, so the texture is kept even when no parameter
            // matches; Effect must be set for the scan that follows.
            Textures.Add(tex);
            IEnumerator<EffectParameter> pen = Effect.Parameters.GetEnumerator();
            // Every matching parameter gets the same texture, so an effect with two Texture2D
            // parameters has both set. Parameters of the generic Texture type accept a texture of
            // any kind.
            while(pen.MoveNext())
            {
                // パラメータ型が２Ｄテクスチャでかつ、テクスチャが２Ｄテクスチャの時
                if (pen.Current.ParameterType == EffectParameterType.Texture2D && tex is Texture2D)
                {
                    pen.Current.SetValue(tex);
                }
                // パラメータ型が３Ｄテクスチャでかつ、テクスチャが３Ｄテクスチャの時
                else if (pen.Current.ParameterType == EffectParameterType.Texture3D && tex is Texture3D)
                {
                    pen.Current.SetValue(tex);
                }
                // パラメータ型がキューブテクスチャでかつ、テクスチャがキューブテクスチャの時
                else if (pen.Current.ParameterType == EffectParameterType.TextureCube && tex is TextureCube)
                {
                    pen.Current.SetValue(tex);
                }
                // パラメータ型がテクスチャを表している時
                else if (pen.Current.ParameterType == EffectParameterType.Texture)
                {
                    pen.Current.SetValue(tex);
                }
            }
        }

        public void SetWorldMatrix(Matrix matrix)
        {
            // BasicEffect takes precedence; otherwise the custom effect is expected to declare a
            // parameter named WorldMatrix.
            if (BasicEffect != null)
            {
                BasicEffect.World = matrix;
            }
            else if (Effect != null)
            {
                Effect.Parameters["WorldMatrix"].SetValue(matrix);
            }
        }

        public void SetViewMatrix(Matrix matrix)
        {
            // Works like SetWorldMatrix, using the ViewMatrix parameter for custom effects.
            if (BasicEffect != null)
            {
                BasicEffect.View = matrix;
            }
            else if (Effect != null)
            {
                Effect.Parameters["ViewMatrix"].SetValue(matrix);
            }
        }

        public void SetProjectionMatrix(Matrix matrix)
        {
            // Works like SetWorldMatrix, using the ProjectionMatrix parameter for custom effects.
            if (BasicEffect != null)
            {
                BasicEffect.Projection = matrix;
            }
            else if (Effect != null)
            {
                Effect.Parameters["ProjectionMatrix"].SetValue(matrix);
            }
        }

        public void Dispose()
        {
            // Only drops the Effect reference; BasicEffect and the entries in Textures are left as
            // they are.
            Effect = null;
        }

        public virtual void Begin()
        {
            if(BasicEffect != null)
            {
                // The global effect's matrices are copied in on each Begin, so a BasicEffect
                // always draws with the current global transforms. Custom effects get no matrices
                // here.
                SetWorldMatrix(gxGlobalEffect.Singleton.GlobalEffect.Parameters["WorldMatrix"].GetValueMatrix());
                SetViewMatrix(gxGlobalEffect.Singleton.GlobalEffect.Parameters["ViewMatrix"].GetValueMatrix());
                SetProjectionMatrix(gxGlobalEffect.Singleton.GlobalEffect.Parameters["ProjectionMatrix"].GetValueMatrix());

                // Lighting is reset on every Begin: white specular with power 10, the built-in
                // three-light setup lit per pixel, and fog turned off.
                BasicEffect.SpecularColor = Color.White.ToVector3();
                BasicEffect.SpecularPower = 10.0f;
                BasicEffect.EnableDefaultLighting();
               BasicEffect.PreferPerPixelLighting = true;
                BasicEffect.FogEnabled = false;
            }

            if (Effect != null)
            {
                // SaveState has the effect restore the device state it changed when End runs, so
                // every Begin must be matched by an End.
                Effect.Begin(SaveStateMode.SaveState);
            }
        }

        public virtual void End()
        {
            if (Effect != null)
            {
                Effect.End();
            }
        }
    }
}
