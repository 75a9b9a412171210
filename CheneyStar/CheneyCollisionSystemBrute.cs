/*
 * Sorts colliders into six lists by the faction of their GameActor user and by whether they are
 * detect-only, then tests chosen pairs of lists against each other once per frame. AddCollider and
 * RemoveCollider pick the list from the same two values, so both must see the same DetectedOnly
 * flag and Faction for a removal to reach the list that holds the collider. DetectCollision bumps
 * CollisionFrame and runs a fixed series of passes that share one gxCollisionResults object:
 * CollisionInfo1 holds the outer collider and CollisionInfo2 the inner one. Each hit runs the
 * global and per-collider handlers and stamps both colliders with the frame number.
 */
using System;
using System.Collections.Generic;
using LanraZo;

namespace CheneyStar
{
    public class CollisionSystemBrute : gxCollisionSystem
    {
        /// <summary>
        /// The Collider lists hold colliders that drive tests as the outer side of a pass; the
        /// DetectCollider lists hold DetectedOnly colliders and are only ever passed as the inner
        /// side.
        /// </summary>
        public gxColliderLockableList ColliderGood = new gxColliderLockableList();
        public gxColliderLockableList ColliderNuetral = new gxColliderLockableList();
        public gxColliderLockableList ColliderEvil = new gxColliderLockableList();
        public gxColliderLockableList DetectColliderGood = new gxColliderLockableList();
        public gxColliderLockableList DetectColliderNuetral = new gxColliderLockableList();
        public gxColliderLockableList DetectColliderEvil = new gxColliderLockableList();

        /// <summary>
        /// Starts at 0 and is raised before any pass, so the hits of the first frame are stamped 1.
        /// </summary>
        public uint CollisionFrame = 0U;

        public static int EarlyRejection;
        public static int PredRejection;
        public static int NumChecked;

        public int ColliderCount
        {
            get
            {
                // Counts every list, detect-only ones included, with no check of Active.
                return ColliderGood.Count +
                    ColliderNuetral.Count +
                    ColliderEvil.Count +
                    DetectColliderGood.Count +
                    DetectColliderNuetral.Count +
                    DetectColliderEvil.Count;
            }
        }

        public override void Clear()
        {
            // CollisionFrame is left as it is, so stamps keep rising after a clear.
            ColliderGood.Clear();
            ColliderNuetral.Clear();
            ColliderEvil.Clear();
            DetectColliderGood.Clear();
            DetectColliderNuetral.Clear();
            DetectColliderEvil.Clear();
        }

        public override void AddCollider(gxCollider collider)
        {
            // Routing is by DetectedOnly, then by faction; any faction other than Evil or Nuetral
            // lands in the Good lists. For example, a DetectedOnly collider whose user is Nuetral
            // goes to DetectColliderNuetral. User must be a GameActor, since the "as" cast gives
            // null otherwise and reading Faction then throws.
            if (collider.DetectedOnly)
            {
                if ((collider.User as GameActor).Faction == Faction.Evil)
                    DetectColliderEvil.Add(collider);
                else if ((collider.User as GameActor).Faction == Faction.Nuetral)
                    DetectColliderNuetral.Add(collider);
                else
                    DetectColliderGood.Add(collider);
            }
            else
            {
                if ((collider.User as GameActor).Faction == Faction.Evil)
                    ColliderEvil.Add(collider);
                else if ((collider.User as GameActor).Faction == Faction.Nuetral)
                    ColliderNuetral.Add(collider);
                else
                    ColliderGood.Add(collider);
            }
        }

        public override void RemoveCollider(gxCollider collider)
        {
            // Mirrors AddCollider's routing, so it looks in the list chosen by the collider's
            // current DetectedOnly flag and faction, not the ones it had when added.
            if (collider.DetectedOnly)
            {
                if ((collider.User as GameActor).Faction == Faction.Evil)
                    DetectColliderEvil.Remove(collider);
                else if ((collider.User as GameActor).Faction == Faction.Nuetral)
                    DetectColliderNuetral.Remove(collider);
                else
                    DetectColliderGood.Remove(collider);
            }
            else
            {
                if ((collider.User as GameActor).Faction == Faction.Evil)
                    ColliderEvil.Remove(collider);
                else if ((collider.User as GameActor).Faction == Faction.Nuetral)
                    ColliderNuetral.Remove(collider);
                else
                    ColliderGood.Remove(collider);
            }
        }

        public override void DetectCollision(gxCollider collider)
        {
        }

        /// <summary>
        /// Tests each active, non-detect-only collider in list against each active collider in
        /// detect. Detector tables are looked up by runtime type and cached while consecutive
        /// colliders share a type. A pair is tested only if one of the two is dirty and every
        /// predicate passes. On a hit, both actors are untethered, the handlers run and both
        /// colliders get the frame stamp.
        /// </summary>
        protected void DetectCollisionInternal(ref gxColliderLockableList list, ref gxColliderLockableList detect, ref gxCollisionResults result)
        {
            Type list_type = null;
            Type detect_type = null;

            gxCollisionDetectorDictionary vtable_list = null;
            gxColliderDetector vtable_detect = null;

            // Only the outer list is locked for the pass; detect is read without a lock.
            list.Lock();

            for (int i = 0; i < list.Count; ++i)
            {
                gxCollider list_ele = list[i];

                if (list_ele.Active == false)
                    continue;

                // Detect-only colliders never act as the outer side, so a pass only reaches them
                // through the inner list.
                if (list_ele.DetectedOnly)
                    continue;

                // A new outer type picks a new detector table, so detect_type is cleared to force
                // the inner detector to be fetched again from that table.
                if (list_type != list_ele.GetType())
                {
                    list_type = list_ele.GetType();
                    vtable_list = DetectorDict[list_type];
                    detect_type = null;
                }

                // Set once per outer collider; the inner loop writes only CollisionInfo2, and the
                // swap below is undone before the next pair.
                result.CollisionInfo1.Collider = list_ele;

                // la is used only to clear IsTethered on a hit.
                GameActor la = list_ele.User as GameActor;

                for (int j = 0; j < detect.Count; ++j)
                {
                    gxCollider detect_ele = detect[j];

                    if (detect_ele.Active == false)
                        continue;

                    GameActor lb = detect_ele.User as GameActor;

                    // Either transform must be dirty.
                    if (!(list_ele.Dirty || detect_ele.Dirty))
                        continue;

                    // check predicate

                    if (list_ele.Predicate != null)
                    {
                        // Each predicate is asked with its own collider first and the other
                        // collider second.
                        if (!list_ele.Predicate.IsColliderable(list_ele, detect_ele))
                        {
                            continue;
                        }
                    }

                    // When both colliders share one predicate object, it is asked only as
                    // (list_ele, detect_ele). For example, two colliders that share predicate P
                    // get only P.IsColliderable(list_ele, detect_ele), so P has to give the same
                    // answer in either order for the skip to change nothing.
                    if (detect_ele.Predicate != list_ele.Predicate) // Optimization.
                    {
                        if (detect_ele.Predicate != null)
                        {
                            if (!detect_ele.Predicate.IsColliderable(detect_ele, list_ele))
                            {
                                continue;
                            }
                        }
                    }

                    // The global predicate runs last, only after both per-collider predicates have
                    // passed.
                    if (GlobalCollisionPredicateHandler != null)
                    {
                        if (!GlobalCollisionPredicateHandler(list_ele, detect_ele))
                        {
                            continue;
                        }
                    }

                    // The cache updates only for colliders that reach this point, so a lookup
                    // happens only when the type differs from the last tested collider.
                    if (detect_type != detect_ele.GetType())
                    {
                        detect_type = detect_ele.GetType();
                        vtable_detect = vtable_list[detect_type];
                    }
                    result.CollisionInfo2.Collider = detect_ele;

                    // Both Collider slots are filled before Detect runs; a true return counts as a
                    // hit.
                    if (vtable_detect.Detect(ref result))
                    {
                        la.IsTethered = false;
                        lb.IsTethered = false;

                        // Handlers run in a fixed order: the global handler, then list_ele's, then
                        // detect_ele's with the slots swapped.
                        if (GlobalCollisionHandler != null)
                            GlobalCollisionHandler(result);

                        if (list_ele.CollisionHandler != null)
                            list_ele.CollisionHandler(result);

                        if (detect_ele.CollisionHandler != null)
                        {
                            // Swapping makes CollisionInfo1 describe detect_ele for its own
                            // handler. The slots are swapped back afterwards so CollisionInfo1
                            // keeps describing list_ele for later iterations.
                            gxUtils.Swap<gxCollisionInfo>(ref result.CollisionInfo1, ref result.CollisionInfo2);
                            detect_ele.CollisionHandler(result);
                            gxUtils.Swap<gxCollisionInfo>(ref result.CollisionInfo1, ref result.CollisionInfo2);
                        }

                        // Both colliders get the stamp of the current frame, whichever of them had
                        // a handler.
                        list_ele.CollisionFrame = detect_ele.CollisionFrame = CollisionFrame;
                    }
                }
            }

            list.Unlock();
        }

        /// <summary>
        /// Same as DetectCollisionInternal, except the inner loop starts at j = i + 1, for use when
        /// list and detect are the same list so each pair is visited once.
        /// </summary>
        protected void DetectCollisionInternal2(ref gxColliderLockableList list, ref gxColliderLockableList detect, ref gxCollisionResults result)
        {
            Type list_type = null;
            Type detect_type = null;

            gxCollisionDetectorDictionary vtable_list = null;
            gxColliderDetector vtable_detect = null;

            // Only one lock is taken, because list and detect are the same list here.
            list.Lock();

            // With three colliders the pairs visited are (0,1), (0,2) and (1,2). A DetectedOnly
            // collider is never the outer side, but it is still the inner side for the colliders
            // before it.
            for (int i = 0; i < list.Count; ++i)
            {
                gxCollider list_ele = list[i];

                if (list_ele.Active == false)
                    continue;

                if (list_ele.DetectedOnly)
                    continue;

                if (list_type != list_ele.GetType())
                {
                    list_type = list_ele.GetType();
                    vtable_list = DetectorDict[list_type];
                    detect_type = null;
                }

                result.CollisionInfo1.Collider = list_ele;

                GameActor la = list_ele.User as GameActor;

                // Starting after i skips j == i, so no collider is tested against itself.
                for (int j = i + 1; j < detect.Count; ++j)
                {
                    gxCollider detect_ele = detect[j];

                    if (detect_ele.Active == false)
                        continue;

                    GameActor lb = detect_ele.User as GameActor;

                    // Either transform must be dirty.
                    if (!(list_ele.Dirty || detect_ele.Dirty))
                        continue;

                    // check predicate

                    if (list_ele.Predicate != null)
                    {
                        if (!list_ele.Predicate.IsColliderable(list_ele, detect_ele))
                        {
                            continue;
                        }
                    }

                    if (detect_ele.Predicate != list_ele.Predicate) // Optimization.
                    {
                        if (detect_ele.Predicate != null)
                        {
                            if (!detect_ele.Predicate.IsColliderable(detect_ele, list_ele))
                            {
                                continue;
                            }
                        }
                    }

                    if (GlobalCollisionPredicateHandler != null)
                    {
                        if (!GlobalCollisionPredicateHandler(list_ele, detect_ele))
                        {
                            continue;
                        }
                    }

                    if (detect_type != detect_ele.GetType())
                    {
                        detect_type = detect_ele.GetType();
                        vtable_detect = vtable_list[detect_type];
                    }
                    result.CollisionInfo2.Collider = detect_ele;

                    if (vtable_detect.Detect(ref result))
                    {
                        la.IsTethered = false;
                        lb.IsTethered = false;

                        if (GlobalCollisionHandler != null)
                            GlobalCollisionHandler(result);

                        if (list_ele.CollisionHandler != null)
                            list_ele.CollisionHandler(result);

                        if (detect_ele.CollisionHandler != null)
                        {
                            gxUtils.Swap<gxCollisionInfo>(ref result.CollisionInfo1, ref result.CollisionInfo2);
                            detect_ele.CollisionHandler(result);
                            gxUtils.Swap<gxCollisionInfo>(ref result.CollisionInfo1, ref result.CollisionInfo2);
                        }

                        // Same stamp as in DetectCollisionInternal.
                        list_ele.CollisionFrame = detect_ele.CollisionFrame = CollisionFrame;
                    }
                }
            }

            list.Unlock();
        }
        
        /// <summary>
        /// Runs thirteen passes. Good and Nuetral colliders are never tested against their own
        /// faction; Evil is tested against itself once through DetectCollisionInternal2. Each
        /// cross-faction pair of active colliders is visited twice per frame, once from each side.
        /// For example, Good against Evil runs in the Good pass and Evil against Good runs in the
        /// Evil pass, so a hitting pair runs its handlers once with each collider in
        /// CollisionInfo1.
        /// </summary>
        public override void DetectCollision()
        {
            // A fresh results object is made each frame and reused by every pass, so the passes
            // share its slots.
            gxCollisionResults result = new gxCollisionResults();
            // Raised before the passes so every hit this frame gets the new stamp.
            ++CollisionFrame;
            //Good
            DetectCollisionInternal(ref ColliderGood, ref ColliderNuetral, ref result);
            DetectCollisionInternal(ref ColliderGood, ref DetectColliderNuetral, ref result);
            DetectCollisionInternal(ref ColliderGood, ref ColliderEvil, ref result);
            DetectCollisionInternal(ref ColliderGood, ref DetectColliderEvil, ref result);

            //Nuetral
            DetectCollisionInternal(ref ColliderNuetral, ref ColliderGood, ref result);
            DetectCollisionInternal(ref ColliderNuetral, ref DetectColliderGood, ref result);
            DetectCollisionInternal(ref ColliderNuetral, ref ColliderEvil, ref result);
            DetectCollisionInternal(ref ColliderNuetral, ref DetectColliderEvil, ref result);

            //Evil
            DetectCollisionInternal(ref ColliderEvil, ref ColliderGood, ref result);
            DetectCollisionInternal(ref ColliderEvil, ref DetectColliderGood, ref result);
            DetectCollisionInternal(ref ColliderEvil, ref ColliderNuetral, ref result);
            DetectCollisionInternal(ref ColliderEvil, ref DetectColliderNuetral, ref result);
            DetectCollisionInternal2(ref ColliderEvil, ref ColliderEvil, ref result);

        }
    }

    /// <summary>
    /// Adds nothing to CollisionSystemBrute; it is the class the game creates and installs as its
    /// collision system.
    /// </summary>
    public class CheneyCollisionSystemBrute : CollisionSystemBrute
    {

    }
}
