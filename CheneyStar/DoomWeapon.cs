/*
 * Builds an enemy piece that is fixed by an offset either to a CheneyStar actor or to another
 * DoomWeapon, which lets pieces form chains. A piece's position is found by adding offsets up the
 * chain. Each frame a beam is drawn from the piece to whatever it hangs from. The constructor
 * picks the sprite, scale, health, first AI state and fire-rate range from the weapon type.
 * FireWeapon, reached through the controller built here, sends each type to one of the DoomBullet
 * variants. A static counter tracks how many pieces are in the world, and each one added also
 * raises the bonus-mode score.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using LanraZo;

namespace CheneyStar
{
    /// <summary>
    /// An enemy turret or wall piece, linked by a beam to its parent.
    /// </summary>
    public class DoomWeapon : GameActor
    {
        /// <summary>
        /// Anchor for this piece. Only a DoomWeapon parent is followed; for any other actor, or
        /// null, the position and beam fall back to CheneyStar.
        /// </summary>
        public GameActor Parent;
        public CheneyStar CheneyStar;
        public DoomWeaponController DoomWeapController;
        public DoomWeaponType WeapType;
        public DoomWeaponConnection ConnType;
        public GameActor Target;

        public List<GameActor> Children = new List<GameActor>();

        /// <summary>
        /// Offset of this piece from its anchor's position; it is added once for each link in the
        /// chain.
        /// </summary>
        public Vector3 Offset = Vector3.Zero;
        public Vector3 OffsetAI = Vector3.Zero;
        public float MoveVal;
        public float MoveFactor = 100;
        public float MoveSpeed = 1.5F;
        public LanraZo.gxTimer Timer1 = new LanraZo.gxTimer();
        public LanraZo.gxTimer Timer2 = new LanraZo.gxTimer();
        public LanraZo.gxTimer MoveTimer = new LanraZo.gxTimer();

        public bool Right;
        /// <summary>
        /// Phase angle in radians, moved forward by Tick and wrapped so it stays no higher than two
        /// pi.
        /// </summary>
        public float fVal = 0;

        /// <summary>
        /// Fire-rate range set by weapon type in the constructor. These defaults are the values
        /// Cannon and Wall end up with, since the Wall case does not set them.
        /// </summary>
        public float MinShootRate = 2;
        public float MaxShootRate = 4;

        public DoomWeapon(GameActor parent, CheneyStar cheneyStar, DoomWeaponType weapType, DoomWeaponConnection connType, Vector3 vOffset)
        {
            // Offset, Parent and CheneyStar must be set before the call to GetPosition near the
            // end of the constructor, which reads all three.
            this.Offset = vOffset;
            this.WeapType = weapType;
            this.ConnType = connType;
            this.Parent = parent;
            this.CheneyStar = cheneyStar;
            // Controller and DoomWeapController refer to the same instance, so the typed field
            // reaches the FSM while the base class drives it as its Controller.
            this.Controller = this.DoomWeapController = new DoomWeaponController(this);

            switch (weapType)
            {
                case DoomWeaponType.Cannon:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 2;
                    MaxShootRate = 4;
                    break;
                case DoomWeaponType.FireMissile:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/missile_turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 4;
                    MaxShootRate = 10;
                    break;
                case DoomWeaponType.FireRing:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/fire_turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 5;
                    MaxShootRate = 9;
                    break;
                case DoomWeaponType.PlasmaTurret:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/plasma_turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 4;
                    MaxShootRate = 8;
                    break;
                case DoomWeaponType.SpreadTurret:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/spread_turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 4;
                    MaxShootRate = 8;
                    break;
                case DoomWeaponType.TriTurret:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/tri_turret"));
                    this.Transform.UniScale = 100;
                    this.Health = 10;
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_RandCannon(this);
                    MinShootRate = 4;
                    MaxShootRate = 6;
                    break;
                case DoomWeaponType.Wall:
                    AttachComponent(new SpriteComponent(this, "Textures/Sprites/Doom/wall"));
                    this.Transform.UniScale = 200;
                    this.Health = 30;
                    // Wall is the one type that starts idle instead of in the random cannon state,
                    // and it gets twice the scale and three times the health.
                    this.DoomWeapController.FSM.NextState = new DoomWeaponAI_Idle(this);
                    break;
            }
            
            // Places the piece at once from its anchor chain, so it does not start at the origin.
            this.Transform.Position = this.GetPosition();

            BeamComponent = new gxBeamComponent(this, "BeamConn");
            AttachComponent(BeamComponent);

            this.Mass = 0.0001F;
            this.Faction = Faction.Evil;
            this.Points = 0;
            this.Pickups = false;

            this.Color = Color.Orange;

            this.IsNotCollidableWithSameType = true;
            this.IsNotCollidableWithSameFaction = true;
            this.IgnoreCollidableWithSameType = true;
            this.IgnoreCollidableWithSameFaction = true;
            this.DetectedOnlyCollider = true;
            // The wall uses a collision radius of 100 and every other type uses 40.
            BoundingSphere sbounds = new BoundingSphere(Vector3.Zero, weapType == DoomWeaponType.Wall ? 100 : 40);
            this.Bounds = new gxBoundingBoxSphere(ref sbounds);
            this.IsCollidable = true;
            float speedScale = GameFSM.Singleton.GameData.SpeedScale;
            this.MovementMode = EMovementMode.User;
            this.FacingMode = EFacingMode.User;
            this.IsTethered = false;
            this.TurnSpeed = 16;

            this.Faction = Faction.Evil;
            this.ActorType = ActorType.Ship;

            this.FaceDir = this.DestFaceDir = Vector3.UnitZ;
        }

        /// <summary>
        /// Adds Offset at each DoomWeapon link, then adds the CheneyStar position at the root.
        /// Example: CheneyStar at (0,0,0), a parent with offset (100,0,0) and this piece with
        /// offset (0,0,50) give (100,0,50). It uses computed positions, not the parent's current
        /// Transform.
        /// </summary>
        public Vector3 GetPosition()
        {
            if (this.Parent != null && this.Parent is DoomWeapon)
                return (this.Parent as DoomWeapon).GetPosition() + Offset;
            return this.CheneyStar.Transform.Position + Offset;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Shared by all instances. It goes up on each add to the world and down on each removal,
        /// so it counts the pieces currently placed.
        /// </summary>
        public static int NumWeapons = 0;
        protected override void OnAddToWorld(gxWorld world)
        {
            NumWeapons++;
            // Each piece added to a world gives 500 bonus-mode points, whether or not it is ever
            // destroyed.
            GameFSM.Singleton.GameData.BonusModePoints += 500;

            base.OnAddToWorld(world);
        }
        protected override void OnRemoveFromWorld(gxWorld world)
        {
            NumWeapons--;
            base.OnRemoveFromWorld(world);
        }

        gxBeamComponent BeamComponent;

        /// <summary>
        /// Reads from GameWorld, so it only works once the piece has been added to a world.
        /// </summary>
        public LanraZo.gxRandom Random { get { return this.GameWorld.Random; } }
        
        public override void Tick(float elapsedTime)
        {
            // Moves forward at pi radians per second, one full cycle every two seconds. Example:
            // 6.2 + 0.314 = 6.514, which is above 6.283, so it wraps to about 0.231.
            fVal += elapsedTime * MathHelper.Pi;
            while (fVal > MathHelper.TwoPi)
                fVal -= MathHelper.TwoPi;

            if (BeamComponent != null)
            {
                // The beam runs from this piece to the anchor's current Transform position. That
                // can differ from the offset-based GetPosition while things move.
                BeamComponent.Source = this.Transform.Position;
                BeamComponent.Target = this.Parent != null && this.Parent is DoomWeapon ?
                    (this.Parent as DoomWeapon).Transform.Position :
                    this.CheneyStar.Transform.Position;
            }

            base.Tick(elapsedTime);

            // Turns toward DestFaceDir at TurnSpeed after the base tick has run.
            this.UpdateTransformToFacing(elapsedTime);
        }


        public virtual void FireWeapon()
        {
            // Cannon and PlasmaTurret both fire bullet variant 0. FireRing and Wall both go
            // through FireFireShot.
            switch (WeapType)
            {
                case DoomWeaponType.Cannon:
                    this.GameWorld.AddToWorld(new DoomBullet(this, 0));
                    break;
                case DoomWeaponType.TriTurret:
                    FireTriShot();
                    break;
                case DoomWeaponType.SpreadTurret:
                    FireSpreadShot();
                    break;
                case DoomWeaponType.FireMissile:
                    FireHomingShot();
                    break;
                case DoomWeaponType.FireRing:
                    FireFireShot();
                    break;
                case DoomWeaponType.PlasmaTurret:
                    this.GameWorld.AddToWorld(new DoomBullet(this, 0));
                    break;
                case DoomWeaponType.Wall:
                    FireFireShot();
                    break;
            }
        }
        public virtual void FireTriShot()
        {
            int num = 3;
            // Three bullets at i = -1, 0 and 1. Each step is pi / (3 * 2.5), which is 24 degrees,
            // so the shots go out at -24, 0 and +24 degrees around the Y axis from the current
            // facing.
            for (int i = -1; i < 2; i++)
            {
                float angle = (float)(((float)(MathHelper.Pi / ((float)num * 2.5F)) * i));
                Matrix mat = Matrix.CreateFromAxisAngle(Vector3.UnitY, angle);

                Vector3 newDir = Vector3.Transform(this.FaceDir, mat);

                // The third argument is true only for the two side bullets. The direction is then
                // set on the bullet after it is built.
                DoomBullet newBullet = new DoomBullet(this, 1, i != 0);

                newBullet.MoveDir = newBullet.FaceDir = newBullet.DestFaceDir = newDir;
                this.GameWorld.AddToWorld(newBullet);
            }
        }
        public virtual void FireSpreadShot()
        {
            // The weapon's own direction is changed inside the loop and restored afterwards, so it
            // is saved here first.
            Vector3 lastFace = this.FaceDir;
            Vector3 lastMove = this.MoveDir;
            Vector3 lastDest = this.DestFaceDir;

            int num = 10;
            for (int i = 0; i < num; i++)
            {
                // Ten bullets 36 degrees apart make a full circle, with the first one on the
                // current facing.
                float angle = (((MathHelper.TwoPi) / ((float)num)) * i);
                Matrix mat = Matrix.CreateFromAxisAngle(Vector3.UnitY, angle);

                Vector3 newDir = Vector3.Transform(lastFace, mat);

                // The weapon points along each shot's direction while that bullet is built, so
                // anything the bullet reads from this weapon then sees that direction.
                this.MoveDir = this.FaceDir = this.DestFaceDir = newDir;
                DoomBullet newBullet = new DoomBullet(this, 2, i != 0);
                newBullet.MoveDir = newBullet.FaceDir = newBullet.DestFaceDir = newDir;

                newBullet.SetFacingDirection(newDir);
                // The spawn point is the offset-based chain position, not this piece's Transform.
                newBullet.Transform.Position = this.GetPosition();

                this.GameWorld.AddToWorld(newBullet);
            }

            // Restores the saved facing and movement so the volley leaves the weapon's aim
            // unchanged.
            this.FaceDir = lastFace;
            this.MoveDir = lastMove;
            this.DestFaceDir = lastDest;
        }
        public virtual void FireHomingShot()
        {
            DoomBullet newBullet = new DoomBullet(this, 3);
            this.GameWorld.AddToWorld(newBullet);
        }
        public virtual void FireFireShot()
        {
            DoomBullet newBullet = new DoomBullet(this, 4);
            this.GameWorld.AddToWorld(newBullet);
        }
    }
}
