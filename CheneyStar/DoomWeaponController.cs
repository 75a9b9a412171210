/*
 * Keeps a detachable weapon piece attached to a moving anchor and destroys it when it or its
 * parent is finished. The constructor snaps the weapon to GetPosition() plus Offset. Each Tick
 * then runs the destruction checks, reads the anchor point from GetPosition(), and derives a new
 * position from ConnType before writing it back to the transform. The Free and wave modes carry
 * state between ticks in Offset, OffsetAI, MoveTimer and MoveVal. ApplyDamage adds a small
 * explosion effect to non-fatal hits.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class DoomWeaponController : GameAIController
    {
        public DoomWeapon DoomWeapon;


        public DoomWeaponController(DoomWeapon doomWeapon) :
            base(doomWeapon)
        {
            DoomWeapon = doomWeapon;
            // Starts the weapon at its resting spot, so the first Tick's easing begins from the
            // anchor plus offset.
            DoomWeapon.Transform.Position = DoomWeapon.GetPosition() +
                                            DoomWeapon.Offset;
        }

        // Update the DoomWeapon's internal state.
        public override void Tick(float elapsedTime)
        {
            // The parent checks only run when a parent exists. A parent with no health, one out of
            // the world, or one already destroyed takes this piece down with it.
            if (DoomWeapon.Health <= 0 ||
                (DoomWeapon.Parent != null &&
                 (DoomWeapon.Parent.Health <= 0 || !DoomWeapon.Parent.InWorld
                  || DoomWeapon.Parent.IsDestroyed)))
            {
                gxSFXActor.CreateSfxActor(GameActor.World,
                                          "MetalExplosion",
                                          GameActor.Transform.Position,
                                          8.0f);
                GameActor.Destroy();
            }

            // The weapon also self-destructs while an operational CheneyStar is down to exactly
            // one attached piece.
            if (DoomWeapon.CheneyStar != null && DoomWeapon.CheneyStar.Operational == true &&
                DoomWeapon.CheneyStar.PiecesAttached == 1)
            {
                   gxSFXActor.CreateSfxActor(GameActor.World, "MetalExplosion",
                                          GameActor.Transform.Position, 8.0f);
                GameActor.Destroy();
            }

            // A NaN coordinate would otherwise spread through every later position calculation, so
            // it fails fast here and again after the new position is computed.
            if (Single.IsNaN(DoomWeapon.Transform.Position.X))
                throw new InvalidOperationException();


            Vector3 v = DoomWeapon.GetPosition();
            Vector3 newPos = v;

            switch (DoomWeapon.ConnType)
            {
                case DoomWeaponConnection.Loose:
                    // Closes the fraction elapsedTime*MoveSpeed of the gap to the anchor each
                    // tick. For example, 0.02 * 5 moves it 10% of the remaining distance.
                    newPos = DoomWeapon.Transform.Position +
                                 (v - DoomWeapon.Transform.Position)*
                                 elapsedTime*DoomWeapon.MoveSpeed;
                    break;

                case
                    DoomWeaponConnection.Free:
                    DoomWeapon.MoveTimer.Update(elapsedTime);
                    if (DoomWeapon.MoveTimer.Expired)
                    {
                        // Every 0.5 time units a new target offset is chosen by rotating the
                        // current Offset about the Y axis by a random angle between -1.4137167 and
                        // 1.4137167. Targets therefore build on wherever the offset has already
                        // drifted.
                        DoomWeapon.MoveTimer.Reset(0.5f);
                        DoomWeapon.OffsetAI =
                            Vector3.UnitX*
                            DoomWeapon.Offset.Length()*
                            Math.Sign(DoomWeapon.Offset.X);
                        DoomWeapon.OffsetAI =
                            gxTrig.RotateVector(DoomWeapon.Offset,
                                                Vector3.UnitY,
                                                DoomWeapon.Random.
                                                    RandomFloat(
                                                        -1.4137167f, 1.4137167f));
                    }
                    // Offset eases toward OffsetAI by a step proportional to the remaining gap.
                    DoomWeapon.Offset +=
                        (DoomWeapon.OffsetAI - DoomWeapon.Offset)*
                        elapsedTime*DoomWeapon.MoveSpeed;
                        
                    newPos = v + DoomWeapon.Offset;

                    break;

                case DoomWeaponConnection.WaveX:
                    // MoveVal is a sine phase. The loop keeps it within 0 to 2π so it cannot grow
                    // without bound.
                    DoomWeapon.MoveVal += elapsedTime*DoomWeapon.MoveSpeed;

                    while (DoomWeapon.MoveVal > MathHelper.TwoPi)
                    {
                        DoomWeapon.MoveVal -= MathHelper.TwoPi;
                    }

                    Vector3 delta = DoomWeapon.Offset +
                                    Vector3.UnitX*
                                    (float)Math.Sin(DoomWeapon.MoveVal)*
                                    DoomWeapon.MoveFactor;
                    // Offset is added in delta and then subtracted again, so the result is the
                    // anchor shifted along X by sin(MoveVal)*MoveFactor. For example, a phase of
                    // π/2 with MoveFactor 10 gives +10 on X.
                    Vector3 pos = v + delta - DoomWeapon.Offset;
                    newPos = pos;

                    break;

                case DoomWeaponConnection.WaveY:
                    DoomWeapon.MoveVal += elapsedTime*DoomWeapon.MoveSpeed;

                    while (DoomWeapon.MoveVal > MathHelper.TwoPi)
                    {
                        DoomWeapon.MoveVal -= MathHelper.TwoPi;
                    }

                    Vector3 delta2 = DoomWeapon.Offset +
                                     Vector3.UnitZ*
                                     (float)Math.Sin(DoomWeapon.MoveVal)*
                                     DoomWeapon.MoveFactor;
                    // The same phase logic as WaveX, but the sway is applied along the Z axis.
                    Vector3 pos2 = v + delta2 - DoomWeapon.Offset;
                    newPos = pos2;

                    break;

                // newPos was already set to the anchor, so a rigid piece sits exactly on
                // GetPosition() with no offset.
                case DoomWeaponConnection.Rigid:
                    break;

                default:
                    // Any connection type not listed above is treated as invalid rather than
                    // silently left in place.
                    throw new InvalidOperationException();
            }

            if (Single.IsNaN(newPos.X))
                throw new InvalidOperationException();

            DoomWeapon.Transform.Position = newPos;

            base.Tick(elapsedTime);
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            base.ApplyDamage(amt, ref damagePos, attacker);

            // Runs after the base class has applied the damage, so the small explosion plays only
            // when the hit did not kill.
            if (GameActor.Health > 0)
            {
                gxSFXActor.CreateSfxActor(GameActor.World,
                                          "SmallMetalExplosion",
                                          GameActor.Transform.Position,
                                          8.0f);
            }
        }
    }
}
