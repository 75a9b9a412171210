/*
 * Creates objects by type name through reflection. A name gets an assembly's simple name as its
 * namespace prefix, the type is looked up, and the type found is built with its public
 * parameterless constructor. The string overloads only resolve the Type and hand it to
 * FactoryClass(Type), which does the construction. If the first lookup fails, the static
 * ApplicationAssembly is searched last, so it must be set before its types can be created. Every
 * failure comes back as null rather than an exception: an unknown name, no parameterless
 * constructor, or a constructor that throws.
 */
using System;
using System.Reflection;

namespace LanraZo
{
    static public class FactoryHelper
    {
        /// <summary>
        /// Shared by every caller. While it is null, the application-assembly fallback is skipped
        /// and unresolved names give null.
        /// </summary>
        static public Assembly ApplicationAssembly = null;

        static public Object FactoryClass(string name)
        {
            //use local assembly
            Assembly asse = Assembly.GetExecutingAssembly();
            // For an executing assembly named Game and the name "Foo", this looks up "Game.Foo",
            // and the lookup is case-sensitive.
            Type t = asse.GetType(asse.GetName().Name + "." + name);
            if (t == null)
            {
                //use lanraZoAssembly
                asse = Assembly.GetExecutingAssembly();
                t = asse.GetType(asse.GetName().Name + "." + name);

                if (t == null)
                {
                    //try an application assembly
                    if (ApplicationAssembly != null)
                    {
                        asse = ApplicationAssembly;
                        t = asse.GetType(asse.GetName().Name + "." + name);
                        if (t == null)
                            return null;
                    }
                    else
                        return null;
                }
            }
            return FactoryClass(t);
        }
         /// <summary>
         /// Tries the given assembly's name as prefix, then the "LanraZo." namespace in that same
         /// assembly, then ApplicationAssembly.
         /// </summary>
         static public Object FactoryClass(Assembly asse, string name)       {
            // A null assembly returns at once, without trying ApplicationAssembly.
            if (asse == null) return null;
            Type t = asse.GetType(asse.GetName().Name + "." + name);
            if (t == null)
            {
                //use lanraZoAssembly
                t = asse.GetType("LanraZo." + name);
                if (t == null)
                {
                    //try an application assembly
                    if (ApplicationAssembly != null)
                    {
                        asse = ApplicationAssembly;
                        t = asse.GetType(asse.GetName().Name + "." + name);
                        if (t == null)
                            return null;
                    }
                    else
                        return null;
                }
            }
            return FactoryClass(t);
        }


        static public Object FactoryClass(Type t)
        {
            try
            {
                if (t != null)
                {
                    ConstructorInfo ci = t.GetConstructor(new Type[0]);
                    if (ci != null)
                    {
                        return ci.Invoke(new Object[0]);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
