using BNXUxiDsFLWwAPvGXDs6;
using w0kbNeDsfTqVxHfd8S5m;

namespace Int32Vectors
{
	public partial class Int32Vector
	{
		/// <summary>
		/// Takes the kernel's array and the handle of the object holding it; FillFromAvs reads them.
		/// </summary>
		internal unsafe Int32Vector(NativeIntArray* nativeValues, NativeHandleStruct* nativeHandle)
		{
			this.nativeValues = nativeValues;
			this.nativeHandle = nativeHandle;
		}

		/// <summary>
		/// Hands the array and the handle back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandles()
		{
			Module1.ReleaseKernelObject(this.nativeValues);
			this.nativeValues = null;
			Module1.ReleaseKernelObject(this.nativeHandle);
			this.nativeHandle = null;
		}
	}
}
