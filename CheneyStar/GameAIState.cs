/*
 * An AI state base that binds a state to its actor, plus the DoomCheneyStar awake state built on
 * it. The awake state holds the actor still in god mode while a two-second timer runs, then builds
 * a random tree of weapon actors, mirrors it across X and returns the chase state. CreateWeapon
 * makes each weapon, MakeWeapons attaches them recursively, and CopyTurretTree mirrors them
 * through DupeWeapon. Both tree builders fall back to the state's root Children list when given
 * null.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class GameAIState : gxFSMState
    {
        public GameActor Actor;

        public GameAIState(GameActor actor)
        {
            Actor = actor;
        }

        public GameAIFSM FSM
        {
            // The actor's GameController must be a GameAIController. Otherwise the as-cast yields
            // null and reading FSM throws a NullReferenceException.
            get { return (Actor.GameController as GameAIController).FSM; }
        }

        public virtual bool OnCollision(gxCollisionResults result)
        {
            return false;
        }
    }

    public class DoomCheneyStarAI_Awake : GameAIState
    {
        public CheneyStar CheneyStar;
        /// <summary>
        /// Seconds left before the state builds its weapons and hands over to the chase state.
        /// </summary>
        public float Timer = 2.0f;

        List<GameActor> Children = new List<GameActor>();

        /// <summary>
        /// A call at depth d recurses only when d + 1 &lt; MaxDepth. With the value 2, only depth-0
        /// calls add children, so the tree has at most two levels.
        /// </summary>
        public int MaxDepth = 2;

        public DoomCheneyStarAI_Awake(CheneyStar cheneyStar)
            : base(cheneyStar)
        {
            CheneyStar = cheneyStar;
        }

        public override void Start(gxFSMState prevState)
        {
            // God mode stays on for the whole awake phase, and Stop turns it off when the FSM
            // leaves the state.
            CheneyStar.IsGodMode = true;

            gxSFXActor.CreateSfxActor(Actor.World, "AwakeTaunt", Actor.Transform.Position, 8.0f);
            gxEventSystem.Event(new gxEvent("CheneyAwaken"));
            gxEventSystem.Event(new gxEvent("CheneyTauntDefense"));

            CheneyStar.FacingMode = GameActor.EFacingMode.CameraFacing;
            CheneyStar.MovementMode = GameActor.EMovementMode.User;
        }

        public override void Stop(gxFSMState nextState)
        {
            CheneyStar.IsGodMode = false;
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Timer -= fElapsed;

            // Each tick pins the actor at (0, 0, 1200) with zero velocity, facing -Z, throughout
            // the countdown.
            CheneyStar.MoveDir = -Vector3.UnitZ;
            CheneyStar.Velocity = Vector3.Zero;
            CheneyStar.Transform.Position = new Vector3(0, 0, 1200.0f);

            // The order matters: MakeWeapons fills Children first, then CopyTurretTree(null, null)
            // mirrors that finished tree back into the same list.
            if (Timer <= 0)
            {
                MakeWeapons(null, 0);
                CopyTurretTree(null, null);

                return new DoomCheneyStarAI_Chase(CheneyStar);
            }

            return this;
        }

        public DoomWeapon CreateWeapon(GameActor parent, int depth)
        {
            // The offset length shrinks with depth: 300 at depth 0, 150 at depth 1.
            float s = 300 * (1.0f / (depth + 1));

            // pick a conntct type
            int l = CheneyStar.GameWorld.Random.RandomInt(0, 4);

            // pick a weap type
            int k = CheneyStar.GameWorld.Random.RandomInt(0, 6);

            // UnitX is turned about Y by an angle within ±0.9·π/2 (about ±81°). The offset
            // therefore lies in the XZ plane with X at least cos 81°, about 0.16, before scaling.
            Vector3 off = gxTrig.RotateVector(Vector3.UnitX, Vector3.UnitY, CheneyStar.GameWorld.Random.RandomFloat(-(float)(Math.PI / 2) * 0.9f, (float)(Math.PI / 2) * 0.9f));

            if (k == 6 && off.Z > 0)
            {
                off.Z = -off.Z;
            }

            return new DoomWeapon(parent, CheneyStar, (DoomWeaponType)k, (DoomWeaponConnection)l, off * s);
        }

        public DoomWeapon DupeWeapon(DoomWeapon src)
        {
            // Makes a mirror copy with the same type, connection and parent, and with the offset's
            // X negated.
            return new DoomWeapon(src.Parent, CheneyStar, src.WeapType, src.ConnType, new Vector3(-src.Offset.X, src.Offset.Y, src.Offset.Z));
        }

        // ugly duplication
        void CopyTurretTree(DoomWeapon dst, DoomWeapon src)
        {
            List<GameActor> srcChildren = (src != null) ? src.Children : Children;
            List<GameActor> dstChildren = (dst != null) ? dst.Children : Children;

            // The count is read before the loop. Dupes appended to the same list, as when dst and
            // src are both the root or both the same weapon, are not copied again.
            int c = srcChildren.Count;
            for (int i = 0; i < c; i++)
            {
                DoomWeapon tc = srcChildren[i] as DoomWeapon;

                DoomWeapon dupe = DupeWeapon(tc);
                dupe.Parent = dst;

                dstChildren.Add(dupe);
                CheneyStar.GameWorld.AddToWorld(dupe);

                CopyTurretTree(dupe, tc);
            }
        }

        // ugly duplication
        void MakeWeapons(DoomWeapon parent, int depth)
        {
            // This is decided once per call, so either every sibling of a call gets a subtree or
            // none does. It needs a roll above 20 and room under MaxDepth.
            bool applyChance = CheneyStar.GameWorld.Random.RollPercentChance() > 20; // % chance
            applyChance &= (depth + 1) < MaxDepth;

            int c = CheneyStar.GameWorld.Random.RandomInt(2, 3);

            List<GameActor> children = (parent != null) ? parent.Children : Children;

            for (int i = 0; i < c; i++)
            {
                DoomWeapon tc = CreateWeapon(parent, depth);
                CheneyStar.GameWorld.AddToWorld(tc);
                children.Add(tc);

                if (applyChance)
                {
                    MakeWeapons(tc, depth + 1);
                    // The child's new subtree is mirrored into the child itself. The root mirror
                    // in Tick later copies these already mirrored subtrees.
                    CopyTurretTree(tc, tc);
                }
            }
        }
    }
}
