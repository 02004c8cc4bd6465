using BNXUxiDsFLWwAPvGXDs6;

namespace Views.Display
{
	public partial class OctonaryItemView
	{
		/// <summary>
		/// Takes the kernel's list of items (gcroots) and the handle of the object that owns it.
		/// </summary>
		internal unsafe OctonaryItemView(NativeHandleStruct* firstNativeHandle, NativeHandleStruct* secondNativeHandle)
		{
			this.firstNativeHandle = firstNativeHandle;
			this.secondNativeHandle = secondNativeHandle;
		}

		private unsafe ta5xNyh0m0ubdPq0om2Q.HandleTargetType26[] ReadItems() => ReadHandleTargets(this.firstNativeHandle);

		/// <summary>
		/// Hands both handles back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandles()
		{
			ReleaseHandle(ref this.firstNativeHandle);
			ReleaseHandle(ref this.secondNativeHandle);
		}
	}
}
