/*
 * Controls a native tracker created in the constructor. Switching MemoryTrackingEnabled calls hmb
 * or hma, but only when the value actually changes. FlushTracking passes the tracker to
 * FlushTracker, and Dispose(true) releases it through ReleaseNativeTracker.
 */
using System;
using System.Runtime.InteropServices;
using wG3ZumDe0PcIybngoyDS;
using ONHDWOY3ohBPDpRC9L33;

namespace MemoryTracking
{
	public partial class MemoryTracker : IDisposable, IProcessorBase
	{
		private unsafe NativeMemoryTracker* nativeTracker;

		private bool memoryTrackingEnabled;

		public unsafe MemoryTracker()
		{
			NativeMemoryTracker* ptr = (NativeMemoryTracker*)Module1.@new(8UL);
			// If the 8-byte allocation returns null, hlz is skipped and nativeTracker stays null.
			this.nativeTracker = (ptr != null) ? Module1.hlz(ptr) : null;
			this.memoryTrackingEnabled = false;
		}

		public virtual unsafe bool MemoryTrackingEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.memoryTrackingEnabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Setting true twice in a row calls hmb once; the second assignment is ignored.
				if (value != this.memoryTrackingEnabled)
				{
					if (value)
					{
						Module1.hmb(this.nativeTracker);
					}
					else
					{
						Module1.hma(this.nativeTracker);
					}
					this.memoryTrackingEnabled = value;
				}
			}
		}

		public virtual unsafe void FlushTracking()
		{
			Module1.FlushTracker(this.nativeTracker);
			GC.KeepAlive(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseNativeTracker();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
