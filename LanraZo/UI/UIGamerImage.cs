/*
 * Shows the gamer picture of the signed-in gamer at a player index. The picture is requested
 * asynchronously, and endGetProfile sets it as the texture when the profile arrives. If no gamer
 * is signed in at that index, a plain white 100x100 texture is used instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;

namespace LanraZo.UI
{
    public class UIGamerImage : UIImage
    {
        PlayerIndex PlayerIndex;

        private GamerProfile profile;

        public UIGamerImage(PlayerIndex playerindex)
        {
            SetGamerTexture(playerindex);
        }

        public UIGamerImage(PlayerIndex playerindex, Rectangle rc)
            : base(rc)
        {
            SetGamerTexture(playerindex);
        }

        ~UIGamerImage()
        {
        }        

        public void SetGamerTexture(PlayerIndex playerindex)
        {                                    
            PlayerIndex = playerindex;

            // Checking the count first avoids indexing SignedInGamers when nobody is signed in.
            int numPlayers = Gamer.SignedInGamers.Count;

            // Looks up the gamer at the player index; that slot may be empty even when other
            // gamers are signed in.
            SignedInGamer gamer = numPlayers > 0 ? Gamer.SignedInGamers[playerindex] : null;
            if (gamer != null)
            {
                // The gamer is passed as the async state so the callback can call EndGetProfile on
                // it.
                gamer.BeginGetProfile(endGetProfile, gamer);
            }
            else
            {
                // Placeholder texture: a solid white square, 100 by 100 pixels.
                Texture2D tex = new Texture2D(gxGraphicsDeviceManager.GetGraphicsDevice(), 100, 100);

                Color[] data = new Color[100 * 100];

                for (int i = 0; i < 100*100; i++ )
                {
                    data[i] = Color.White;                    
                }

                tex.SetData<Color>(data);

                SetTexture(tex);
            }
        }

        public void endGetProfile(IAsyncResult result)
        {
             // The state set in BeginGetProfile is cast back to the gamer that completes the
             // request.
             profile = (result.AsyncState as SignedInGamer).EndGetProfile(result);
             SetTexture( profile.GamerPicture);
        }
    }
}
