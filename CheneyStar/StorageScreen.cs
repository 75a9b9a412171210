/*
 * Stays on this screen until the storage manager connects a storage device, then moves to
 * LegalScreen; leaving the screen loads the saved game data.
 */
using Microsoft.Xna.Framework.Input;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class StorageScreen : Screen
    {
        public StorageScreen()
        {
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            GameFSM.Singleton.GameData.LoadGameSaveData();
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            // Polled on every update, and the base update still runs after the screen change is
            // requested.
            if (gxSingleton<gxStorageManager>.theSingleton.TryConnectStorageDevice(true))
            {
                UIScreenStack.Singleton.SetScreen(new LegalScreen());
            }

            base.OnUpdate(elapsedTime);
        }
    }
}
