using System;

namespace LanraZo
{
	//-Provide data that the gxAsset changed.
	public class gxAssetChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The asset's new object, untyped, so receivers cast it.
		/// </summary>
		public object NewReference;

		public gxAssetChangedEventArgs(object newRef)
		{
			NewReference = newRef;
		}
	}
}
