/*
 * Finds and keeps a storage device through the Guide selector, then opens containers and builds
 * paths on it. TryConnectStorageDevice shows the selector, and StorageSelectedCallback stores the
 * chosen device. GetStorageDevice, GetStorageContainer and CreateStoragePath each go through that
 * connection attempt before touching the device.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LanraZo
{
	public class gxStorage
	{
		StorageDevice StorageDevice;
	}

	public class gxStorageManager : gxSingleton<gxStorageManager>
	{
		StorageDevice[] playerStorageDevice = new StorageDevice[4];
		StorageDevice storageDevice;
		int iTryCount;

		// Constructors/Destructors

		public gxStorageManager()
		{
			// The constructor registers this instance as the singleton that GetSingleton returns.
			gxSingleton<gxStorageManager>.theSingleton = this;
		}

		//- Singletons can have static access functions
		public static gxStorageManager GetSingleton()
		{
			return gxSingleton<gxStorageManager>.theSingleton;
		}

		public bool IsStorageConnected()
		{
			if (storageDevice != null && storageDevice.IsConnected)
				return true;
			else
				return false;
		}
		public StorageDevice GetStorageDevice()
		{
			if (TryConnectStorageDevice(false) && IsStorageConnected())
				return (storageDevice);
			else
				return null;
		}
		public StorageContainer GetStorageContainer(string name)
		{
			string sName;
			// A null or empty name falls back to the executing assembly's full name as the
			// container title.
			if (string.IsNullOrEmpty(name))
				sName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
			else
				sName = name;

			StorageDevice oStorageDevice = GetStorageDevice();
			if (oStorageDevice != null)
			{
				return oStorageDevice.OpenContainer(sName);
			}
			else
			{
				return null;
			}
		}
		public string CreateStoragePath(string containerName, string path)
		{
			StorageContainer oStorageContainer = GetStorageContainer(containerName);
			if (oStorageContainer != null)
			{
				// The container is disposed right after its path is read; with no device, the path
				// comes back unchanged.
				path = Path.Combine(oStorageContainer.Path, path);
				oStorageContainer.Dispose();
			}
			return (path);

		}

		#region Storage Manager Functionality

		//- Returning true indicates there is a storage device ready.
		public bool TryConnectStorageDevice(bool bAsync)
		{
			if (storageDevice != null && (storageDevice.IsConnected == false))
			{
				storageDevice = null;
			}

			if (storageDevice == null && !Guide.IsVisible)
			{
				// iTryCount starts at 0, so the first call shows the selector. After that it is
				// set to 5, so while no device is present the selector is shown again only on
				// every fifth call.
				if (--iTryCount <= 0)
				{
					try
					{					
						Guide.BeginShowStorageDeviceSelector(StorageSelectedCallback, null);
					}
					catch { }

					int i = 50;
					// In blocking mode this waits up to 50 × 10 ms = 500 ms for the callback to
					// supply a device.
					while (storageDevice == null && bAsync == false && i > 0)
					{
						i--;
						System.Threading.Thread.Sleep(10);
					}

					iTryCount = 5;
				}
			}

			if (storageDevice != null)
				return true;
			else
				return false;
		}

		#endregion

		private void StorageSelectedCallback(IAsyncResult ar)
		{
			storageDevice = Guide.EndShowStorageDeviceSelector(ar);
			iTryCount = 0;
		}
	}
}
