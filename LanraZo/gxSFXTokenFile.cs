/*
 * Reads a text effect description from the content root and fills a template list. Load scans
 * tokens, and each bracketed section tag is followed by a template name and a class name. The
 * class is created by name from this assembly and filled from a braced property block. An optional
 * custom handler then sees it, and it is stored under the hash code of its name. An [INCLUDE]
 * section loads another file into the same list. Tokens that are not section tags are read and
 * dropped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace LanraZo
{
  public class gxSFXTokenFile : gxTokenFile
  {
    #region Public Delegates

    public delegate void CustomDataHandler( gxSFXTokenFile tokenFile, object obj, 
                                            string name, string classname );
    #endregion

    #region Custom Handler Delegate
    /// <summary>
    /// Called after an object's properties are read and before the object is stored. It receives
    /// the object, its name and its class name, so callers can adjust templates as they load.
    /// </summary>
    public CustomDataHandler CustomHandler = null;
    #endregion

    #region SFX Template Public Variable
    /// <summary>
    /// Every constructor assigns this field again, so the list from the initializer never survives.
    /// </summary>
    public gxSFXTemplateList SFXTemplates = new gxSFXTemplateList();
    #endregion

    #region SFX Token File Constructors

    public gxSFXTokenFile()
    {
      SFXTemplates = new gxSFXTemplateList();
    }

    public gxSFXTokenFile(gxSFXTemplateList list)
    {
      SFXTemplates = list;
    }

    /// <summary>
    /// The list is assigned before Load, so everything read lands in it.
    /// </summary>
    public gxSFXTokenFile(string filename, gxSFXTemplateList list)
    {
      SFXTemplates = list;
      Load(filename);
    }

    #endregion
    
    #region Load Method
    public void Load( string filename )
    {
      // The path is the content root, a backslash, the name and ".txt". For example, a root of
      // Content and a name of smoke give Content\smoke.txt.
      base.Load( gxContentManager.GetSingleton().RootDirectory + @"\" + filename + ".txt" );

      // read tokens
      string token;

      while (true != IsEOF)
      {
        // When a read fails, the loop goes straight back to the end-of-file test.
        if (false == TryReadString( out token))
          continue;


        if (token == "[INCLUDE]")
        {
          ReadInclude();
        }

        else if (token == "[PARTICLEPOOL]")
        {
          ReadParticlePool();
        }

        else if (token == "[PARTICLETYPE]")
        {
          ReadParticleType();
        }

        else if (token == "[PARTICLEEMITTER]")
        {
          ReadParticleEmitter();
        }

        else if (token == "[PARTICLERENDERER]")
        {
          ReadParticleRenderer();
        }

        else if (token == "[PARTICLESYSTEM]")
        {
          ReadParticleSystem();
        }

        else if (token == "[PARTICLEAFFECTOR]")
        {
          ReadParticleAffector();
        }        

        else if( token == "[SOUNDFX]" )
        {
          ReadSoundFX();
        }

        else if (token == "[BEAMSEGMENT]")
        {
          ReadBeamSegment();
        } 
      }
    }
    #endregion

    #region Read Properties Method

    /// <summary>
    /// Properties are read only when the next token is an opening brace; otherwise the object keeps
    /// its defaults. Each property TryReadProperty rejects costs one token, so a stray word is
    /// skipped rather than ending the block. The closing brace is left unread, and Load later reads
    /// it as an ordinary token and ignores it.
    /// </summary>
    public void ReadProperties(ref object obj)
    {
      if( PeekString() == "{" )
      {
        NextToken();

        while ((false == IsEOF) && (PeekString() != "}"))
        {
          if (false == TryReadProperty(ref obj)) 
          {
            // skip unrecognized token. looking for })
            NextToken();
          }
        }
      }
    }

    #endregion

    #region Read Include Method

    public void ReadInclude()
    {
      string templateName;
      if (TryReadString(out templateName))
      {
        // The constructor loads the named file straight into this file's template list. The new
        // object itself is not kept.
        gxSFXTokenFile include = new gxSFXTokenFile(templateName, this.SFXTemplates);
      }
    }

    #endregion


    #region Read Particle Pool Method

    public void ReadParticlePool()
    {
      string templateName;
      string classname;

      if (false == TryReadString(out templateName) || false == TryReadString(out classname))
        return;

      // The class is looked up by name in this assembly. If the name does not give a pool, no
      // properties are read, and Load skips the block's tokens one at a time.
      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticlePool) 
      {
        gxParticlePool p = obj as gxParticlePool;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, templateName, classname);

        // Pools share the factory's random generator.
        p.Random = gxSFXFactory.Singleton.Random;
        // Templates are keyed by the hash code of their name, not by the name string.
        this.SFXTemplates.ParticlePools.Add(templateName.GetHashCode(), p);
      }  
    }
    #endregion

    #region Read Particle Type Method

    public void ReadParticleType()
    {
      string templateName;
      string classname;

      if (false == TryReadString(out templateName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticleType)
      {
        gxParticleType p = obj as gxParticleType;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, templateName, classname);
        this.SFXTemplates.ParticleType.Add(templateName.GetHashCode(), p);
      }
    }
    #endregion

    #region Read Particle Renderer Method

    public void ReadParticleRenderer()
    {
      string templateName;
      string classname;

      if (false == TryReadString(out templateName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticleRenderer)
      {
        // Creating the object has already run the renderer constructor, which registers it with
        // the particle manager even though it is only a template.
        gxParticleRenderer p = obj as gxParticleRenderer;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, templateName, classname);
        this.SFXTemplates.ParticleRenderers.Add(templateName.GetHashCode(), p);
      }
    }
    #endregion

    #region Read Particle Emitter Method

    public void ReadParticleEmitter()
    {
      string templateName;
      string classname;

      if (false == TryReadString(out templateName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticleEmitter)
      {
        gxParticleEmitter p = obj as gxParticleEmitter;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, p, templateName, classname);

        // Emitters are the only section that checks for an existing key. The first emitter defined
        // under a name is kept and later ones are dropped.
        if( this.SFXTemplates.ParticleEmitters.ContainsKey(templateName.GetHashCode()) == false )
        {
            this.SFXTemplates.ParticleEmitters.Add( templateName.GetHashCode(), p );
        }
      }
    }
    #endregion

    #region Read Particle Affector Method
    public void ReadParticleAffector()
    {
      string templateName;
      string classname;

      if (false == TryReadString(out templateName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticleAffector)
      {
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, templateName, classname);
        // Affectors are stored without a shared random generator, unlike pools and effects.
        this.SFXTemplates.ParticleAffectors.Add(templateName.GetHashCode(), obj as gxParticleAffector);
      }
    }
    #endregion

    #region Read Particle System Method
    public void ReadParticleSystem()
    {
      string sfxName;
      string classname;

      if (false == TryReadString(out sfxName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxParticleSystem)
      {
        gxParticleSystem ps = obj as gxParticleSystem;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, sfxName, classname);

        // The effect gets the factory's random generator and an ID from its name's hash. SFXNames
        // then maps that ID back to the readable name.
        ps.Random = gxSFXFactory.Singleton.Random;
        ps.ID = sfxName.GetHashCode();
        
        this.SFXTemplates.Add(ps);
        this.SFXTemplates.SFXNames[ps.ID] = sfxName;
      }
    }
    #endregion

    #region Read Beam Segment Method
    /// <summary>
    /// Same steps as ReadParticleSystem, for beam segments.
    /// </summary>
    public void ReadBeamSegment()
    {
      string sfxName;
      string classname;

      if (false == TryReadString(out sfxName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxBeamSegment)
      {
        gxBeamSegment ps = obj as gxBeamSegment;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, sfxName, classname);

        ps.Random = gxSFXFactory.Singleton.Random;
        ps.ID = sfxName.GetHashCode();

        this.SFXTemplates.Add(ps);
        this.SFXTemplates.SFXNames[ps.ID] = sfxName;
      }
    }
    #endregion

    #region Read Sound FX Method
    /// <summary>
    /// Same steps as ReadParticleSystem, for sound effects.
    /// </summary>
    public void ReadSoundFX()
    {
      string sfxName;
      string classname;

      if (false == TryReadString(out sfxName) || false == TryReadString(out classname))
        return;

      object obj = FactoryHelper.FactoryClass(System.Reflection.Assembly.GetExecutingAssembly(), classname);
      if (obj is gxSoundFX)
      {
        gxSoundFX ps = obj as gxSoundFX;
        ReadProperties(ref obj);
        if (CustomHandler != null) CustomHandler(this, obj, sfxName, classname);

        ps.Random = gxSFXFactory.Singleton.Random;
        ps.ID = sfxName.GetHashCode();

        this.SFXTemplates.Add(ps);
        this.SFXTemplates.SFXNames[ps.ID] = sfxName;
      }
    }
    #endregion
  }
}
