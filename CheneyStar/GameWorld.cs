/*
 * Holds one game world's actors and runs its spawning rules. LoadWorld builds a level from
 * GameFSM's LevelData in a fixed order: skybox, optional planet, points of interest, the
 * controllable star, then the player ship. Every addition and removal goes through AddToWorld and
 * RemoveFromWorld, which keep Player and the Enemies list in step with the actor list. The
 * spawners take elapsed time, each advance their own gxTimer, and place new enemies on the sphere
 * of radius Radius. Despawner and Destroyer thin out Enemies on a shared timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using CheneyStar;
using LanraZo;

namespace CheneyStar
{
    public class GameWorld : gxWorld
    {
        public GameMode GameMode = GameMode.Normal;
        public GameActor Player = null;
        /// <summary>
        /// Spawn distance. Harvesters, interceptors and event enemies appear at this distance from
        /// the origin, and the player starts at (0, 0, Radius). LoadWorld replaces the default 3000
        /// with LevelData.WorldRadius.
        /// </summary>
        public float Radius = 3000;
        /// <summary>
        /// The three spawn timers; ResetInvasionTimers restarts all of them at their GameData
        /// delays.
        /// </summary>
        public gxTimer HarvesterSpawnDelay = new gxTimer();
        public gxTimer InterceptorSpawnDelay = new gxTimer();
        public gxTimer GameEventSpawnDelay = new gxTimer();
        /// <summary>
        /// Constructed with a quarter second and shared by Despawner and Destroyer, so calling both
        /// in one frame advances it twice.
        /// </summary>
        public gxTimer DespawnerDelay = new gxTimer(1f / 4f);
        /// <summary>
        /// Each flag is set on the first spawn of its kind, so each detected event fires once per
        /// world until Clear resets them.
        /// </summary>
        public bool HarvesterDetected = false;
        public bool InterceptorDetected = false;
        /// <summary>
        /// Every GameActor that was Evil when it was added. Despawner and Destroyer walk it by
        /// index.
        /// </summary>
        public List<GameActor> Enemies = new List<GameActor>();
        public gxRandom Random = new gxRandom();

        public GameWorld()
        {

        }

        /// <summary>
        /// Besides the base clear, this empties the shared collision system and drops Player,
        /// Enemies and both detection flags, so the next LoadWorld fires the detected events again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            gxCollisionComponent.CollisionSystem.Clear();
            Player = null;
            Enemies.Clear();
            HarvesterDetected = false;
            InterceptorDetected = false;
        }

        public void LoadWorld(GameMode gameMode)
        {
            this.GameMode = gameMode;

            Radius = GameFSM.Singleton.LevelData.WorldRadius;
            // MaxAsteroids is copied into GameData here because SpawnAsteroid compares the
            // asteroid count against it.
            GameFSM.Singleton.GameData.MaxAsteroids = GameFSM.Singleton.LevelData.MaxAsteroids;

            gxBasicModelPiece.SpecularColor = new Color(164, 198, 255);
            gxBasicModelPiece.SpecularPower = 100f;

            // create skybox
            GameActor skybox = new Skybox(GameFSM.Singleton.LevelData.SkyMode, 
                                          GameFSM.Singleton.LevelData.DistantPlanetID,
                                          GameFSM.Singleton.LevelData.DistancePOI,
                                          GameFSM.Singleton.LevelData.StarSet,
                                          GameFSM.Singleton.LevelData.DistantPlanetRadius);
            AddToWorld(skybox);

            // create original planet
            if (GameFSM.Singleton.LevelData.PlanetID != -1)
            {
                // A centered planet sits at the origin. Otherwise it rotates and is placed at
                // RandomNormal() scaled by three times WorldRadius, a factor of 9000 for a radius
                // of 3000.
                Planet planet = new Planet(GameFSM.Singleton.LevelData.PlanetID);
                if (GameFSM.Singleton.LevelData.PlanetCentered)
                {
                    planet.Transform.Position = Vector3.Zero;
                }
                else
                {
                    planet.Rotate = true;
                    planet.Transform.Position = GameFSM.Singleton.GameWorld.Random.RandomNormal() * GameFSM.Singleton.LevelData.WorldRadius * 3f;
                }
                planet.Transform.UniScale = GameFSM.Singleton.LevelData.PlanetRadius;
                AddToWorld(planet);
            }

            // create space junk
            if (GameFSM.Singleton.LevelData.POI.Length> 0)
            {
                float minPOI = GameFSM.Singleton.LevelData.POIScaleMin;
                float maxPOI = GameFSM.Singleton.LevelData.POIScaleMax;
                // POI is matched against four names. SpaceRock draws each axis scale independently
                // from 200 to 500; MiniSpaceRock draws from the level's POIScaleMin to
                // POIScaleMax.
                for (int i=0; i<GameFSM.Singleton.LevelData.POICount; i++)
                {
                    gxActor poi = null;

                    if (GameFSM.Singleton.LevelData.POI == "SpaceRock")
                    {
                        poi = new SpaceRock();
                        poi.Transform.Scale = new Vector3(GameFSM.Singleton.GameWorld.Random.RandomFloat(200, 500),
                                                           GameFSM.Singleton.GameWorld.Random.RandomFloat(200, 500),
                                                           GameFSM.Singleton.GameWorld.Random.RandomFloat(200, 500));
                    }
                    else if (GameFSM.Singleton.LevelData.POI == "MiniSpaceRock")
                    {
                        poi = new SpaceRock();
                        poi.Transform.Scale = new Vector3(GameFSM.Singleton.GameWorld.Random.RandomFloat(minPOI, maxPOI),
                                                           GameFSM.Singleton.GameWorld.Random.RandomFloat(minPOI, maxPOI),
                                                           GameFSM.Singleton.GameWorld.Random.RandomFloat(minPOI, maxPOI));
                    }
                    else if (GameFSM.Singleton.LevelData.POI == "SpaceStation")
                    {
                        poi = new SpaceObject("SpaceStation", "Material/spacestation", "Invasion");
                    }
                    else if (GameFSM.Singleton.LevelData.POI == "Nebula")
                    {
                        poi = new gxSFXActor("Nebula");
                    }

                    // A centered POI lies along RandomNormal() at a random offset between
                    // POIOffsetMin and POIOffsetMax. Otherwise the offset is WorldRadius ×
                    // POIOffsetScale, and UniScale is then set to 3.
                    if (GameFSM.Singleton.LevelData.POICentered)
                    {
                        poi.Transform.Position = GameFSM.Singleton.GameWorld.Random.RandomNormal() * GameFSM.Singleton.GameWorld.Random.RandomFloat(GameFSM.Singleton.LevelData.POIOffsetMin, GameFSM.Singleton.LevelData.POIOffsetMax);
                    }
                    else
                    {
                        poi.Transform.Position = GameFSM.Singleton.GameWorld.Random.RandomNormal() * GameFSM.Singleton.LevelData.WorldRadius * GameFSM.Singleton.LevelData.POIOffsetScale;
                        poi.Transform.UniScale = 3f;
                    }

                    AddToWorld(poi);
                }
            }

            // create controllable star
            GameActor cheneyStar = new CheneyStar(gameMode);
            AddToWorld(cheneyStar);
            // The star's position is set after AddToWorld, whereas the player ship's position is
            // set before it is added.
            cheneyStar.Transform.Position = Random.RandomVector3();

            // create player ship
            gxGamePad gamePad = gxGamePads.Singleton[0]; // player one is always gp1
            // The ship starts on the +Z axis at distance Radius, and AddToWorld records it as
            // Player.
            GameActor playerShip = new PlayerShip(gameMode, gamePad);
            playerShip.Transform.Position = new Vector3(0, 0, Radius);
            AddToWorld(playerShip);
        }

        /// <summary>
        /// Actors are classified before the base add. A PlayerShip replaces Player, and any other
        /// GameActor that is Evil at this moment joins Enemies. All other actors only go into the
        /// base world.
        /// </summary>
        public override void AddToWorld(gxActor actor)
        {
            if (actor is PlayerShip)
            {
                Player = actor as GameActor;
            }
            else if (actor is GameActor && (actor as GameActor).Faction == Faction.Evil)
            {
                Enemies.Add(actor as GameActor);
            }

            base.AddToWorld(actor);
        }

        /// <summary>
        /// Mirrors AddToWorld, using the actor's faction at removal time, then removes the actor
        /// from the base world.
        /// </summary>
        public override void RemoveFromWorld(gxActor actor)
        {
            if (actor is PlayerShip)
            {
                Player = null;
            }
            else if (actor is GameActor && (actor as GameActor).Faction == Faction.Evil)
            {
                Enemies.Remove(actor as GameActor);
            }

            base.RemoveFromWorld(actor);
        }

        // closest finder
        private Predicate<GameActor> CachedFindPred;
        private GameActor CachedFindActor;
        private Vector3 CachedFindPos = Vector3.Zero;
        private float CachedLengthSqr = 0f;
        // This method encapsulates the common pattern of looking for the closest actor
        public GameActor FindClosest(Vector3 pos, Predicate<GameActor> pred, out float LengthSqr)
        {
            if (pred == CachedFindPred && pos == CachedFindPos && CachedFindActor != null && CachedFindActor.IsDestroyed == false)
            {
                LengthSqr = CachedLengthSqr;
                return CachedFindActor;
            }

            CachedFindActor = null;
            CachedLengthSqr = float.MaxValue;

            foreach (gxActor iterActor in ActorList)
            {
                if (iterActor is GameActor)
                {
                    GameActor thisActor = iterActor as GameActor;
                    if (pred(thisActor))
                    {
                        float userLengthSqr =  (thisActor.Transform.Position - pos).LengthSquared();
                        if (userLengthSqr < CachedLengthSqr)
                        {
                            CachedLengthSqr = userLengthSqr;
                            CachedFindActor = thisActor;
                        }
                    }
                }
            }

            LengthSqr = CachedLengthSqr;
            return CachedFindActor;
        }

        // Asteroids
        public void SpawnAsteroid(bool DriftIn)
        {
            // With DriftIn, at most one warping-in asteroid is added, and only while the count is
            // below MaxAsteroids. Otherwise idle asteroids are added until
            // Asteroid.NumAsteroidsInWorld reaches MaxAsteroids, which is the only way the loop
            // ends.
            if (DriftIn)
            {
                if (Asteroid.NumAsteroidsInWorld < GameFSM.Singleton.GameData.MaxAsteroids)
                {
                    Asteroid asteroid = new Asteroid();
                    AddToWorld(asteroid);
                    (asteroid.GameController as AsteroidController).FSM.NextState = new AsteroidAI_WarpIn(asteroid);
                }
            }
            else
            {
                while (Asteroid.NumAsteroidsInWorld < GameFSM.Singleton.GameData.MaxAsteroids)
                {
                    Asteroid asteroid = new Asteroid();
                    AddToWorld(asteroid);
                    (asteroid.GameController as AsteroidController).FSM.NextState = new AsteroidAI_Idle(asteroid);
                }
            }
        }

        // Harvesters
        public void SpawnHarvesters(float elapsed)
        {
            HarvesterSpawnDelay.Update(elapsed);

            // Below MinHarvesters, a remaining wait of more than one second is cut short. With
            // HarvesterDelay 10 and 8 s left, the timer restarts at 1; with HarvesterDelay 0.5 it
            // restarts at 0.5.
            if (Harvester.NumHarvestersInWorld < GameFSM.Singleton.GameData.MinHarvesters && HarvesterSpawnDelay.TimeLeft > 1f)
            {
                HarvesterSpawnDelay.Reset(Math.Min(GameFSM.Singleton.GameData.HarvesterDelay, 1f));
            }

            if (HarvesterSpawnDelay.Expired)
            {
                // The timer restarts at the full delay whether or not a harvester was spawned, so
                // at MaxHarvesters the next check comes one delay later.
                if (Harvester.NumHarvestersInWorld < GameFSM.Singleton.GameData.MaxHarvesters)
                {
                    if (HarvesterDetected == false)
                    {
                        gxEventSystem.Event(new gxEvent("HarvesterDetected"));
                        HarvesterDetected = true;
                    }

                    GameActor enemy = new Harvester();
                    // A random direction, normalized and scaled by Radius, puts the spawn on the
                    // world's sphere.
                    Vector3 dir = gxTrig.SafeNormalize(Random.RandomVector3());
                    dir *= Radius;
                    enemy.Transform.Position = dir;
                    AddToWorld(enemy);
                }

                HarvesterSpawnDelay.Reset(GameFSM.Singleton.GameData.HarvesterDelay);
            }
        }

        public void SpawnInterceptors(float elapsed)
        {
            // With MaxInterceptors at 0 the timer is not advanced, so it resumes where it stopped
            // if the maximum later rises.
            if (GameFSM.Singleton.GameData.MaxInterceptors > 0)
            {
                InterceptorSpawnDelay.Update(elapsed);

                if (InterceptorSpawnDelay.Expired)
                {
                    if (Interceptor.NumInterceptorsInWorld < GameFSM.Singleton.GameData.MaxInterceptors)
                    {
                        if (InterceptorDetected == false)
                        {
                            gxEventSystem.Event(new gxEvent("InterceptorDetected"));
                            InterceptorDetected = true;
                        }

                        GameActor enemy = new Interceptor();
                        Vector3 dir = gxTrig.SafeNormalize(Random.RandomVector3());
                        dir *= Radius;
                        enemy.Transform.Position = dir;
                        AddToWorld(enemy);
                    }

                    InterceptorSpawnDelay.Reset(GameFSM.Singleton.GameData.InterceptorDelay);
                }
            }
        }

        // Junk
        public void SpawnJunk(GameActor a)
        {
            // state counts the pieces to spawn. It is 1 while fewer than 10 junks exist, plus 1 on
            // heads when fewer than 9 exist. With 5 junks and heads that gives 2; with 9 junks at
            // most 1; from 10 junks on, none.
            bool flipCoin = a.GameWorld.Random.FlipCoin();
            int state = Junk.NumJunksInWorld < 10 ? 1 : 0;
            state += (flipCoin && Junk.NumJunksInWorld < 9) ? 1 : 0;
            switch (state)
            {
                case 0:
                    break;

                case 1:
                    {
                        Junk junk = new Junk();
                        junk.Transform.Position = a.Transform.Position;
                        junk.MaxVelocity = a.Velocity.Length() * 1.5f; // just faster than the asteroid
                        junk.FaceDir = junk.DestFaceDir = junk.MoveDir = a.MoveDir;
                        junk.Thrust = 1f;
                        junk.SetFacingDirection(junk.FaceDir);
                        a.GameWorld.AddToWorld(junk);
                    }
                    break;

                case 2:
                    {
                        // The two pieces split symmetrically, by plus and minus this angle, around
                        // the actor's NormalizedPos axis.
                        float angle = Random.RandomFloat(0.785f, 1.57f); // 45..90
                        Junk junk = new Junk();
                        junk.Transform.Position = a.Transform.Position;
                        junk.MaxVelocity = a.Velocity.Length() * 1.5f; // just faster than the asteroid
                        junk.FaceDir = junk.DestFaceDir = junk.MoveDir = gxTrig.RotateVector(a.MoveDir, a.NormalizedPos, angle);
                        junk.Thrust = 1f;
                        junk.SetFacingDirection(junk.FaceDir);
                        a.GameWorld.AddToWorld(junk);

                        junk = new Junk();
                        junk.Transform.Position = a.Transform.Position;
                        junk.MaxVelocity = a.Velocity.Length() * 1.5f; // just faster than the asteroid
                        junk.FaceDir = junk.DestFaceDir = junk.MoveDir = gxTrig.RotateVector(a.MoveDir, a.NormalizedPos, -angle);
                        junk.Thrust = 1f;
                        junk.SetFacingDirection(junk.FaceDir);
                        a.GameWorld.AddToWorld(junk);
                    }
                    break;
            }
        }

        // game events
        public void SpawnEvents(float elapsed)
        {
            // should we wait to start spawning?
            if (GameFSM.Singleton.GameData.MaxGameEvents > 0 && GameFSM.Singleton.GameData.GameEvents.Count < GameFSM.Singleton.GameData.MaxGameEvents)
            {
                // Returning here skips the timer update, so on these difficulties the event
                // countdown is paused rather than running while Cheney lives.
                if (GameFSM.Singleton.GameData.Difficulty < 2 && // only on easy/medium
                    GameFSM.Singleton.GameData.CheneyLives == true) // and when cheney is ok
                {
                    return;
                }

                GameEventSpawnDelay.Update(elapsed);

                if (GameEventSpawnDelay.Expired)
                {
                    // An expired timer restarts at EventDelay whether or not the chance roll
                    // succeeds. A success spawns rovers for 0 and a mite pod for 1.
                    if (Random.RollPercentChance() < GameFSM.Singleton.GameData.GameEventsChance)
                    {
                        int evt = Random.RandomInt(0, 1); // 2 event types
                        switch (evt)
                        {
                            case 0:
                                SpawnEventRovers();
                                break;

                            case 1:
                                SpawnEventMitePod();
                                break;
                        }
                    }

                    GameEventSpawnDelay.Reset(GameFSM.Singleton.GameData.EventDelay);
                }
            }
        }

        public void SpawnEventMitePod()
        {
            // Each spawn creates a new token through CreateGameEvent and passes it to the enemy it
            // places on the sphere.
            GameEventToken gameEvent = GameFSM.Singleton.GameData.CreateGameEvent();

            gxEventSystem.Event(new gxEvent("MitePodDetected"));
            GameActor enemy = new MitePod(gameEvent);
            Vector3 dir = gxTrig.SafeNormalize(Random.RandomVector3());
            dir *= Radius;
            enemy.Transform.Position = dir;
            AddToWorld(enemy);
        }

        public void SpawnEventRovers()
        {
            GameEventToken gameEvent = GameFSM.Singleton.GameData.CreateGameEvent();

            gxEventSystem.Event(new gxEvent("RoverDetected"));
            GameActor enemy = new Rover(gameEvent);
            Vector3 dir = gxTrig.SafeNormalize(Random.RandomVector3());
            dir *= Radius;
            enemy.Transform.Position = dir;
            AddToWorld(enemy);
        }

        /// <summary>
        /// Each time the shared timer expires, this scans Enemies from the front. It orders at most
        /// two Evil, AI-controlled enemies into EnemyAI_WarpOut, skipping the CheneyStar and any
        /// actor already warping out. Nothing is updated while Enemies is empty.
        /// </summary>
        public void Despawner(float elapsed)
        {
            int despawned = 0;
            if (Enemies.Count() > 0)
            {
                DespawnerDelay.Update(elapsed);
                if (DespawnerDelay.Expired)
                {
                    DespawnerDelay.Reset();

                    for (int i = 0; i < Enemies.Count(); ++i)
                    {
                        GameActor actor = Enemies[i];
                        if (actor.Faction == Faction.Evil &&
                            actor.GameController is GameAIController && 
                            !(actor is CheneyStar) && 
                            !((actor.GameController as GameAIController).FSM.State is EnemyAI_WarpOut))
                        {
                            (actor.GameController as GameAIController).FSM.NextState = new EnemyAI_WarpOut(actor);
                            despawned++;

                            if (despawned >= 2) break; // only despawn two at a time!
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each time the shared timer expires, this deals 1000 damage to the first Evil AI enemy
        /// with health left. The damage is credited to Player, which may be null, so enemies die
        /// one per expiry.
        /// </summary>
        public void Destroyer(float elapsed)
        {
            if (Enemies.Count() > 0)
            {
                DespawnerDelay.Update(elapsed);
                if (DespawnerDelay.Expired)
                {
                    DespawnerDelay.Reset();

                    for (int i = 0; i < Enemies.Count(); ++i)
                    {
                        GameActor actor = Enemies[i];
                        if (actor.Faction == Faction.Evil &&
                            actor.GameController is GameAIController && 
                            !(actor is CheneyStar) && 
                            actor.Health > 0)
                        {
                            Vector3 dummy = actor.Transform.Position;
                            actor.ApplyDamage(1000, ref dummy, Player);
                            break;  // this handles one at a time nicely
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restarts all three spawn timers at their full GameData delays.
        /// </summary>
        public void ResetInvasionTimers()
        {
            GameEventSpawnDelay.Reset(GameFSM.Singleton.GameData.EventDelay);
            InterceptorSpawnDelay.Reset(GameFSM.Singleton.GameData.InterceptorDelay);
            HarvesterSpawnDelay.Reset(GameFSM.Singleton.GameData.HarvesterDelay);
        }

        /// <summary>
        /// Unlike Despawner, this orders every Evil AI actor in ActorList, not only those in
        /// Enemies, to warp out at once, skipping only the CheneyStar. It does not check for actors
        /// already warping out.
        /// </summary>
        public void WarpOutEvil()
        {
            foreach (gxActor iterActor in ActorList)
            {
                if (iterActor is GameActor)
                {
                    GameActor thisActor = iterActor as GameActor;
                    if (thisActor.Faction == Faction.Evil && 
                        thisActor.GameController is GameAIController && 
                        !(thisActor is CheneyStar))
                    {
                        (thisActor.GameController as GameAIController).FSM.NextState = new EnemyAI_WarpOut(thisActor);
                    }
                }
            }
        }

        /// <summary>
        /// Same as WarpOutEvil, but harvesters are left in place.
        /// </summary>
        public void WarpOutEvilNonHarvesters()
        {
            foreach (gxActor iterActor in ActorList)
            {
                if (iterActor is GameActor)
                {
                    GameActor thisActor = iterActor as GameActor;
                    if (thisActor.Faction == Faction.Evil &&
                        thisActor.GameController is GameAIController &&
                        !(thisActor is CheneyStar) &&
                        !(thisActor is Harvester))
                    {
                        (thisActor.GameController as GameAIController).FSM.NextState = new EnemyAI_WarpOut(thisActor);
                    }
                }
            }
        }
    }
}
