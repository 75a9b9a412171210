/*
 * Steers a harvester toward a crystal on each tick while keeping clear of the nearest player and
 * asteroid. It hands over to HavesterAI_ReturnCrystal once the harvester holds a crystal.
 * Avoidance takes priority: a close player first, then a close asteroid, and only otherwise the
 * crystal. When the crystal is null, destroyed or already picked up, the harvester's FindNextAI
 * chooses the next state. Thrust is set to full on every tick that stays in this state.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class HavesterAI_GetCrystal : GameAIState
    {
        public Harvester Harvester;
        public Crystal Crystal;
        public HavesterAI_GetCrystal(Harvester harvester, Crystal crystal)
            : base(harvester)
        {
            Harvester = harvester;
            Crystal = crystal;
        }

        public override void Start(gxFSMState prevState)
        {
            Harvester.IsVisible = true;
            base.Start(prevState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            // let's give it back now?
            if (Harvester.HasCrystal)
            {
                // This is checked first on each tick, so holding a crystal overrides all the
                // steering below.
                return new HavesterAI_ReturnCrystal(Harvester);
            }

            // Avoid other things and circle around crystal
            if (Harvester.GameWorld != null)
            {
                // can't crash into anything!
                float ds, da;
                // The thresholds below multiply squared bounds radii by 1 for a player and 4 for
                // an asteroid. Against squared distances, that means within one player radius or
                // within two asteroid radii.
                GameActor ClosestPlayer = Harvester.GameWorld.FindClosest(Harvester.Transform.Position, GameHelper.IsPlayer, out ds);
                GameActor Closest = Harvester.GameWorld.FindClosest(Harvester.Transform.Position, GameHelper.IsAsteroid, out da);

                if ((ClosestPlayer != null) && (ds < ClosestPlayer.Bounds.Radius * ClosestPlayer.Bounds.Radius * 1))
                {
                    Vector3 dv = ClosestPlayer.Transform.Position - Harvester.Transform.Position;
                    Vector3 dvnorm = gxTrig.SafeNormalize(dv);
                    Vector3 dist = gxTrig.SafeNormalize(ClosestPlayer.Transform.Position);

                    // The sidestep is perpendicular to both the line to the player and the
                    // player's direction from the world origin. For example, with the harvester at
                    // (0,10,0) and the player at (10,0,0), the two directions are (0.707,-0.707,0)
                    // and (1,0,0), and the result is (0,0,1).
                    Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(dvnorm, dist));
                    Harvester.MoveDir = Harvester.DestFaceDir = cross;
                }
                // find closest obstacle
                else if ((Closest != null) && (da < Closest.Bounds.Radius * Closest.Bounds.Radius * 4))
                {
                    Vector3 dv = Closest.Transform.Position - Harvester.Transform.Position;
                    Vector3 dvnorm = gxTrig.SafeNormalize(dv);
                    // This is the same sidestep as for a player, but it uses the asteroid's larger
                    // threshold.
                    Vector3 dist = gxTrig.SafeNormalize(Closest.Transform.Position);

                    Vector3 cross = gxTrig.SafeNormalize(Vector3.Cross(dvnorm, dist));
                    Harvester.MoveDir = Harvester.DestFaceDir = cross;
                }
                else
                {                    
                    if ((Crystal != null) && (Crystal.IsDestroyed == false) && (Crystal.PickedUp == false))
                    {
                        // head towards the crystal
                        Vector3 UnitCrystalDir = gxTrig.SafeNormalize(Crystal.Transform.Position - Harvester.Transform.Position);
                        Vector3 UnitCurrentDir = gxTrig.SafeNormalize(Harvester.Velocity);
                        // The value is 1 minus the cosine of the angle between the heading and the
                        // crystal. A value of 0 means the harvester is on course and 2 means it is
                        // flying straight away. The 0.1 limit is a cosine of 0.9, about 26
                        // degrees.
                        float RadiansOff = 1f - (Vector3.Dot(UnitCrystalDir, UnitCurrentDir));
                        if (RadiansOff < 0.1f)
                        {
                            // face towards the crystal
                            Harvester.MoveDir = Harvester.DestFaceDir = UnitCrystalDir;
                        }
                        else
                        {
                            // try a different dir
                            Harvester.MoveDir = Harvester.DestFaceDir = gxTrig.SafeNormalize(
                                    (Crystal.Transform.Position - Harvester.Transform.Position) - RadiansOff * Harvester.Velocity);
                        }
                    }
                    else
                    {
                        // just idle then
                        return Harvester.FindNextAI(this);
                    }
                }
            }

            // full speed ahead
            Harvester.Thrust = 1f;

            return this;
        }
    }
}
