/*
 * Drives a camera attached to the player ship. Each Tick picks an update routine by Mode, writes a
 * look-at matrix into View, then publishes the camera's up and forward vectors to the shared game
 * data. Most routines keep the eye on a sphere around the world origin with radius
 * GameWorld.Radius plus 750, and drag it after the player or the interest point once they drift
 * past a slack distance. Position, LookAt and their Dst targets are shared by all routines, so a
 * new mode continues from where the last one left them unless SnapNextUpdate forces a jump. The
 * blending routines move Position and LookAt toward DstPosition and DstLookAt.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using LanraZo;

namespace CheneyStar
{
    public class CameraComponent : gxActorComponent
    {
        /// <summary>
        /// Slack distance: the tracked point may drift this far from the eye before the eye
        /// follows. The interest routines also use it as orbit height when snapping.
        /// </summary>
        private const float k_fDistFromCamera = 750f;
        /// <summary>
        /// Height above the world radius at which the orbiting routines keep the eye.
        /// </summary>
        private const float k_fAllowedDistFromCamera = 750f;

        public gxView View;
        public PlayerShip Player;

        /// <summary>
        /// When true, the next routine that reads it jumps straight to its target instead of
        /// following or easing, then clears it. The planet and doom routines ignore it.
        /// </summary>
        public bool SnapNextUpdate = true;

        public Vector3 Position = Vector3.Zero;
        public Vector3 LookAt   = Vector3.Zero;

        public Vector3 DstPosition  = Vector3.Zero;
        public Vector3 DstLookAt = Vector3.Zero;

        /// <summary>
        /// Zoom progress from 0 to 1 for InterestCameraZoom. The Mode setter resets it to 0.
        /// </summary>
        public float Val1 = 0;

        /// <summary>
        /// Shake strength, decayed in UpdateCamera_GameCamera at 0.5 per second, so a shake from
        /// 1.0 lasts two seconds.
        /// </summary>
        public float ShakeAmt = 0;
        /// <summary>
        /// Offset direction of the shake; its sign flips every frame to make the jitter.
        /// </summary>
        public Vector3 ShakeDir = Vector3.Zero;

        public enum ECameraMode
        {
            WarpInCamera,
            WarpOutCamera,
            GameCamera,
            GameCamera2,
            FollowCamera,
            InterestCamera,
            InterestCameraClose,
            InterestCameraZoom,
            PlanetCamera,
            DoomCamera,
        };

        /// <summary>
        /// Every mode change resets the zoom progress. All modes snap on their next update except
        /// WarpOutCamera and GameCamera, which carry on smoothly from the current eye and target.
        /// </summary>
        public ECameraMode Mode
        {
            get { return m_eMode; }

            set
            {
                m_eMode = value;
                Val1 = 0;
                if( m_eMode != ECameraMode.WarpOutCamera &&
                    m_eMode != ECameraMode.GameCamera )
                {
                    SnapNextUpdate = true;
                }
                else
                {
                    SnapNextUpdate = false;
                }
            }
        }

        private ECameraMode m_eMode = ECameraMode.GameCamera;

        public CameraComponent( PlayerShip player )
            : base( player )
        {
            Player = player;
            View = new gxView();
            View.FarPlane = 15000.0f;
        }

        public override void OnAttached()
        {
            base.OnAttached();
        }

        public override void OnDetached()
        {
            base.OnDetached();
        }

        public override void Tick( float elapsedTime )
        {
            // GameCamera2 shares the GameCamera routine, and WarpOutCamera uses the follow
            // routine. Modes with no case leave View unchanged.
            switch( Mode )
            {
            case ECameraMode.GameCamera:
                UpdateCamera_GameCamera( elapsedTime, true );
                break;

            case ECameraMode.GameCamera2:
                UpdateCamera_GameCamera( elapsedTime, true );
                break;

            case ECameraMode.WarpInCamera:
                UpdateCamera_WarpInCamera( elapsedTime );
                break;

            case ECameraMode.WarpOutCamera:
                UpdateCamera_FollowCamera( elapsedTime );
                break;

            case ECameraMode.FollowCamera:
                UpdateCamera_FollowCamera( elapsedTime );
                break;

            case ECameraMode.InterestCamera:
                UpdateCamera_InterestCamera( elapsedTime, true, false );
                break;

            case ECameraMode.InterestCameraClose:
                UpdateCamera_InterestCamera( elapsedTime, true, true );
                break;

            case ECameraMode.PlanetCamera:
                UpdateCamera_PlanetCamera( elapsedTime );
                break;

            case ECameraMode.InterestCameraZoom:
                UpdateCamera_InterestCameraZoom( elapsedTime );
                break;

            case ECameraMode.DoomCamera:
                UpdateCamera_DoomCamera( elapsedTime );
                break;

            default:
                break;
            }

            // Read after the update so other code sees this frame's camera orientation.
            GameFSM.Singleton.GameData.CameraUp = View.InverseViewMatrix.Up;
            GameFSM.Singleton.GameData.CameraForward = View.InverseViewMatrix.Forward;

            base.Tick( elapsedTime );
        }

        /// <summary>
        /// Keeps the eye on the orbit sphere and drags it toward the player. With bTight set the
        /// slack is zero, and Tick always passes true.
        /// </summary>
        public void UpdateCamera_GameCamera( float elapsedTime, bool bTight )
        {
            // Tight mode: slack 0, so the eye sits straight above the player every frame.
            float fDistFromCamera = bTight ? 0f : k_fDistFromCamera;

            if( SnapNextUpdate )
            {
                // Snap: puts the eye right above the player. With world radius 2000 the eye lands
                // 2750 from the origin, looking at the origin.
                Position = gxTrig.SafeNormalize( Player.Transform.Position ) *
                    ( Player.GameWorld.Radius + k_fAllowedDistFromCamera );
                // The up vector is the previous view's up, so the camera roll carries over from
                // frame to frame.
                View.ViewMatrix = Matrix.CreateLookAt( Position, Vector3.Zero,
                    Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );

                SnapNextUpdate = false;

                DstPosition = Position;
                DstLookAt = LookAt = Vector3.Zero;
            }
            else
            {
                Vector3 vToPlayer = Player.Transform.Position - Position;
                float fNewDistSq = vToPlayer.LengthSquared();
                // The eye moves only when the player is beyond the slack. Example with slack 750
                // and the player 1000 away: the eye steps 250 toward the player, then is pushed
                // back onto the sphere. With slack 0 the eye steps all the way to the player
                // before that push.
                if( fNewDistSq > fDistFromCamera * fDistFromCamera )
                {
                    float fLen = (float)Math.Sqrt( fNewDistSq );
                    vToPlayer /= fLen;
                    vToPlayer *= fLen - fDistFromCamera;
                    Position = gxTrig.SafeNormalize( Position + vToPlayer ) *
                        ( Player.GameWorld.Radius + k_fAllowedDistFromCamera );
                }

                LookAt = Player.Transform.Position;

                if( ShakeAmt > 0.0f )
                {
                    // The shake offset on the look-at point is ShakeAmt times 20 along ±ShakeDir,
                    // shrinking as ShakeAmt decays.
                    ShakeAmt -= elapsedTime * 0.5f;
                    ShakeDir *= -1f;
                    View.ViewMatrix = Matrix.CreateLookAt( Position, LookAt + ShakeDir * ( ShakeAmt * 20f ),
                        Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );
                }
                else
                {
                    View.ViewMatrix = Matrix.CreateLookAt( Position, LookAt,
                        Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );
                }

                DstPosition = Position;
                DstLookAt = LookAt;
            }
        }

        /// <summary>
        /// Note that bTight has the reverse effect here: true gives 750 of slack. Tick always
        /// passes true, and bClose drops the orbit 150 lower.
        /// </summary>
        public void UpdateCamera_InterestCamera( float elapsedTime, bool bTight, bool bClose )
        {
            float fDistFromCamera = bTight ? k_fDistFromCamera : 0f;

            if( SnapNextUpdate )
            {
                Position = gxTrig.SafeNormalize( Player.InterestPoint ) *
                    ( Player.GameWorld.Radius + k_fDistFromCamera );
                View.ViewMatrix = Matrix.CreateLookAt( Position, Vector3.Zero,
                    Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );

                SnapNextUpdate = false;

                DstPosition = Position;
                DstLookAt = LookAt = Vector3.Zero;
            }
            else
            {
                Vector3 vToPlayer = Player.InterestPoint - Position;
                float fNewDistSq = vToPlayer.LengthSquared();
                // If the interest point is within the slack, nothing moves and View keeps its
                // previous matrix.
                if( fNewDistSq > fDistFromCamera * fDistFromCamera )
                {
                    // The variable now holds the plain distance, not its square.
                    fNewDistSq = (float)Math.Sqrt( fNewDistSq );
                    vToPlayer /= fNewDistSq;
                    vToPlayer *= fNewDistSq - fDistFromCamera;
                    if( bClose )
                    {
                        Position = gxTrig.SafeNormalize( Position + vToPlayer ) *
                            ( Player.GameWorld.Radius + k_fAllowedDistFromCamera - 150f );
                    }
                    else
                    {
                        Position = gxTrig.SafeNormalize( Position + vToPlayer ) *
                            ( Player.GameWorld.Radius + k_fAllowedDistFromCamera );
                    }

                    View.ViewMatrix = Matrix.CreateLookAt( Position, Player.InterestPoint,
                        Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );
                }

                DstPosition = Position;
                // LookAt and DstLookAt record the player's position, while the view itself aims at
                // the interest point.
                DstLookAt = LookAt = Player.Transform.Position;
            }
        }

        /// <summary>
        /// Like the interest routine, but with no slack check: each frame the eye is pulled to 750
        /// from the interest point and pushed back onto the sphere.
        /// </summary>
        public void UpdateCamera_InterestCameraZoom( float elapsedTime )
        {
            float fDistFromCamera = k_fDistFromCamera;

            if( SnapNextUpdate )
            {
                Position = gxTrig.SafeNormalize( Player.InterestPoint ) *
                    ( Player.GameWorld.Radius + k_fDistFromCamera );
                View.ViewMatrix = Matrix.CreateLookAt( Position, Vector3.Zero,
                    Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );

                SnapNextUpdate = false;

                DstPosition = Position;
                DstLookAt = LookAt = Vector3.Zero;
            }
            else
            {
                Vector3 vToPlayer = Player.InterestPoint - Position;
                float fNewDistSq = vToPlayer.LengthSquared();

                // Rises at 4 per second, so the zoom is full after 0.25 seconds.
                Val1 = Math.Min( Val1 + elapsedTime * 4, 1.0f );

                float fLen = (float)Math.Sqrt( fNewDistSq );
                vToPlayer /= fLen;
                vToPlayer *= fLen - fDistFromCamera;
                Position = gxTrig.SafeNormalize( Position + vToPlayer ) *
                    ( Player.GameWorld.Radius + k_fAllowedDistFromCamera );

                // Only the eye used for the view moves forward, up to a quarter of the way toward
                // the interest point. Position itself stays on the sphere.
                Vector3 vDeltaLookAt = ( Player.InterestPoint - Position ) * 0.25f * Val1;

                View.ViewMatrix = Matrix.CreateLookAt( Position + vDeltaLookAt, Player.InterestPoint,
                    Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );

                DstPosition = Position;
                DstLookAt = LookAt = Player.Transform.Position;
            }
        }

        public void UpdateCamera_WarpInCamera( float elapsedTime )
        {
            // The eye is set over the interest point at once each frame. Only the look-at point
            // eases toward the player, at rate 4.
            Position = DstPosition = gxTrig.SafeNormalize( Player.InterestPoint ) *
                ( Player.GameWorld.Radius + k_fDistFromCamera );

            DstLookAt = Player.Transform.Position;

            UpdateCamera_BlendingEaseIn( elapsedTime, 4f );
        }

        public void UpdateCamera_WarpOutCamera( float elapsedTime )
        {
            // The camera freezes while the player is hidden. Otherwise the eye eases to 50 behind
            // the player, looking one unit ahead along its facing.
            if( Player.IsVisible )
            {
                LookAt = DstLookAt = Player.Transform.Position + Player.FaceDir;
                DstPosition = Player.Transform.Position - Player.FaceDir * 50f;

                UpdateCamera_BlendingEaseIn( elapsedTime, 1f );
            }
        }

        public void UpdateCamera_WarpOutCamera2( float elapsedTime )
        {
            // Only the look-at target changes; the eye keeps easing toward whatever DstPosition
            // was before.
            DstLookAt = Player.Transform.Position + Player.FaceDir;

            UpdateCamera_BlendingEaseIn( elapsedTime, 1f );
        }

        public void UpdateCamera_PlanetCamera( float elapsedTime )
        {
            // A fixed view: the eye is at twice the world radius on Z and looks toward the point
            // at twice the radius on X, with world up.
            View.ViewMatrix = Matrix.CreateLookAt( Vector3.UnitZ * Player.GameWorld.Radius * 2,
                Vector3.UnitX * Player.GameWorld.Radius * 2,
                Vector3.Up );
        }

        public void UpdateCamera_FollowCamera( float elapsedTime )
        {
            if( Player.IsVisible )
            {
                // Uses the previous camera up, so the eye rises above the player relative to the
                // current view roll.
                Vector3 v1 = Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix );

                // Target pose: look 60 ahead of the player, with the eye 60 behind and 60 above.
                LookAt = DstLookAt = Player.Transform.Position + Player.FaceDir * 60f;
                DstPosition = Player.Transform.Position - Player.FaceDir * 60f + v1 * 60f;

                UpdateCamera_BlendingEaseIn( elapsedTime, 1f );
            }
        }

        public void UpdateCamera_DoomCamera( float elapsedTime )
        {
            LookAt = DstLookAt = new Vector3( 0f, 0f, 0f );
            // A fixed overhead view down the Y axis. Up is Z because an up vector parallel to the
            // view direction cannot build a look-at matrix.
            Position = DstPosition = new Vector3( 0f, 1300f, 0f );

            View.ViewMatrix = Matrix.CreateLookAt( Position, LookAt, Vector3.UnitZ );
        }

        public void UpdateCamera_Blending( float elapsedTime )
        {
            if( SnapNextUpdate )
            {
                Position = DstPosition;
                LookAt   = DstLookAt;

                SnapNextUpdate = false;
            }
            else
            {
                Vector3 vD1 = DstPosition - Position;
                float fD1 = vD1.LengthSquared();
                // The eye moves only when more than 750 from its target, and then only 0.1 units
                // per call, whatever the elapsed time.
                if( fD1 > 750 * 750 )
                {
                    float fLen = (float)Math.Sqrt( fD1 );
                    vD1 /= fLen;
                    Position += vD1 * 0.1f;
                }

                vD1 = DstLookAt - LookAt;
                fD1 = vD1.LengthSquared();
                // The look-at point steps 0.1 units per call while it is more than 0.01 from its
                // target.
                if( fD1 > 0.0001f )
                {
                    float fLen = (float)Math.Sqrt( fD1 );
                    vD1 /= fLen;
                    LookAt += vD1 * 0.1f;
                }
            }
 
            View.ViewMatrix = Matrix.CreateLookAt( Position, LookAt,
                Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );
        }

        public void UpdateCamera_BlendingEaseIn( float elapsedTime, float scalar )
        {
            if( SnapNextUpdate )
            {
                Position = DstPosition;
                LookAt   = DstLookAt;

                SnapNextUpdate = false;
            }
            else
            {
                // Each frame covers elapsedTime times scalar of the remaining gap. At 60 fps with
                // scalar 4 that is about 6.7 percent, so motion slows as the target gets near.
                Position += ( DstPosition - Position ) * elapsedTime * scalar;
                LookAt += ( DstLookAt - LookAt ) * elapsedTime * scalar;
            }

            View.ViewMatrix = Matrix.CreateLookAt( Position, LookAt,
                Vector3.TransformNormal( Vector3.Up, View.InverseViewMatrix ) );
        }

        public void Shake()
        {
            // Restarts the shake at full strength in a random direction; UpdateCamera_GameCamera
            // plays it out.
            ShakeAmt = 1.0f;
            ShakeDir = GameFSM.Singleton.GameWorld.Random.RandomNormal();
        }
    }
}
