/*
 * Defines plain value types and enums: gamepad snapshots where each digital button and d-pad
 * direction is a byte of state, and sticks and triggers pair an analog amount with a byte of
 * flags. The enums name gamepad inputs, sprite alignment modes, session roles, operation results
 * and asset status, and an interface covers keyframes that blend through an out parameter.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    /// <summary>
    /// Not really a struct, but useful for preventing unnecessary .Clone() calls
    /// </summary>
    public interface gxIInterpolatable<TKeyframe>
    {
        void Interpolate(TKeyframe k2, float fVal, out TKeyframe result);
        float GetTime();
    }

    public struct gxGamePadSticks
    {
        public gxThumbStickState Left;
        public gxThumbStickState Right;
    }

    public struct gxThumbStickState
    {
        public Vector2 Amount;
        public byte Flags;
    }

    public struct gxGamePadButtons
    {
        public byte A;
        public byte B;
        public byte X;
        public byte Y;
        public byte BigButton;
        public byte LeftShoulder;
        public byte RightShoulder;
        public byte LeftStick;
        public byte RightStick;
        public byte Start;
        public byte Back;
    }

    public struct gxGamePadDPad
    {
        public byte Up;
        public byte Down;
        public byte Left;
        public byte Right;
    }

    public struct gxGamePadTriggers
    {
        public gxAnalogButtonState Left;
        public gxAnalogButtonState Right;
    }

    public struct gxAnalogButtonState
    {
        public float Amount;
        public byte Flags;
    }

    public enum gxSpriteAlignment
    {
        CameraFacingYawPitch,
        CameraFacingYawYAxis,
        CameraFacingYawPitchTargetLocked,
        CameraFacingZRotation,
        XZAxis
    };

    public enum gxGamePadKeys
    {
        /// <summary>
        /// Values run consecutively from Start = 0, so the last member, ThumbstickRightYMax, is 21.
        /// </summary>
        Start = 0,
        Back,
        A,
        B,
        X,
        Y,
        Up,
        Down,
        Left,
        Right,
        LeftTrigger,
        RightTrigger,
        LeftButton,
        RightButton,
        /// <summary>
        /// Each thumbstick axis gets separate Min and Max members, one for each direction along
        /// that axis.
        /// </summary>
        ThumbstickLeftXMin,
        ThumbstickLeftXMax,
        ThumbstickLeftYMin,
        ThumbstickLeftYMax,
        ThumbstickRightXMin,
        ThumbstickRightXMax,
        ThumbstickRightYMin,
        ThumbstickRightYMax
    }

    public enum gxSessionState
    {
        Offline,
        Host,
        Client
    }

    /// <summary>
    /// Continue is a third outcome beside Success and Failure, and gxComponentFunction and
    /// gxSceneFunction return this type.
    /// </summary>
    public enum gxResults
    {
        Success,
        Failure,
        Continue
    }

    public enum gxAssetStatus
    {
        Active, Loading, Disposed
    } 
}
