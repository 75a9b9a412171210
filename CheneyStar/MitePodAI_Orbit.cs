/*
 * Keeps a mite pod stationary while it builds up mites. Each expiry of fTimer during active play
 * adds one to MiteCount. On reaching MaxMites the pod zeroes its points, releases the mites and
 * destroys itself.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class MitePodAI_Orbit : GameAIState
    {
        #region Variables
        public MitePod MitePod;
        #endregion

        float fTimer = 0.5f;


        #region Constructor
        public MitePodAI_Orbit(MitePod mitepod) : base(mitepod)
        {
            MitePod = mitepod;
        }
        #endregion

        #region Start
        public override void Start(gxFSMState prevState)
        {
            MitePod.MiteCount = 0;
            ResetTimer();
            base.Start(prevState);
        }
        #endregion

        #region ResetTimer
        public void ResetTimer()
        {
            // The period is 1 + max(0, 1 - Difficulty × 0.25) seconds: 2 s at difficulty 0, 1.5 s
            // at 2, and 1 s from 4 upward.
            fTimer = 1.0f + (float)Math.Max(0, (1.0f - GameFSM.Singleton.GameData.Difficulty * 0.25f));
        }
        #endregion

        #region Tick
        public override gxFSMState Tick(float fElapsed)
        {
            if(GameFSM.Singleton.GameData.GameInPlay == true)
            {
                fTimer -= fElapsed;
                if (fTimer <= 0)
                {
                    MitePod.MiteCount++;
                    ResetTimer();
                }
            }
            else
            {
                // Outside active play the countdown restarts, so only uninterrupted play adds
                // mites.
                ResetTimer();
            }

            if (MitePod.MiteCount >= MitePod.MaxMites)
            {
                MitePod.Points = 0;
                MitePod.ReleaseMites();
                MitePod.Destroy();
            }

            MitePod.Thrust = 0;
            return this;
        }
        #endregion
    }
}
