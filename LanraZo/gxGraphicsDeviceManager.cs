/*
 * Holds one shared graphics device manager, made through Create and reached through GetSingleton
 * or GetGraphicsDevice. The device's DeviceReset event goes through a static handler to the
 * instance, which calls every registered reset callback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace LanraZo
{
    public class gxGraphicsDeviceManager : GraphicsDeviceManager
    {
        static gxGraphicsDeviceManager s_Inst = null;

        public delegate void gxDeviceResetHandler();
        gxDeviceResetHandler m_ResetHandlers;

        private gxGraphicsDeviceManager(Game game)
            : base(game)
        {
        }

        public static gxGraphicsDeviceManager GetSingleton()
        {
            return s_Inst;
        }

        public static bool Create(Game game)
        {
            // A second Create keeps the existing instance and returns false.
            if (s_Inst != null) return false;

            s_Inst = new gxGraphicsDeviceManager(game);
            s_Inst.DeviceReset += new EventHandler<EventArgs>(OnDeviceResetHandler);

            return true;
        }

        public static void OnDeviceResetHandler(object sender, EventArgs e)
        {
            s_Inst.OnDeviceReset();
        }

        public static void Release()
        {
            // Removing a new delegate works because delegates compare equal by target and method;
            // this needs a prior Create, since s_Inst is dereferenced.
            s_Inst.DeviceReset -= new EventHandler<EventArgs>(OnDeviceResetHandler);
            s_Inst = null;
        }

        public static GraphicsDevice GetGraphicsDevice()
        {
            // Returns null before Create and after Release.
            if (s_Inst != null) return s_Inst.GraphicsDevice;
            return null;
        }



        void OnDeviceReset()
        {
            // The delegate is null while no callback is registered.
            if (m_ResetHandlers != null) m_ResetHandlers();
        }

        void ObserveReset(gxDeviceResetHandler handler)
        {
            m_ResetHandlers += handler;
        }

        void UnobserveReset(gxDeviceResetHandler handler)
        {
            m_ResetHandlers -= handler;
        }
    }
}
