/*
 * Maps class names, by their string hash code, to creation delegates. Create calls the delegate
 * registered for a name and returns its object, or null for a name never registered.
 */
using LanraZo;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxFactoryClass
    {
        public gxFactoryClass()
        {

        }

        public void RegisterClass(string className, gxCreationFunction handler)
        {
            int hash = className.GetHashCode();
            // The first registration wins, and a later one under the same name is ignored.
            if (!creatorTable.ContainsKey(hash))
            {
                creatorTable.Add(hash, handler);
            }
        }

        public object Create(string className)
        {
            int key = className.GetHashCode();

            if (creatorTable.ContainsKey(key))
            {
                gxCreationFunction foo = creatorTable[key];
                return foo();
            }
            return null;
        }

        Dictionary<int, gxCreationFunction> creatorTable = new Dictionary<int, gxCreationFunction>();
    }
}
