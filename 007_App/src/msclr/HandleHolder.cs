/*
 * Scoped owner of a ManagedHandle: op_MemberSelection exposes it, and disposing the holder
 * disposes the handle through IDisposable when one is set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using bhIlRYY3AIkUBD01y6rE;

namespace msclr
{
	internal class HandleHolder : IDisposable
	{
		private ManagedHandle handle;

		public HandleHolder(ManagedHandle scopedObject)
		{
			handle = scopedObject;
		}

		[SpecialName]
		public ManagedHandle op_MemberSelection()
		{
			return handle;
		}

		private void DisposeHandle()
		{
			// With a null handle, disposal does nothing.
			if (handle != null)
			{
				((IDisposable)handle).Dispose();
			}
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool HasHandle()
		{
			return handle != null;
		}

		/// <summary>
		/// Only explicit disposal releases the handle; the false path does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
