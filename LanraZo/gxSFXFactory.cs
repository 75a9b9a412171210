/*
 * Shared factory holding prototype effects grouped by integer key, one random generator and a
 * particle pool capped at 10000 particles. LoadTokenData reads a template file into a new template
 * list and re-registers every template under its ID. CreateSFXs then hands callers fresh clones of
 * every prototype stored under a key.
 */
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxSFXFactory : gxSingleton<gxSFXFactory>
    {
        public const int MaxParticlesInPool = 10000;

        public gxParticlePool ParticlePool;
        public gxRandom Random = new gxRandom();

        public gxSFXTemplateList SFXTemplateList = new gxSFXTemplateList();
        public Dictionary<int, List<gxSFX>> SFXDictionary = new Dictionary<int, List<gxSFX>>();
        public Dictionary<int, String> SFXNames = new Dictionary<int, string>();
        ///////////////////////////////////////////////////////
        // Constructor

        public gxSFXFactory()
        {
            // The constructor registers itself as the singleton, so the most recently constructed
            // factory replaces any earlier one.
            theSingleton = this;
            ParticlePool = new gxParticlePool(MaxParticlesInPool, Random);
        }

        public void LoadTokenData(string filename)
        {
            SFXTemplateList = new gxSFXTemplateList();
            gxSFXTokenFile XPLOFile 
                = new gxSFXTokenFile(filename, SFXTemplateList);

            // Clearing first drops prototypes from any earlier load or earlier AddSFX calls.
            SFXDictionary.Clear();
            AddSFXCollection(SFXTemplateList);
        }

        ///////////////////////////////////////////////////////
        // PS Factory
        public void AddSFXCollection(ICollection<gxSFX> SFXs)
        {
            foreach (gxSFX SFX in SFXs)
            {
                AddSFX(SFX);
            }
        }

        public void AddSFX(gxSFX sfx)
        {
            AddSFX(sfx.ID, sfx);
        }

        public void AddSFX(int key, gxSFX sfx)
        {
            if (!SFXDictionary.ContainsKey(key))
            {
                SFXDictionary.Add(key, new List<gxSFX>());
            }
            SFXDictionary[key].Add(sfx);

            // The display name for the key is copied from the current template list.
            SFXNames[key] = this.SFXTemplateList.SFXNames[key];
        }

        ////////////////////////////////////////////////////
        // Spwan Particle Systems of different template
        public void CreateSFXs(int key, out List<gxSFX> list)
        {
            list = new List<gxSFX>();
            CreateSFXs(key, list);
        }

        public void CreateSFXs(int key, List<gxSFX> list)
        {
            // An unknown key adds nothing and leaves the list as it was.
            if (SFXDictionary.ContainsKey(key))
            {
                List<gxSFX> sfxs = SFXDictionary[key];
                foreach (gxSFX sfx in sfxs)
                {
                    gxSFX clone = sfx.Clone();
                    list.Add(clone);
                }
            }
        }

        public bool GetSFXKeyByIndex(int i, out int key)
        {
            int num = 0;
            // Walks the dictionary to its i-th key in enumeration order; e.g. with three keys, i =
            // 2 returns the third key and i = 3 returns false with key 0.
            Dictionary<int, List<gxSFX>>.Enumerator it = this.SFXDictionary.GetEnumerator();
            while (it.MoveNext())
            {
                if (num == i)
                {
                    key = it.Current.Key;
                    return true;
                }
                num++;
            }
            key = 0;
            return false;
        }
    }
}
