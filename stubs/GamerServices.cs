// Stand-in for XNA 3.1 Microsoft.Xna.Framework.GamerServices: the Guide, gamers and profiles the
// game calls, with no Xbox LIVE service behind them. Nobody is ever signed in, the game is always in
// trial mode, the Guide is never visible, and the storage device selector completes at once with
// the local-folder StorageDevice.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Component that started the gamer services on XNA; here it does nothing.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    /// <summary>
    /// The system Guide. It never opens.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// Always true for the game: there is no licence service to say otherwise. Only the tests
        /// project (through InternalsVisibleTo) may set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no sign-in service, so nothing is shown.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// Nobody is signed in, so buying is refused.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new GamerPrivilegeException("No gamer is signed in, so the Marketplace cannot be shown.");
        }

        /// <summary>
        /// Completes at once: the callback runs before this returns.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            return new StorageDevice();
        }
    }

    /// <summary>
    /// An IAsyncResult that is finished when it is made.
    /// </summary>
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private readonly object state;
        private ManualResetEvent waitHandle;

        private CompletedAsyncResult(object state)
        {
            this.state = state;
        }

        public static IAsyncResult Complete(AsyncCallback callback, object state)
        {
            CompletedAsyncResult result = new CompletedAsyncResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public object AsyncState
        {
            get { return state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (waitHandle == null)
                {
                    waitHandle = new ManualResetEvent(true);
                }
                return waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A read-only list of gamers.
    /// </summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    /// <summary>
    /// Always empty: nobody is signed in.
    /// </summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
        }

        /// <summary>
        /// The gamer signed in on that controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer()
        {
        }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public object Tag { get; set; }

        public string Gamertag { get; internal set; }
    }

    /// <summary>
    /// A gamer signed in on this machine. No instance is ever made.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; internal set; }

        public GamerPrivileges Privileges { get; private set; }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(callback, state);
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            return new GamerProfile();
        }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// Always false: there is no store.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class GamerProfile
    {
        internal GamerProfile()
        {
        }

        /// <summary>
        /// Null: there is no profile picture.
        /// </summary>
        public Texture2D GamerPicture { get; internal set; }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
        {
        }

        public GamerPrivilegeException(string message)
            : base(message)
        {
        }

        public GamerPrivilegeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
