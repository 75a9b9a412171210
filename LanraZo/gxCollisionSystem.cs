/*
 * The base class for collision systems. Subclasses store colliders and run detection, while the
 * base owns a two-level table that finds the detector for a pair of collider types. The
 * constructor registers a sphere-sphere detector, so every system starts out able to handle sphere
 * pairs.
 */
namespace LanraZo
{
    public abstract class gxCollisionSystem
    {
        protected gxCollisionDetectorDictionary2D DetectorDict = new gxCollisionDetectorDictionary2D();

        public gxColliderHandler GlobalCollisionHandler;
        public gxColliderPredicateHandler GlobalCollisionPredicateHandler;

        public gxCollisionSystem()
        {
            RegisterDetector(new gxSphereSphereDetector());
        }

        public virtual void Clear()
        {
        }

        public abstract void AddCollider(gxCollider collider);
        public abstract void RemoveCollider(gxCollider collider);

        public abstract void DetectCollision(gxCollider collider);
        public abstract void DetectCollision();

        public void RegisterDetector(gxColliderDetector detector)
        {
            // Add initial dictionaray.
            if (!DetectorDict.ContainsKey(detector.type1))
            {
                DetectorDict.Add(detector.type1, new gxCollisionDetectorDictionary());
            }
            // Dictionary.Add throws on a key it already has. Registering a second detector for a
            // pair that is already known fails rather than replacing the first, and that includes
            // another sphere-sphere detector after construction.
            DetectorDict[detector.type1].Add(detector.type2, detector);

            // A mixed pair is stored under both orders so a lookup works whichever collider comes
            // first. A same-type pair needs only the one entry.
            if (detector.type1 != detector.type2)
            {
                // Add symmetrical opposite.
                if (!DetectorDict.ContainsKey(detector.type2))
                {
                    DetectorDict.Add(detector.type2, new gxCollisionDetectorDictionary());
                }
                DetectorDict[detector.type2].Add(detector.type1, detector);
            }            
        }
    }    
}
