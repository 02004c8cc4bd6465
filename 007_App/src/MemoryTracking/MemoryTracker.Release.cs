namespace MemoryTracking
{
	public partial class MemoryTracker
	{
		/// <summary>
		/// Hands the native tracker back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeTracker()
		{
			if (this.nativeTracker != null)
			{
				Module1.delete(this.nativeTracker, 8UL);
				this.nativeTracker = null;
			}
		}
	}
}
