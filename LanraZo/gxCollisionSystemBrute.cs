using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

//
// Simplest possible collision system
// Note that it is not entirely "brute force" because it buckets
// colliders by type so collision detection is faster

namespace LanraZo
{
    /// <summary>
    /// Holds all colliders in one lockable list. Non-DetectedOnly colliders sit at the front and
    /// DetectedOnly ones at the back.
    /// </summary>
    public class gxCollisionSystemBrute : gxCollisionSystem
    {
        // Race condition, sue me
        public static int EarlyRejection = 0;
        public static int PredRejection = 0;
        public static int NumChecked = 0;

        public gxColliderLockableList ColliderList = new gxColliderLockableList();
        
        public gxCollisionSystemBrute() : base()
        {
        }

        // Get the number of active colliders
        public int ColliderCount
        {
            get { return ColliderList.Count; }
        }

        // Remove all colliders
        public override void Clear()
        {
            ColliderList.Clear();
        }

        // Add a collider
        public override void AddCollider(gxCollider collider)
        {
            // DetectedOnly colliders are never the first of a pair in the full pass, but can still
            // be hit as the second.
            if (collider.DetectedOnly)
            {
                ColliderList.Add(collider);
            }
            else
            {
                ColliderList.Insert(0, collider);
            }
        }

        // Remove a collider
        public override void RemoveCollider(gxCollider collider)
        {
            ColliderList.Remove(collider);
        }

        // Detect if the specified collider collides with any other colliders
        public override void DetectCollision(gxCollider collider)
        {
            gxCollisionResults results = new gxCollisionResults();

            // Get all detectors that know how to check for collision against our type
            gxCollisionDetectorDictionary detectList = DetectorDict[collider.GetType()];

            if(!collider.Active)
                return;

            // The list stays locked for the whole scan, including while handlers run.
            ColliderList.Lock();
            foreach(gxCollider c in ColliderList)
            {
                if(c == collider)  // ignore same object
                    continue;

                if(!c.Active) // ignore inactive objects
                    continue;

                if(collider.Predicate != null && !collider.Predicate.IsColliderable(collider, c))
                    continue;

                // When both colliders share one predicate object, it is asked only once.
                if(collider.Predicate != c.Predicate && c.Predicate != null && !c.Predicate.IsColliderable(collider, c))
                    continue;

                if(GlobalCollisionPredicateHandler != null && !GlobalCollisionPredicateHandler.Invoke(collider, c))
                    continue;

                // Results are reused; CollisionInfo1 is always the collider being tested.
                results.CollisionInfo1.Collider = collider;
                results.CollisionInfo2.Collider = c;

                if(detectList[c.GetType()].Detect(ref results))
                {
                    // global handler
                    if(GlobalCollisionHandler != null)
                        GlobalCollisionHandler(results);

                    // collider handler
                    if(collider.CollisionHandler != null)
                        collider.CollisionHandler(results);

                    // other colliders handler
                    if(c.CollisionHandler != null)
                    {
                        // Swapped so the other collider's handler sees itself as CollisionInfo1.
                        gxUtils.Swap<gxCollisionInfo>(ref results.CollisionInfo1, ref results.CollisionInfo2);
                        c.CollisionHandler(results);
                    }
                }
            }
            ColliderList.Unlock();
        }

        // Detect collisions for all colliders
        public override void DetectCollision()
        {
             // These counters are static and shared by every instance; they cover only the latest
             // full pass.
             EarlyRejection = 0;
             PredRejection = 0;
             NumChecked = 0;
                
            // Only collide objects between checked and unchecked sets n(n-1)/2 times instead of n*2!
            // i.e. colliding detection only happens once per collider, but all detection routines must register both ways (e.g. Circle<->Circle, Circle<->Plane)

            gxCollisionResults results = new gxCollisionResults();

            // Collider types must be cached for this to be fast!
            Type currentType1 = null;
            Type currentType2 = null;
            gxCollisionDetectorDictionary detectList = null;
            gxColliderDetector collisionDetector = null;

            ColliderList.Lock();
            for(int i = 0; i < ColliderList.Count; ++i)
            {
                gxCollider col1 = ColliderList[i];

                // early reject
                if(!col1.Active || col1.DetectedOnly)
                {
                    EarlyRejection++;
                    continue;
                }


                // Need a new detection group per set of colliders
                if(currentType1 != col1.GetType())
                {
                    currentType1 = col1.GetType();
                    detectList = DetectorDict[currentType1];
                    currentType2 = null;
                }

                results.CollisionInfo1.Collider = col1;

                // Starting at i + 1 visits each unordered pair once: 10 colliders give at most 45
                // pairs.
                for(int j = i + 1; j < ColliderList.Count; ++j)
                {
                    gxCollider col2 = ColliderList[j];

                    // skip over non-active or static pairs
                    if(!col2.Active || (!col1.Dirty && !col2.Dirty))
                    {
                        PredRejection++;
                        continue;
                    }

                    if(col1.Predicate != null && !col1.Predicate.IsColliderable(col1, col2))
                    {
                        PredRejection++;
                        continue;
                    }

                    // opt-out if virtual or predicate returns false (note: may always be true, check for objects with predicates)
                    if(col1.Predicate != col2.Predicate && col2.Predicate != null && !col2.Predicate.IsColliderable(col2, col1))
                        continue;

                    if(GlobalCollisionPredicateHandler != null && !GlobalCollisionPredicateHandler.Invoke(col1, col2))
                    {
                        PredRejection++;
                        continue;
                    }

                    // Get most specific detection routine (takes longest to check)
                    if(currentType2 != col2.GetType())
                    {
                        currentType2 = col2.GetType();
                        collisionDetector = detectList[currentType2];
                    }

                    results.CollisionInfo2.Collider = col2;

                    // appropriate detection routine will update results as necessary.
                    if(collisionDetector.Detect(ref results))
                    {
                        // call handlers if they exist (this allows default behavior like bouncing off walls you hit)
                        if(GlobalCollisionHandler != null)
                            GlobalCollisionHandler(results);

                        if(col1.CollisionHandler != null)
                            col1.CollisionHandler(results);

                        // Can't forget the guy you hit!
                        if(col2.CollisionHandler != null)
                        {
                            // Swapped so col2's handler sees itself as CollisionInfo1.
                            gxUtils.Swap<gxCollisionInfo>(ref results.CollisionInfo1, ref results.CollisionInfo2);
                            col2.CollisionHandler(results);
                            gxUtils.Swap<gxCollisionInfo>(ref results.CollisionInfo1, ref results.CollisionInfo2);
                        }

                        // Counts detected collisions, not pairs tested.
                        NumChecked++;
                    }
                }
            }
            ColliderList.Unlock();       
        }
    }

    public class gxColliderList : List<gxCollider>
    {
    }

    /// <summary>
    /// Collider list with Lock/Unlock, used to guard iteration during detection.
    /// </summary>
    public class gxColliderLockableList : gxLockableList<gxCollider>
    {
    }
}
