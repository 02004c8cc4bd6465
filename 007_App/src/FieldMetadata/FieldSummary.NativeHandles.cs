using BNXUxiDsFLWwAPvGXDs6;

namespace FieldMetadata
{
	public partial class FieldSummary
	{
		/// <summary>
		/// Takes the two kernel handles the summary holds; its data is set through the properties.
		/// </summary>
		internal unsafe FieldSummary(NativeHandleStruct* nativeHandle, NativeHandleStruct* secondaryHandle)
		{
			this.nativeHandle = nativeHandle;
			this.secondaryHandle = secondaryHandle;
		}

		/// <summary>
		/// Hands both handles back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandles()
		{
			Module1.ReleaseKernelObject(this.nativeHandle);
			this.nativeHandle = null;
			Module1.ReleaseKernelObject(this.secondaryHandle);
			this.secondaryHandle = null;
		}
	}
}
