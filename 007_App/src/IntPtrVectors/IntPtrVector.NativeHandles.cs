using BNXUxiDsFLWwAPvGXDs6;
using QtUDA6Dskif83SbmpmxN;

namespace IntPtrVectors
{
	public partial class IntPtrVector
	{
		/// <summary>
		/// Takes the kernel's array and the handle of the object holding it; FillFromAvs reads them.
		/// </summary>
		internal unsafe IntPtrVector(NativePointerArray* nativeValues, NativeHandleStruct* nativeHandle)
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
