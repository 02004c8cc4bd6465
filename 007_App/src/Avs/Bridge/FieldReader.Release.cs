using System;

namespace Avs.Bridge
{
	public sealed partial class FieldReader
	{
		/// <summary>
		/// Hands the field made in the constructor back to the kernel. The object pointer was only
		/// lent, so it stays. A second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeField()
		{
			Module1.ReleaseKernelObject(this.nativeField_.ToPointer());
			this.nativeField_ = IntPtr.Zero;
		}
	}
}
