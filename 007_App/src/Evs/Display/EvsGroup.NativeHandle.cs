using BNXUxiDsFLWwAPvGXDs6;

namespace Evs.Display
{
	public partial class EvsGroup
	{
		/// <summary>
		/// Takes the handle of the kernel's group.
		/// </summary>
		internal unsafe EvsGroup(NativeHandleStruct* nativeHandle)
		{
			this.nativeHandle = nativeHandle;
		}

		/// <summary>
		/// Hands the group's handle back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandle()
		{
			Module1.ReleaseKernelObject(this.nativeHandle);
			this.nativeHandle = null;
		}
	}
}
