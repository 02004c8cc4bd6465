/*
 * Owns one native handle and frees it through ReleaseNativeHandle whether Dispose runs with
 * disposing set to true or false; the public Dispose then suppresses finalization.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;

namespace Evs.Display
{
	[Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
	public partial class EvsGroup : EvsGroupBase, IDisposable
	{
		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandle();
		}

		/// <summary>
		/// MarshalAs U1 marshals the flag as a one-byte boolean.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseManagedResources();
			}
			else
			{
				this.ReleaseNativeHandle();
			}
		}

		public sealed override void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
