using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    /// <summary>
    /// A render phase: gxDisplayList draws phase 0, 1, 2... in order, bracketing each phase's
    /// instances with Begin and End. Phases are registered by name; IDs follow registration order
    /// and the default phase ("") is always ID 0. A name not yet registered is created by class
    /// name through FactoryHelper (e.g. "PhaseDistort" in the game assembly).
    /// </summary>
    public class gxPhase
    {
        static List<gxPhase> s_Phases = new List<gxPhase>();
        static Dictionary<string, gxPhase> s_PhasesByName = new Dictionary<string, gxPhase>();

        static public gxPhase DefaultPhase = null;

        public int PhaseID;
        public Effect PhaseEffect;
        public gxAssetTracker Tracker;

        public gxPhase()
        {
        }

        /// <summary>
        /// Null or "" gives the default phase. Returns null when no gxPhase class of that name
        /// exists, and the name stays unregistered.
        /// </summary>
        static public gxPhase GetPhase(string name)
        {
            if (s_Phases.Count == 0)
                Register("", new gxPhase());
            if (string.IsNullOrEmpty(name))
                name = "";

            gxPhase phase;
            if (!s_PhasesByName.TryGetValue(name, out phase))
            {
                phase = FactoryHelper.FactoryClass(name) as gxPhase;
                if (phase != null)
                    Register(name, phase);
            }
            return phase;
        }

        /// <summary>
        /// Null for an ID that no phase has.
        /// </summary>
        static public gxPhase GetPhaseById(int id)
        {
            if (id >= 0 && id < s_Phases.Count)
                return s_Phases[id];
            return null;
        }

        static void Register(string name, gxPhase phase)
        {
            phase.PhaseID = s_Phases.Count;
            s_Phases.Add(phase);
            s_PhasesByName.Add(name, phase);
        }

        protected void LoadContent(string effectName, bool loadAsync)
        {
            // Follows gxEffect: an asynchronous load sets PhaseEffect later through AssetLoaded.
            if (loadAsync)
                Tracker = gxContentManager.GetSingleton().LoadAsync<Effect>(effectName, AssetLoaded);
            else
            {
                AssetLoaded(gxContentManager.GetSingleton().Load<Effect>(effectName));
                Tracker = gxContentManager.GetSingleton().GetTracker(effectName);
            }

            if (Tracker != null)
                Tracker.AssetChanged += new gxAssetChangedEvent(Tracker_AssetChanged);
        }

        protected virtual void AssetLoaded(object effect)
        {
            PhaseEffect = effect as Effect;
        }

        void Tracker_AssetChanged(object sender, gxAssetChangedEventArgs args)
        {
            AssetLoaded(args.NewReference);
        }

        public virtual void Begin()
        {
        }

        public virtual void End()
        {
        }
    }
}
