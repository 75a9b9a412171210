/*
 * One row of the detector table: it maps the second collider Type of a pair to the detector that
 * handles that pair.
 */
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxCollisionDetectorDictionary : Dictionary<Type, gxColliderDetector>
    {
        public gxCollisionDetectorDictionary()
        {
        }
    }
}
