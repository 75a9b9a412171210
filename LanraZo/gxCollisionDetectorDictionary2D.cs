/*
 * The outer detector table. It is keyed by the first collider Type, and each value maps the second
 * Type to its detector.
 */
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxCollisionDetectorDictionary2D : Dictionary<Type, gxCollisionDetectorDictionary>
    {
        public gxCollisionDetectorDictionary2D()
        {
        }
    }
}
