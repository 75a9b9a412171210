/*
 * Runs a self-contained shooter minigame as a UI screen. The player figure moves inside a clamped
 * box and fires rightward at enemies that spawn at the right edge and travel left, while a
 * timer-driven stage machine scripts the run: an opening wave, a harder invasion, a near-death red
 * tint, then a closing chase by a large boss sprite. OnEnterScreen builds the attached UI pieces
 * and loads textures. OnUpdate advances all simulation with time scaled by fSpeedFactor, and
 * OnEndDraw draws bullets, particles and enemies with SpriteBatch after the base draw. Bullets,
 * enemies and both particle lists are queues that each update drains and refills with only the
 * survivors, and score, combo, boss health and stage flags are fields shared by the update and
 * draw passes. The run ends by switching to the title screen, either on the extra button labelled
 * by the Y hint or when the game-over timer expires after the player is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Color = Microsoft.Xna.Framework.Color;

namespace CheneyStar
{
    /// <summary>
    /// Derives from ExtrasScreen. OnUpdate hands off to base.OnUpdate at its end, or early while
    /// the guide overlay is open, and OnEndDraw draws its own sprites only after base.OnEndDraw has
    /// run.
    /// </summary>
    public class FENTARO_Game : ExtrasScreen
    {
        /// <summary>
        /// Stages of the scripted run, in the order OnUpdate steps through them with
        /// iCheneyStage++. The switch depends on this declaration order, so inserting or reordering
        /// members changes the script. CHENEYFIGHT has no case, so the script stops there while the
        /// chase logic keeps running.
        /// </summary>
        public enum FENTAROStage
        {
            START,
            READY,
            GRINGOS,
            PREWIN,
            WIN,
            PREINVASION,
            INVASION,
            NEARDEATH,
            NOSEVA,
            STOPINVASION,
            CHENEY,
            CHENEYTALK,
            CHENEYFIGHT
        };

        /// <summary>
        /// Animated player sprite. Its rectangle is copied from AraliaPos on every update, and its
        /// Visible flag is cleared together with bVisible when the player is caught.
        /// </summary>
        private UIAnimationImage Aralia;
        private UIImage Bkg;
        private UIText ScoreText;
        private UIImage ImageMessage;
        /// <summary>
        /// Cheney is the boss sprite positioned from CheneyPos. Chevez is a large image that
        /// destroys any enemy its rectangle touches for as long as it is visible.
        /// </summary>
        private UIImage Cheney, Chevez, Clodo;
        /// <summary>
        /// Message carries the centred banners driven by ShowMessage and UpdateMessage.
        /// ComboMessage shows the current combo text and fades to transparent when the combo is
        /// lost.
        /// </summary>
        private UIText Message, ComboMessage;
        /// <summary>
        /// Scrolling background with a horizontal velocity of -1.5. It stays hidden until the
        /// NOSEVA stage turns it on.
        /// </summary>
        private UIScrollerImage ScrollerBkg;


        /// <summary>
        /// Player position, clamped to X 100..400 and Y 350..600 on every update. It is the origin
        /// for bullets and muzzle flashes and the point used for contact tests.
        /// </summary>
        private Vector2 AraliaPos;
        /// <summary>
        /// Centre of the boss. The sprite rectangle is drawn 256 left of it and 356 above it, and
        /// CollisionWithCheney tests against this point.
        /// </summary>
        private Vector2 CheneyPos;
        /// <summary>
        /// Added to AraliaPos to get each bullet's spawn point. It is doubled for the muzzle-flash
        /// position in powered mode.
        /// </summary>
        private Vector2 GunOffset = new Vector2(100, -43);
        /// <summary>
        /// Which banner kind is showing: -1 none, 0 text, 1 image. UpdateMessage only ticks
        /// MessageTimer while this is not -1.
        /// </summary>
        private int iMessageType = -1;
        private gxTimer MessageTimer = new gxTimer(0);
        /// <summary>
        /// When this expires, the stage switch in OnUpdate runs, and most cases reset it to the
        /// length of the stage they enter. OnEnterScreen resets it to 0 so START runs on the first
        /// update.
        /// </summary>
        private gxTimer GameTimer = new gxTimer(10);
        /// <summary>
        /// Shot cooldown, reset to 0.1 on each shot, which allows at most ten shots per scaled
        /// second.
        /// </summary>
        private gxTimer BulletTimer = new gxTimer();
        /// <summary>
        /// While running, the player cannot move or shoot and plays Hit or Cower. It also throttles
        /// the contact sound, the tint step and the combo reset to once per 0.25 scaled seconds.
        /// </summary>
        private gxTimer HitTimer = new gxTimer();
        /// <summary>
        /// Time until the next enemy spawn. It is reset to fSpawnRate after each spawn.
        /// </summary>
        private gxTimer EnemyTimer = new gxTimer(5.0f);
        /// <summary>
        /// Spacing between blood bursts while the player bleeds after being caught.
        /// </summary>
        private gxTimer BloodTimer = new gxTimer(0.0f);
        /// <summary>
        /// Starts counting only after the player is caught, and only while Cheney is not talking.
        /// Once it expires, the next update switches to the title screen.
        /// </summary>
        private gxTimer GameOverTimer = new gxTimer(0.25f);
        /// <summary>
        /// Limits how long blood keeps spraying after the player is caught.
        /// </summary>
        private gxTimer BleedTimer = new gxTimer(1);
        /// <summary>
        /// While running, Cheney moves right instead of chasing. Each boss defeat sets it to 2.
        /// </summary>
        private gxTimer RetreatTimer = new gxTimer(0);

        private Texture2D BulletTexture;
        private Texture2D MuzzleFlashTexture;
        private Texture2D BloodTexture;
        private Texture2D HitTexture;
        private Texture2D CloudTexture;
        private Texture2D BushTexture;
        private Texture2D BodyPart01Texture,
            BodyPart02Texture,
            BodyPart03Texture,
            Explosion;
        private Texture2D Harvester;
        private Texture2D Dollar;

        /// <summary>
        /// Bullet positions. Each update moves them right by 1000 units per scaled second, and a
        /// bullet is removed at the right screen edge or when it hits something.
        /// </summary>
        private Queue<Vector2> Bullets = new Queue<Vector2>();
        /// <summary>
        /// Enemies stored by value. Because Actor is a struct, a change to a dequeued enemy is kept
        /// only if that modified copy is enqueued again.
        /// </summary>
        private Queue<Actor> Enemies1 = new Queue<Actor>();
        /// <summary>
        /// Blood particles are drawn in the alpha-blended pass together with the enemies. Blood2
        /// particles are drawn in a later additive pass that handles only types 0 to 2.
        /// </summary>
        private Queue<Particle> Blood = new Queue<Particle>();
        private Queue<Particle> Blood2 = new Queue<Particle>();

        /// <summary>
        /// Enemy record. Its collision box spans Pos minus HalfDim to Pos plus HalfDim on each
        /// axis, so Pos is the box centre for every test in this struct.
        /// </summary>
        public struct Actor
        {
            /// <summary>
            /// Chooses whether hits and deaths spray blood (particle types 0 and 2) or explosions
            /// (type 6). Both spawn branches set it to true.
            /// </summary>
            public bool Blood;
            /// <summary>
            /// Selects the sprite and stats: type 0 has 2 health and a 32 half size, type 1 has 7
            /// health and a 200 by 80 half size, and type 2 is the invasion enemy with 10 health.
            /// </summary>
            public int iType;
            public int iHealth;
            public Vector2 Pos;
            public Vector2 HalfDim;
            public Vector2 Vel;

            /// <summary>
            /// Tests the enemy box against a 48 by 48 box centred on the bullet position by
            /// intersecting the two boxes' intervals on each axis.
            /// </summary>
            public bool CollisionWithBullet(bool bYesWeCan, Vector2 pos)
            {
                // The overlap region is the smaller right edge against the larger left edge, and
                // likewise for bottom and top. If the intervals are disjoint, the region's right
                // ends up left of its left.
                float fRight = Math.Min(Pos.X + HalfDim.X, pos.X + 24);
                float fLeft = Math.Max(Pos.X - HalfDim.X, pos.X - 24);
                float fBottom = Math.Min(Pos.Y + HalfDim.Y, pos.Y + 24);
                float fTop = Math.Max(Pos.Y - HalfDim.Y, pos.Y - 24);

                if (bYesWeCan)
                {
                    fRight *= 2;
                    fLeft *= 2;
                    fBottom *= 2;
                    fTop *= 2;
                }

                // Only strict inequality rejects, so boxes that share an edge count as a hit.
                // Example: an enemy at X 500 with half width 32 spans 468..532. A bullet at 440
                // spans 416..464, giving right 464 < left 468, so it misses. A bullet at 450 spans
                // 426..474, giving right 474 ≥ 468, so it hits.
                if ((fRight < fLeft) || (fBottom < fTop))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Same interval test against the player's box. That box runs from 60 left of pos to 58
            /// right of it, and 60 above and below, so it is 118 wide and 120 tall.
            /// </summary>
            public bool CollisionWithAralia(Vector2 pos)
            {
                float fRight = Math.Min(Pos.X + HalfDim.X, pos.X + 58);
                float fLeft = Math.Max(Pos.X - HalfDim.X, pos.X - 60);
                float fBottom = Math.Min(Pos.Y + HalfDim.Y, pos.Y + 60);
                float fTop = Math.Max(Pos.Y - HalfDim.Y, pos.Y - 60);

                if ((fRight < fLeft) || (fBottom < fTop))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Static because it only needs the two positions. It compares a 48 by 48 bullet box
            /// with Cheney's box, which runs from 60 left to 58 right and 110 above and below
            /// CheneyPos.
            /// </summary>
            public static bool CollisionWithCheney(Vector2 pos, Vector2 cheney)
            {
                float fRight = Math.Min(pos.X + 24, cheney.X + 58);
                float fLeft = Math.Max(pos.X - 24, cheney.X - 60);
                float fBottom = Math.Min(pos.Y + 24, cheney.Y + 110);
                float fTop = Math.Max(pos.Y - 24, cheney.Y - 110);

                if ((fRight < fLeft) || (fBottom < fTop))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// A reference type, so updating a dequeued particle changes the same object that goes back
        /// into the queue. life counts down in scaled seconds, and the particle is dropped once it
        /// reaches zero.
        /// </summary>
        public class Particle
        {
            /// <summary>
            /// Draw code for the Blood queue: 0 blood sprite, 1 hit fireball, 2 red-tinted cloud, 3
            /// to 5 body parts, 6 large explosion, 7 smaller dark-grey explosion.
            /// </summary>
            public int type;
            public Vector2 pos;
            public Vector2 vel;
            public float life;
        }

        /// <summary>
        /// Player animation modes. OnUpdate picks one per frame and calls PlayAnim only when it
        /// differs from AraliaAnimMode, so a looping animation is not restarted every frame.
        /// </summary>
        public enum AnimMode
        {
            Idle,
            Walk,
            Hit,
            Cower,
        }

        /// <summary>
        /// Cleared when Cheney catches the player. After that, spawning, shooting, movement and
        /// enemy contact all stop, and the death effects are not repeated.
        /// </summary>
        private bool bVisible = true;
        private gxRandom Rand = new gxRandom();
        /// <summary>
        /// Score multiplier. It starts at 1, rises by one per destroyed enemy, and drops to 0 on
        /// enemy contact, so hits and kills score nothing until the next kill raises it again.
        /// </summary>
        private int ComboBonus = 1;
        /// <summary>
        /// Hits Cheney takes before a defeat. After each defeat it is refilled from
        /// CheneyHealthMax, which then grows by one.
        /// </summary>
        private int CheneyHealth = 20;
        private int CheneyHealthMax = 20;
        /// <summary>
        /// Size factor for the powered-mode bullet and muzzle-flash sprites.
        /// </summary>
        private int iUpgradeScale = 4;
        /// <summary>
        /// Green and blue value of the background tint. Each throttled contact during NEARDEATH
        /// lowers it by 15, so it reaches 0 after 17 contacts (255 / 15), and the stage advances at
        /// 0.
        /// </summary>
        private int iColor = 255;
        /// <summary>
        /// Multiplier on stage lengths. GRINGOS lasts 10 × 3 = 30 scaled seconds, and INVASION and
        /// STOPINVASION last 5 × 3 = 15.
        /// </summary>
        private float fSeqLen = 3;
        /// <summary>
        /// Multiplies elapsedTime at the top of OnUpdate, so movement, timers and particles all run
        /// 1.5 times faster than the frame time passed in.
        /// </summary>
        private float fSpeedFactor = 1.5f;
        /// <summary>
        /// Seconds between spawns. Each boss defeat lowers it by 0.05, down to a floor of 0.1,
        /// which it reaches after eight defeats.
        /// </summary>
        private float fSpawnRate = 0.5f;

        /// <summary>
        /// The mode last passed to PlayAnim, compared with the mode chosen for the current frame.
        /// </summary>
        private AnimMode AraliaAnimMode = AnimMode.Idle;

        /// <summary>
        /// Set only on an update that fired a bullet. OnEndDraw draws the muzzle flash only when it
        /// is set.
        /// </summary>
        private bool bShooting;

        /// <summary>
        /// Current stage of the script. It is advanced only by the GameTimer switch in OnUpdate.
        /// </summary>
        FENTAROStage iCheneyStage = FENTAROStage.START;

        /// <summary>
        /// Picks the Cower animation instead of Hit while HitTimer runs. Scripted stages set it,
        /// and it is cleared as soon as control returns.
        /// </summary>
        private bool bCowerHit = false;
        private bool bCowered = false;
        private bool bSpawnEnemies;
        /// <summary>
        /// Turns on Cheney's bullet hits, chase movement and catch check. It is set once CHENEYTALK
        /// sees Cheney stop talking.
        /// </summary>
        private bool bCheneyActive;
        /// <summary>
        /// Powered mode, set in NOSEVA. Bullets deal 5 damage instead of 1, are drawn larger, and
        /// play the laser cue.
        /// </summary>
        private bool bYesWeCan;
        /// <summary>
        /// Makes spawns the 10-health type-2 enemy. It is set in INVASION and never cleared in this
        /// class.
        /// </summary>
        private bool bSpawnHard;
        private int Score;

        // Ctor
        public FENTARO_Game()
            : base()
        {
        }

        /// <summary>
        /// Creates and attaches every UI element, loads the sprite textures used by OnEndDraw from
        /// the shared content manager, and resets GameTimer so the first update enters the script.
        /// </summary>
        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            // BKG
            Bkg = new UIImage("UI\\Textures\\FENTARO\\ui_fentaro_bkg2", UIComponent.ScreenResolution);
            // Starts black with white as its DestColor target, the same Color/DestColor pairing
            // this class uses elsewhere to fade elements in and out.
            Bkg.Color = Color.Black;
            Bkg.DestColor = Color.White;
            Attach(Bkg);

            // Hidden until the NOSEVA stage makes it visible.
            ScrollerBkg = new UIScrollerImage("UI\\Textures\\FENTARO\\scroll_bkg", ScreenResolution, new Vector2(-1.5f, 0));
            ScrollerBkg.Visible = false;
            Attach(ScrollerBkg);
            
            // Chevez Hed
            Chevez = new UIImage("UI\\Textures\\FENTARO\\chevez", new Rectangle(0, ScreenResolution.Height - 1024, 512, 1024));
            // Anchored to the bottom-left corner at 512 by 1024, starting black with a white
            // target. It is hidden until NOSEVA and only destroys enemies while visible.
            Chevez.Color = Color.Black;
            Chevez.DestColor = Color.White;
            Chevez.Visible = false;
            Attach(Chevez);

            // Score
            ScoreText = new UIText("00000000", "UI\\Fonts\\FENTARO_Digits", UIComponent.ScreenSafeArea);
            ScoreText.DrawShadow = true;
            Attach(ScoreText);

            // Cheney
            CheneyPos.Y = ScreenResolution.Height >> 1;
            // Starts 512 units past the right edge, so once the chase begins Cheney walks in from
            // off screen.
            CheneyPos.X = ScreenResolution.Width + 512;
            Cheney = new UIImage("UI\\Textures\\FENTARO\\Cheney", new Rectangle((int)CheneyPos.X, (int)CheneyPos.Y, 512, 512));
            Attach(Cheney);

            // Message
            Message = new UIText("", "UI\\Fonts\\FENTARO_Font",
                new Rectangle(ScreenCenter.X, 150, ScreenResolution.Width, 200),
                UIText.Alignment.Center);
            // Fully transparent until ShowMessage gives it a white target.
            Message.Color = new Color(0, 0, 0, 0);
            Message.DrawShadow = true;
            Attach(Message);

            // Placed near the right side of the safe area with a white shadow. It stays
            // transparent until the first kill sets its DestColor to red.
            ComboMessage = new UIText("", "UI\\Fonts\\FENTARO_Font2",
                new Rectangle(ScreenSafeArea.X + ScreenSafeArea.Width - 150, 100, ScreenResolution.Width, 200),
                UIText.Alignment.Center);
            ComboMessage.Color = new Color(0, 0, 0, 0);
            ComboMessage.DrawShadow = true;
            ComboMessage.ShadowColor = Color.White;
            Attach(ComboMessage);

            // Placeholder image and size. ShowImageMessage swaps in the real texture and rectangle
            // before it is first shown.
            ImageMessage = new UIImage("UI\\Textures\\FENTARO\\chevez", new Rectangle(0, 0, 100, 100));
            ImageMessage.Visible = false;
            Attach(ImageMessage);

            // Add Y button hint
            HintText Hint = new HintText();
            // Only the hint label depends on FromExtrasMenu. In both cases the button leads to the
            // title screen in OnUpdate.
            if (FromExtrasMenu)
            {
                Hint.AddHint(HintType.YButton, "Exit");
            }
            else
            {
                Hint.AddHint(HintType.YButton, "Skip");
            }
            Attach(Hint);

            // Setup Aralia
            AraliaPos = new Vector2(200, 500);

            // This rectangle is overwritten from AraliaPos on every update, with its width forced
            // to 220.
            Aralia = new UIAnimationImage(new Rectangle(200, 500, 256, 256));
            Aralia.AddAnimation("Idle", "UI/Textures/FENTARO/Aralia_Idle", 1.0f, true);
            Aralia.AddAnimation("Walk", "UI/Textures/FENTARO/Aralia_Walk", 0.15f, true);
            Aralia.AddAnimation("Hit", "UI/Textures/FENTARO/Aralia_Hit", 19.0f, false);
            Aralia.AddAnimation("Cower", "UI/Textures/FENTARO/Aralia_Cower", 100.0f, true);
            Aralia.PlayAnim("Idle", false);
            Attach(Aralia);

            // Load Textures
            ContentManager Content = gxContentManager.GetSingleton();
            // Textures drawn directly in OnEndDraw. They are not attached UI elements.
            BulletTexture = Content.Load<Texture2D>("textures/sprites/bolt2");
            MuzzleFlashTexture = Content.Load<Texture2D>("textures/sprites/muzzflash");
            BloodTexture = Content.Load<Texture2D>("UI/Textures/FENTARO/blood_meat");
            HitTexture = Content.Load<Texture2D>("textures/sprites/explosion_fireball");
            CloudTexture = Content.Load<Texture2D>("UI/Textures/FENTARO/blood");
            BushTexture = Content.Load<Texture2D>("UI/Textures/FENTARO/bush");
            BodyPart01Texture = Content.Load<Texture2D>("UI/Textures/FENTARO/bodypart01");
            BodyPart02Texture = Content.Load<Texture2D>("UI/Textures/FENTARO/bodypart02");
            BodyPart03Texture = Content.Load<Texture2D>("UI/Textures/FENTARO/bodypart03");
            Explosion = Content.Load<Texture2D>("UI/Textures/FENTARO/explosion");
            Harvester = Content.Load<Texture2D>("Textures/Sprites/harvester");
            // The field named Dollar holds this texture and is used to draw type-1 enemies.
            Dollar = Content.Load<Texture2D>("UI/Textures/FENTARO/jeep");

            // A zero-length reset leaves GameTimer expired, so the first update immediately runs
            // the START case.
            GameTimer.Reset(0);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            // Raises the voice-stop event before the base exit runs. This screen requests its
            // Cheney voice lines through events as well.
            gxEventSystem.Event(new gxEvent("ForceStopVoices"));
            base.OnExitScreen(nextScreen);
        }

        /// <summary>
        /// Adds a Blood particle moving in a random direction scaled to 100 units per scaled
        /// second, with one scaled second of life.
        /// </summary>
        public void MakeParticle(int type, Vector2 pos)
        {
            Particle p = new Particle();
            p.type = type;
            p.pos = pos;
            p.vel = Rand.RandomNormalVector2() * 100;
            p.life = 1;

            Blood.Enqueue(p);
        }

        /// <summary>
        /// Adds a stationary Blood particle that lasts half a scaled second. It is used for the
        /// type-6 explosion under a type-1 enemy.
        /// </summary>
        public void MakeParticleNoVel(int type, Vector2 pos)
        {
            Particle p = new Particle();
            p.type = type;
            p.pos = pos;
            p.vel = Vector2.Zero;
            p.life = 0.5f;

            Blood.Enqueue(p);
        }

        /// <summary>
        /// Same as MakeParticle, except the particle goes into Blood2 for the additive pass.
        /// </summary>
        public void MakeParticle2(int type, Vector2 pos)
        {
            Particle p = new Particle();
            p.type = type;
            p.pos = pos;
            p.vel = Rand.RandomNormalVector2() * 100;
            p.life = 1;

            Blood2.Enqueue(p);
        }

        /// <summary>
        /// One frame, in order: exit check, time scaling, banner fade, timers, bullets, enemies
        /// with their hits, contacts and scoring, bullet hits on Cheney, particles, spawning,
        /// player input, stage script, player clamp, animation choice, chase. A bullet fired this
        /// frame is enqueued after the collision passes, so it is first tested on the next frame,
        /// after it has moved.
        /// </summary>
        public override void OnUpdate(float elapsedTime)
        {
            // While the system guide overlay is open, the game logic is frozen but the base screen
            // still updates.
            if (Guide.IsVisible)
            {
                base.OnUpdate(elapsedTime);
                return;
            }

            // Y - Button
            if (ExtraButton1Pressed || GameOverTimer.Expired)
            {
                // The switch does not return, so the rest of this frame still runs.
                UIScreenStack.Singleton.SetScreen(new TitleScreen());
            }

            elapsedTime *= fSpeedFactor;

            // Message Transition
            UpdateMessage(elapsedTime);
            
            // The remaining timers are updated further down and only in specific branches:
            // RetreatTimer while chasing, and BleedTimer, BloodTimer and GameOverTimer after the
            // catch.
            BulletTimer.Update(elapsedTime);
            HitTimer.Update(elapsedTime);
            EnemyTimer.Update(elapsedTime);
            GameTimer.Update(elapsedTime);

            // Clearing the flag keeps the muzzle flash to firing frames. The animation mode
            // defaults to Idle unless movement or a hit lock changes it below.
            bShooting = false;
            // Set Animation Mode for the current cycle.
            AnimMode AnimMode = AnimMode.Idle;

            // Step per frame is 1000 × scaled dt. Example: a 1/60 second frame becomes 0.025 after
            // the 1.5 factor, so a bullet moves 25 units.
            Vector2 TestVec = new Vector2(1000 * elapsedTime, 0);
            // Each dequeued bullet is moved and enqueued again only while it is still left of the
            // right screen edge.
            for (int i = 0; i < Bullets.Count; ++i)
            {
                Vector2 b = Bullets.Dequeue();
                b += TestVec;
                if (b.X < ScreenResolution.Width)
                {
                    Bullets.Enqueue(b);
                }
            }

            // Each enemy is dequeued as a copy, moved, tested against bullets, Chevez and the
            // player, and enqueued again only in the survival branch.
            for (int i = 0; i < Enemies1.Count; ++i)
            {
                Actor Enemy = Enemies1.Dequeue();
                Enemy.Pos += Enemy.Vel * elapsedTime;

                // Bounces between Y 200 and 710. The velocity flips only while the enemy is moving
                // outward, so an enemy already past a limit does not flip back and forth on every
                // frame.
                if ((Enemy.Pos.Y < 200 && Enemy.Vel.Y < 0) ||
                    (Enemy.Pos.Y > 710 && Enemy.Vel.Y > 0))
                {
                    Enemy.Vel.Y = -Enemy.Vel.Y;
                }

                bool bKilled = false;
                // A hitting bullet is not enqueued again, so it is consumed, and the break limits
                // each enemy to one bullet hit per update.
                for (int j = 0; j < Bullets.Count; ++j)
                {
                    Vector2 b = Bullets.Dequeue();
                    if (Enemy.CollisionWithBullet(bYesWeCan, b))
                    {
                        bKilled = true;
                        break;
                    }
                    else
                        Bullets.Enqueue(b);

                }

                // While visible, Chevez destroys any enemy it overlaps, and it is hidden once its
                // rectangle has moved past the right edge.
                if (!bKilled && Chevez.Visible)
                {
                    if (Chevez.Rectangle.X > ScreenResolution.Width)
                    {
                        Chevez.Visible = false;
                    }
                    // This rectangle takes Pos as its corner and 2 × HalfDim as its size.
                    if (Chevez.Rectangle.Intersects(new Rectangle((int)Enemy.Pos.X, (int)Enemy.Pos.Y, (int)(Enemy.HalfDim.X * 2), (int)(Enemy.HalfDim.Y * 2))))
                    {
                        bKilled = true;
                    }
                }

                // A hit sprays particles, deals damage and adds score, but does not remove the
                // enemy. Removal is decided below from its health.
                if (bKilled)
                {
                    if (Enemy.Blood == true)
                    {
                        MakeParticle(2, Enemy.Pos);
                        MakeParticle(2, Enemy.Pos);
                        MakeParticle(2, Enemy.Pos);
                        MakeParticle(2, Enemy.Pos);
                    }
                    else
                    {
                        MakeParticle(6, Enemy.Pos);
                        MakeParticle(6, Enemy.Pos);
                        MakeParticle(6, Enemy.Pos);
                        MakeParticle(6, Enemy.Pos);
                    }

                    bKilled = true;
                    if (bYesWeCan)
                    {
                        Enemy.iHealth -= 5;
                    }
                    else
                    {
                        Enemy.iHealth -= 1;
                    }

                    // Example: with ComboBonus 3 a hit adds 30. Right after a contact ComboBonus
                    // is 0, so a hit adds nothing.
                    Score += 10 * ComboBonus;
                    ScoreText.Text = string.Format("{0:D08}", Score);
                }

                // On contact the enemy is dropped, because the enqueue that keeps it alive is only
                // in the else branch. The player's effects inside are throttled by HitTimer.
                if (bVisible && Enemy.CollisionWithAralia(AraliaPos))
                {
                    MakeParticle(0, AraliaPos);
                    MakeParticle(2, AraliaPos);
                    MakeParticle(0, Enemy.Pos);
                    MakeParticle(2, Enemy.Pos);
                    MakeParticle(0, Enemy.Pos);
                    MakeParticle(2, Enemy.Pos);
                    
                    // Type-1 enemies add a stationary explosion and three smaller dark explosions.
                    if (Enemy.iType == 1)
                    {
                        MakeParticleNoVel(6, Enemy.Pos);
                        MakeParticle(7, Enemy.Pos);
                        MakeParticle(7, Enemy.Pos);
                        MakeParticle(7, Enemy.Pos);
                    }

                    // Resetting HitTimer also locks the player's controls for 0.25 scaled seconds,
                    // because the control block below requires HitTimer to have expired.
                    if (HitTimer.Expired)
                    {
                        HitTimer.Reset(0.25f);
                        gxSound.PlayCue("SFX_FENTARO_Hit");

                        // During NEARDEATH each throttled contact deepens the red tint: 255, 240,
                        // 225 and so on down to 0. Color and DestColor are set together, so the
                        // change is immediate rather than a fade.
                        if (iCheneyStage == FENTAROStage.NEARDEATH)
                        {
                            iColor -= 15;
                            if (iColor < 0) iColor = 0;
                            Bkg.Color = Bkg.DestColor = new Color(255, (byte)iColor, (byte)iColor);
                        }

                        // Losing the combo sets it to 0 and fades the combo text out.
                        if (ComboBonus > 0)
                        {
                            ComboBonus = 0;
                            ComboMessage.DestColor = new Color(0, 0, 0, 0);
                        }
                    }

                }
                else
                {
                    // An enemy survives only while it is still on screen and has health left.
                    if (Enemy.Pos.X > 0 && Enemy.iHealth > 0)
                    {
                        Enemies1.Enqueue(Enemy);
                    }
                    else
                    {
                        // Reaching here with X > 0 means health is at or below zero, so the enemy
                        // was destroyed on screen. An enemy that has left the left edge is dropped
                        // with no effect and no penalty.
                        if (Enemy.Pos.X > 0)
                        {
                            if (Enemy.Blood == true)
                            {
                                MakeParticle(0, Enemy.Pos);
                                MakeParticle(2, Enemy.Pos);
                                MakeParticle(0, Enemy.Pos);
                                MakeParticle(2, Enemy.Pos);
                                MakeParticle(0, Enemy.Pos);
                                MakeParticle(2, Enemy.Pos);

                                if (Enemy.iType == 1)
                                {
                                    MakeParticleNoVel(6, Enemy.Pos);
                                    MakeParticle(7, Enemy.Pos);
                                    MakeParticle(7, Enemy.Pos);
                                    MakeParticle(7, Enemy.Pos);
                                }
                            }
                            else
                            {
                                MakeParticle(6, Enemy.Pos);
                                MakeParticle(6, Enemy.Pos);
                                MakeParticle(6, Enemy.Pos);
                                MakeParticle(6, Enemy.Pos);
                            }

                            // A destruction scores 100 × ComboBonus and then raises the combo.
                            // Example: at combo 1 it scores 100 and the text becomes "COMBO x2".
                            // The text becomes ULTRA from 11 and MONSTER from 31.
                            if (Enemy.iHealth <= 0)
                            {
                                Score += 100 * ComboBonus;
                                ScoreText.Text = string.Format("{0:D08}", Score);
                                gxSound.PlayCue("MediumExplosion02");
                                ComboBonus++;
                                ComboMessage.DestColor = Color.Red;

                                if (ComboBonus > 30)
                                {
                                    ComboMessage.Text = string.Format("MONSTER COMBO x{0:D}", ComboBonus);
                                }
                                else if (ComboBonus > 10)
                                {
                                    ComboMessage.Text = string.Format("ULTRA COMBO x{0:D}", ComboBonus);
                                }
                                else
                                {
                                    ComboMessage.Text = string.Format("COMBO x{0:D}", ComboBonus);
                                }
                            }
                        }
                    }
                }
            }

            // Bullets only hit Cheney once he is active. A hitting bullet is consumed and the rest
            // are enqueued again.
            if (bCheneyActive)
            {
                for (int i = 0; i < Bullets.Count; ++i)
                {
                    Vector2 b = Bullets.Dequeue();
                    if (Actor.CollisionWithCheney(b, CheneyPos))
                    {
                        MakeParticle(2, b);
                        CheneyHealth--;
                        if (CheneyHealth <= 0)
                        {
                            // Defeat refills health from the old maximum and then raises the
                            // maximum. So the first defeat takes 20 hits, the next also takes 20,
                            // then 21, then 22.
                            CheneyHealth = CheneyHealthMax;
                            CheneyHealthMax++;
                            // Enemies spawn faster after each defeat: 0.5, 0.45, and so on down to
                            // the 0.1 floor.
                            fSpawnRate -= 0.05f;
                            if (fSpawnRate < 0.1f) fSpawnRate = 0.1f;
                            // Sends Cheney right for 2 scaled seconds and raises the defeat event.
                            RetreatTimer.Reset(2);
                            gxEventSystem.Event(new gxEvent("CheneyFENTARO"));
                        }
                    }
                    else
                        Bullets.Enqueue(b);
                }
            }

            // Each particle loses scaled dt of life. If any life remains, it is moved by its
            // velocity and enqueued again, otherwise it is left out of the queue.
            for (int i = 0; i < Blood.Count; ++i)
            {
                Particle p = Blood.Dequeue();
                p.life -= elapsedTime;

                if (p.life <= 0)
                {
                    // Remove
                }
                else
                {
                    p.pos += p.vel * elapsedTime;
                    Blood.Enqueue(p);
                }
            }
            
            for (int i = 0; i < Blood2.Count; ++i)
            {
                Particle p = Blood2.Dequeue();
                p.life -= elapsedTime;

                if (p.life <= 0)
                {
                    // Remove
                }
                else
                {
                    p.pos += p.vel * elapsedTime;
                    Blood2.Enqueue(p);
                }
            }

            // Spawning needs the stage flag, a visible player and an expired EnemyTimer, and
            // creates one enemy per expiry.
            if (bSpawnEnemies)
            {
                if (bVisible && EnemyTimer.Expired == true)
                {
                    Actor Enemy;

                    // X is forced to the screen width so every enemy enters at the right edge.
                    // Only the random Y value is used, and it is scaled per branch below.
                    Enemy.Pos = Rand.RandomVector2(Vector2.Zero, Vector2.One);
                    Enemy.Pos.X = ScreenResolution.Width;
                    Enemy.HalfDim = Vector2.Zero;

                    // Invasion enemy: the random Y is scaled by 350 and offset by 250, so a value
                    // from 0 to 1 places it between 250 and 600.
                    if (bSpawnHard == true)
                    {
                        Enemy.iType = 2;
                        Enemy.iHealth = 10;
                        Enemy.Blood = true;
                        Enemy.Pos.Y = Enemy.Pos.Y * (350);
                        Enemy.Pos.Y = Enemy.Pos.Y + 250;
                        Enemy.HalfDim.X = 32;
                        Enemy.HalfDim.Y = 32;

                        // When the roll is under 20, the enemy also gets a random vertical speed
                        // between -200 and 200, which the bounce check above keeps within the
                        // screen band.
                        if (Rand.RollPercentChance() < 20)
                        {
                            Enemy.Vel = new Vector2(-400, Rand.RandomFloat(-200, 200));
                        }
                        else
                        {
                            Enemy.Vel = new Vector2(-400, 0);
                        }
                    }
                    else
                    {
                        Enemy.Blood = true;
                        // Normal enemies use a Y band of 350 to 600. The switch gives type 1 its
                        // higher health and large box, while type 0 keeps the defaults set above.
                        Enemy.iType = Rand.Next(2);
                        Enemy.iHealth = 2;
                        Enemy.Pos.Y = Enemy.Pos.Y * (250);
                        Enemy.Pos.Y = Enemy.Pos.Y + 350;
                        Enemy.HalfDim.X = 32;
                        Enemy.HalfDim.Y = 32;
                        Enemy.Vel = new Vector2(-400, 0);

                        switch (Enemy.iType)
                        {
                            case 0:
                                break;
                            case 1:
                                Enemy.iHealth = 7;
                                Enemy.HalfDim.X = 200;
                                Enemy.HalfDim.Y = 80;
                                break;
                        }
                    }

                    // Actor is a struct declared without new, so C# requires every field to be
                    // assigned in both branches before this use. Any new field must be set in both
                    // branches.
                    Enemies1.Enqueue(Enemy);
                    // The next spawn comes fSpawnRate scaled seconds later.
                    EnemyTimer.Reset(fSpawnRate);
                }
            }

            // The player can act only when no hit lock is running and they have not been caught.
            // Clearing bCowerHit makes the next lock show Hit unless a stage sets Cower again.
            if (HitTimer.Expired && bVisible)
            {
                bCowerHit = false;
                // Move around and Shoot
                // Check for Action
                if (LocalGamePad.AHeld && BulletTimer.Expired)
                {
                    // Holding A fires every 0.1 scaled seconds from the gun offset, and marks the
                    // frame for the muzzle flash.
                    BulletTimer.Reset(0.1f);
                    Bullets.Enqueue(AraliaPos + GunOffset);
                    bShooting = true;

                    if (bYesWeCan)
                    {
                        gxSound.PlayCue("SFX_Laser_01");
                    }
                    else
                    {
                        gxSound.PlayCue("SFX_Rifle");                                                     
                    }
                }
                
                        
                        // Each direction moves 200 units per scaled second and the axes add up for
                        // diagonals. Either the d-pad or a stick past 0.1 counts, and the clamp
                        // further down keeps the player inside the box.
                        if (LocalGamePad.UpHeld || LocalGamePad.LeftThumbStickY > 0.1f)
                        {
                            AnimMode = AnimMode.Walk;
                            AraliaPos.Y -= 200 * elapsedTime;
                        }

                        if (LocalGamePad.DownHeld || LocalGamePad.LeftThumbStickY < -0.1f)
                        {
                            AnimMode = AnimMode.Walk;
                            AraliaPos.Y += 200 * elapsedTime;
                        }

                        if (LocalGamePad.LeftHeld || LocalGamePad.LeftThumbStickX < -0.1f)
                        {
                            AnimMode = AnimMode.Walk;
                            AraliaPos.X -= 200 * elapsedTime;
                        }

                        if (LocalGamePad.RightHeld || LocalGamePad.LeftThumbStickX > 0.1f)
                        {
                            AnimMode = AnimMode.Walk;
                            AraliaPos.X += 200 * elapsedTime;
                        }

            }
            else
            {
                // During a lock, scripted stages show Cower and ordinary contacts show Hit.
                if (bCowerHit == true)
                {
                    AnimMode = AnimMode.Cower;
                }
                else
                {
                    AnimMode = AnimMode.Hit;
                }
            }

            // Check for Cheney's Timer
            if (GameTimer.Expired)
            {
                // Each case advances the stage and usually resets GameTimer to the length of the
                // next stage. Cases that do not reset it, START, CHENEYTALK and a waiting
                // NEARDEATH, run again on the next frame.
                switch (iCheneyStage)
                {
                    // Advances at once, so READY runs on the following frame.
                    case FENTAROStage.START:
                        {
                            iCheneyStage++;
                        }
                        break;
                    // Shows the opening banner and waits 3 scaled seconds before spawning starts.
                    case FENTAROStage.READY:
                        {
                            GameTimer.Reset(3);
                            iCheneyStage++;
                            ShowMessage("FIGHT THE GRINGOS!", 3);
                        }
                        break;
                    // Normal enemies spawn for 10 × fSeqLen = 30 scaled seconds.
                    case FENTAROStage.GRINGOS:
                        {
                            GameTimer.Reset(10.0f * fSeqLen);
                            bSpawnEnemies = true;
                            iCheneyStage++;
                        }
                        break;
                    // Stops spawning and gives the remaining enemies 3 scaled seconds.
                    case FENTAROStage.PREWIN:
                        {
                            GameTimer.Reset(3.0f);
                            bSpawnEnemies = false;
                            iCheneyStage++;
                        }
                        break;
                    // Slides the image banner in for 3 scaled seconds and waits 4.
                    case FENTAROStage.WIN:
                        {
                            GameTimer.Reset(4.0f);
                            bSpawnEnemies = false;
                            iCheneyStage++;
                            ShowImageMessage("UI/Textures/FENTARO/chavez03", new Rectangle(ScreenSafeArea.X + 400, ScreenSafeArea.Y - 50, 800, 800), 3);
                        }
                        break;
                    // Shows a short banner, locks the player in Cower for 1 scaled second, and
                    // waits 0.5.
                    case FENTAROStage.PREINVASION:
                        {
                            iCheneyStage++;
                            GameTimer.Reset(0.5f);
                            gxSound.PlayCue("SFX_FENTARO_Que");
                            ShowMessage("WHAT IS THAT!", 1);
                            HitTimer.Reset(1.0f);
                            bCowerHit = true;
                        }
                        break;
                    // Turns on invasion spawns. Spawning stays on for the rest of the run, because
                    // no later stage clears either flag.
                    case FENTAROStage.INVASION:
                        {
                            iCheneyStage++;
                            GameTimer.Reset(5 * fSeqLen);
                            bSpawnEnemies = true;
                            bSpawnHard = true;
                        }
                        break;
                    // Holds until contacts have brought iColor to 0. The break leaves GameTimer
                    // expired, so this check repeats every frame.
                    case FENTAROStage.NEARDEATH:
                        {
                            if (iColor > 0)
                                break;
                            
                            // Moves on with a 5-second cower lock, during which the NOSEVA case
                            // fires after 3 seconds.
                            iCheneyStage++;
                            GameTimer.Reset(3);
                            HitTimer.Reset(5);
                            bCowerHit = true;
                            ShowMessage("OH MY GOD!", 1);
                            gxSound.PlayCue("SFX_FENTARO_Fear");
                        }
                        break;
                    case FENTAROStage.NOSEVA:
                        {
                            // Turns on powered shots, the scroller and the visible Chevez image,
                            // which clears enemies it overlaps.
                            ShowMessage("Uh-Ah!, CHAVEZ WON'T GO!!!", 3);
                            iCheneyStage++;
                            GameTimer.Reset(3);
                            ScrollerBkg.Visible = true;
                            Chevez.Visible = true;
                            bYesWeCan = true;
                            gxSound.PlayCue("SFX_FENTARO_NoSeVa");
                        }
                        break;
                    case FENTAROStage.STOPINVASION:
                        {
                            // Sends Chevez off the right edge by setting its target rectangle. The
                            // enemy loop hides it once its X passes the screen width.
                            ShowMessage("DIE!", 1);
                            gxSound.PlayCue("SFX_FENTARO_Muerta");
                            iCheneyStage++;
                            GameTimer.Reset(5 * fSeqLen);
                            Chevez.DestRectangle = new Rectangle(ScreenResolution.Width + 32, Chevez.Rectangle.Y, Chevez.Rectangle.Width, Chevez.Rectangle.Height);
                        }
                        break;
                    // Requests two Cheney voice lines through events and waits 5 scaled seconds.
                    case FENTAROStage.CHENEY:
                        {
                            iCheneyStage++;
                            
                            // Annoucement by Cheney
                            VoiceOfCheneyStar.CheneyLine l = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt,
                                    "CHENEY_FTAUNT_FENTARO_Cant_Stop", "");
                            gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", l));

                            VoiceOfCheneyStar.CheneyLine l2 = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt,
                                    "CHENEY_ROAR_01", "");
                            gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", l2));

                            GameTimer.Reset(5.0f);
                        }
                        break;
                    // Polls every frame until Cheney stops talking, then starts the chase and the
                    // bullet hits on him.
                    case FENTAROStage.CHENEYTALK:
                        {
                            if (GameFSM.Singleton.GameData.CheneyTalking == false)
                            {
                                iCheneyStage++;
                                bCheneyActive = true;
                            }
                        }
                        break;
                }
            }

            // Keeps the player inside X 100..400 and Y 350..600, whatever the input moved them by.
            AraliaPos.X = MathHelper.Clamp(AraliaPos.X, 100, 400);
            AraliaPos.Y = MathHelper.Clamp(AraliaPos.Y, 350, 600);

            Aralia.Rectangle.X = (int)AraliaPos.X;
            Aralia.Rectangle.Y = (int)AraliaPos.Y;
            // Forces the drawn width to 220 on every update.
            Aralia.Rectangle.Width = 220;

            // Check if we need to cycle back to idle
            if (AnimMode != AraliaAnimMode)
            {
                // PlayAnim is called only on a change of mode, so looping animations run without
                // being restarted.
                AraliaAnimMode = AnimMode;

                switch (AraliaAnimMode)
                {
                    case AnimMode.Idle:
                        {
                            Aralia.PlayAnim("Idle", false);
                        }
                        break;
                    case AnimMode.Walk:
                        {
                            Aralia.PlayAnim("Walk", false);
                        }
                        break;
                    case AnimMode.Hit:
                        {
                            Aralia.PlayAnim("Hit", false);
                        }
                        break;
                    case AnimMode.Cower:
                        {
                            Aralia.PlayAnim("Cower", false);
                        }
                        break;
                }
            }

            // Chase logic. RetreatTimer only advances while Cheney is active.
            if (bCheneyActive)
            {
                RetreatTimer.Update(elapsedTime);

                // The chase target is the player. Once the player is hidden, it becomes a point
                // 128 right of and 128 below the screen centre.
                Vector2 diff = AraliaPos - CheneyPos;

                if (Aralia.Visible == false)
                    diff = new Vector2(ScreenCenter.X + 128, ScreenCenter.Y + 128) - CheneyPos;

                // Normalising and stepping by min(distance, 200 × dt) keeps Cheney from
                // overshooting the target. Retreat moves him right at four times that step: with
                // dt 0.025 that is 5 units chasing and 20 retreating.
                var lengthRaw = diff.Length();
                if (lengthRaw > 0.0f)
                {
                    diff /= lengthRaw;
                    float length = Math.Min(lengthRaw, 200.0f * elapsedTime);
                    if (RetreatTimer.Expired == true)
                    {
                        CheneyPos += diff * length;
                    }
                    else
                    {
                        CheneyPos += Vector2.UnitX * length * 4;
                    }
                }

                // Within 100 units the player is caught. bVisible makes the gore, voice lines and
                // death cue play only once.
                if (lengthRaw < 100)
                {
                    if (bVisible == true)
                    {
                        MakeParticle(3, AraliaPos);
                        MakeParticle(4, AraliaPos);
                        MakeParticle(5, AraliaPos);
                        VoiceOfCheneyStar.CheneyLine l = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt,
                            "CHENEY_LAUGH_01", "");
                        gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", l));
                        VoiceOfCheneyStar.CheneyLine l2 = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt,
                                "CHENEY_FTAUNT_Killed_FENTARO", "");
                        gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", l2));
                        VoiceOfCheneyStar.CheneyLine l3 = new VoiceOfCheneyStar.CheneyLine(VoiceOfCheneyStar.Priority.Taunt,
                                "CHENEY_FTAUNT_Because_01", "");
                        gxEventSystem.Event(new gxParamEvent("CheneyCustomLine", l3));
                        gxSound.PlayCue("SFX_FENTARO_Death");
                    }

                    Aralia.Visible = false;
                    bVisible = false;
                    // A zero reset ends any retreat, so Cheney keeps heading for the new target
                    // point.
                    RetreatTimer.Reset(0.0f);

                    // These timers only advance while the measured distance stays under 100, so
                    // after the catch the countdown waits until Cheney reaches the new target
                    // point.
                    BleedTimer.Update(elapsedTime);
                    if (GameFSM.Singleton.GameData.CheneyTalking == false)
                    {
                        GameOverTimer.Update(elapsedTime);
                    }
                    // Sprays blood every 0.1 scaled seconds until BleedTimer runs out.
                    if (!BleedTimer.Expired)
                    {
                        BloodTimer.Update(elapsedTime);
                        if (BloodTimer.Expired)
                        {
                            MakeParticle(0, AraliaPos);
                            MakeParticle(2, AraliaPos);
                            BloodTimer.Reset(0.1f);
                        }
                    }
                }
            }

            // Converts the centre to the sprite's corner: half of 512 left and up, plus another
            // 100 up.
            Cheney.Rectangle.X = (int)CheneyPos.X - (512 / 2);
            Cheney.Rectangle.Y = (int)CheneyPos.Y - (512 / 2) - 100;
            
            // Base Update
            base.OnUpdate(elapsedTime);
        }

        /// <summary>
        /// Draws in three SpriteBatch passes after the base UI: additive bullets and flash,
        /// alpha-blended Blood particles and enemies, then additive Blood2 particles.
        /// </summary>
        public override void OnEndDraw(UIDrawContext context)
        {
            

            base.OnEndDraw(context);

            // Particles
            context.SpriteBatch.Begin(
                SpriteBlendMode.Additive,
                SpriteSortMode.BackToFront,
                SaveStateMode.SaveState);

            // Powered bullets are drawn iUpgradeScale times larger, at 256 by 128 with origin 32,
            // 32. Normal bullets are 32 by 32. Both are rotated a quarter turn.
            foreach (Vector2 b in Bullets)
            {
                if (bYesWeCan)
                {
                    context.SpriteBatch.Draw(BulletTexture,
                        new Rectangle((int)b.X, (int)b.Y, (32 * iUpgradeScale) * 2, 32 * iUpgradeScale),
                        null,
                        UIComponent.DrawColor.Current,
                        (float)Math.PI / 2.0f,
                        new Vector2(32, 32),
                        SpriteEffects.None,
                        0);
                }
                else
                {
                    context.SpriteBatch.Draw(BulletTexture,
                        new Rectangle((int)b.X, (int)b.Y, 32, 32),
                        null,
                        UIComponent.DrawColor.Current,
                        (float)Math.PI / 2.0f,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);
                }
            }

            // The flash is drawn only on frames that fired. In powered mode it sits at twice the
            // gun offset and is 192 units square.
            if (bShooting)
            {
                if (bYesWeCan)
                {
                    Vector2 TestVal = AraliaPos + (GunOffset * 2);

                    context.SpriteBatch.Draw(MuzzleFlashTexture,
                        new Rectangle((int)TestVal.X + 30, (int)TestVal.Y - 10 * iUpgradeScale, 48 * iUpgradeScale, 48 * iUpgradeScale),
                        null,
                        UIComponent.DrawColor.Current,
                        (float)Math.PI / 2.0f,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);
                }
                else
                {

                    Vector2 pos = AraliaPos + GunOffset;

                    context.SpriteBatch.Draw(MuzzleFlashTexture,
                        new Rectangle((int)pos.X + 30, (int)pos.Y - 10, 48, 48),
                        null,
                        UIComponent.DrawColor.Current,
                        (float)Math.PI / 2.0f,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);
                }
            }

            

            context.SpriteBatch.End();

            // Blood particles and enemies share one alpha-blended pass, so their depth values
            // interleave them.
            context.SpriteBatch.Begin(
                SpriteBlendMode.AlphaBlend,
                SpriteSortMode.BackToFront,
                SaveStateMode.SaveState);
            
            foreach (Particle t in Blood)
            {
                // Depth falls as Y grows: Y 360 gives 0.5 and Y 720 gives 0. BackToFront draws
                // higher depths first, so things lower on screen appear in front.
                float fDepth = 1.0f - (t.pos.Y / 720.0f);

                // Body-part types 3 to 5 rotate by a quarter turn times their remaining life, so
                // they turn from 90 degrees toward 0 as they expire.
                switch (t.type)
                {
                    case 0:
                        context.SpriteBatch.Draw(BloodTexture,
                            new Rectangle((int)t.pos.X, (int)t.pos.Y, 64, 64),
                            null,
                            UIComponent.DrawColor.Current,
                            (float)Math.PI / 2.0f,
                            new Vector2(32, 32),
                            SpriteEffects.None,
                            fDepth);
                        break;
                    case 1:
                        context.SpriteBatch.Draw(HitTexture,
                            new Rectangle((int)t.pos.X, (int)t.pos.Y, 128, 128),
                            null,
                            UIComponent.DrawColor.Current,
                            (float)Math.PI / 2.0f,
                            new Vector2(64, 64),
                            SpriteEffects.None,
                            fDepth);
                        break;
                    case 2:
                        {
                            context.SpriteBatch.Draw(CloudTexture,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 128, 128),
                                null,
                                Color.Red,
                                (float)Math.PI / 2.0f,
                                new Vector2(64, 64),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 3:
                        {
                            context.SpriteBatch.Draw(BodyPart01Texture,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 64, 64),
                                null,
                                UIComponent.DrawColor.Current,
                                ((float)Math.PI / 2.0f) * t.life,
                                new Vector2(32, 32),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 4:
                        {
                            context.SpriteBatch.Draw(BodyPart02Texture,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 64, 128),
                                null,
                                UIComponent.DrawColor.Current,
                                ((float)Math.PI / 2.0f) * t.life,
                                new Vector2(32, 64),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 5:
                        {
                            context.SpriteBatch.Draw(BodyPart03Texture,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 64, 64),
                                null,
                                UIComponent.DrawColor.Current,
                                ((float)Math.PI / 2.0f) * t.life,
                                new Vector2(32, 32),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 6:
                        {
                            context.SpriteBatch.Draw(Explosion,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 256, 256),
                                null,
                                UIComponent.DrawColor.Current,
                                ((float)Math.PI / 2.0f) * t.life,
                                new Vector2(64, 64),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 7:
                        {
                            context.SpriteBatch.Draw(Explosion,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 128, 128),
                                null,
                                Color.DarkGray,
                                ((float)Math.PI / 2.0f) * t.life,
                                new Vector2(64, 64),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                }
            }

            foreach (Actor t in Enemies1)
            {
                float fDepth = 1.0f - (t.Pos.Y / 720.0f);

                // The enemy sprite is chosen by iType, and type 2 is rotated a quarter turn the
                // other way.
                switch (t.iType)
                {
                    case 0:
                        {
                            context.SpriteBatch.Draw(BushTexture,
                                new Rectangle((int)t.Pos.X, (int)t.Pos.Y, 128, 128),
                                null,
                                UIComponent.DrawColor.Current,
                                0.0f,
                                new Vector2(32, 32),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 1:
                        {
                            context.SpriteBatch.Draw(Dollar,
                                new Rectangle((int)t.Pos.X, (int)t.Pos.Y, 450, 450),
                                null,
                                UIComponent.DrawColor.Current,
                                0.0f,
                                new Vector2(128, 128),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                    case 2:
                        {
                            context.SpriteBatch.Draw(Harvester,
                                new Rectangle((int)t.Pos.X, (int)t.Pos.Y, 128, 128),
                                null,
                                UIComponent.DrawColor.Current,
                                -((float)Math.PI / 2.0f),
                                new Vector2(32, 32),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                }
            }

            context.SpriteBatch.End();

            // Second additive pass, drawing only the first three particle types from Blood2.
            context.SpriteBatch.Begin(
                SpriteBlendMode.Additive,
                SpriteSortMode.BackToFront,
                SaveStateMode.SaveState);

            foreach (Particle t in Blood2)
            {
                float fDepth = 1.0f - (t.pos.Y / 720.0f);

                switch (t.type)
                {
                    case 0:
                        context.SpriteBatch.Draw(BloodTexture,
                            new Rectangle((int)t.pos.X, (int)t.pos.Y, 64, 64),
                            null,
                            UIComponent.DrawColor.Current,
                            (float)Math.PI / 2.0f,
                            new Vector2(64, 64),
                            SpriteEffects.None,
                            fDepth);
                        break;
                    case 1:
                        context.SpriteBatch.Draw(HitTexture,
                            new Rectangle((int)t.pos.X, (int)t.pos.Y, 128, 128),
                            null,
                            UIComponent.DrawColor.Current,
                            (float)Math.PI / 2.0f,
                            new Vector2(64, 64),
                            SpriteEffects.None,
                            fDepth);
                        break;
                    case 2:
                        {
                            context.SpriteBatch.Draw(CloudTexture,
                                new Rectangle((int)t.pos.X, (int)t.pos.Y, 128, 128),
                                null,
                                Color.Red,
                                (float)Math.PI / 2.0f,
                                new Vector2(64, 64),
                                SpriteEffects.None,
                                fDepth);
                        }
                        break;
                }
            }


            
            context.SpriteBatch.End();
        }

        /// <summary>
        /// Starts the text as transparent white and sets a white target so it fades in.
        /// MessageTimer holds it for the given number of scaled seconds.
        /// </summary>
        public void ShowMessage(string mess, float timer)
        {
            iMessageType = 0;
            MessageTimer.Reset(timer);
            Message.Text = mess;
            Message.Color = new Color(255, 255, 255, 0);
            Message.DestColor = Color.White;
        }

        /// <summary>
        /// Places the image 1680 units right of its target and sets BlendRate 8, so it slides into
        /// place while fading in.
        /// </summary>
        public void ShowImageMessage(string image, Rectangle rc, float timer)
        {
            iMessageType = 1;
            MessageTimer.Reset(timer);
            ImageMessage.SetTexture(image);
            ImageMessage.DestRectangle = rc;
            ImageMessage.Rectangle = rc;
            ImageMessage.Rectangle.X += 1680;
            ImageMessage.BlendRate = 8;
            ImageMessage.Color = new Color(255, 255, 255, 0);
            ImageMessage.DestColor = Color.White;
            ImageMessage.Visible = true;
        }

        // Transition them Messages fool
        protected void UpdateMessage(float elapsedTime)
        {
            // Message
            if (iMessageType > -1)
            {
                // On expiry, both the text and the image are faded out and the image slides
                // another 1680 units right at BlendRate 4. Setting iMessageType back to -1 makes
                // this run once.
                MessageTimer.Update(elapsedTime);
                if (MessageTimer.Expired == true)
                {
                    Message.DestColor = new Color(255, 255, 255, 0);
                    ImageMessage.DestColor = new Color(255, 255, 255, 0);
                    Rectangle Rect = ImageMessage.Rectangle;
                    Rect.X += 1680;
                    ImageMessage.DestRectangle = Rect;
                    ImageMessage.BlendRate = 4;

                    iMessageType = -1;
                }
            }

        }

    }
}
