/*
 * Disposable type using the standard pattern: the public Dispose calls the overridable
 * Dispose(true), then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace Cleanup
{
    internal class ResourceHolder : IDisposable
	{
		private string name;

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		private void ReleaseResources()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
