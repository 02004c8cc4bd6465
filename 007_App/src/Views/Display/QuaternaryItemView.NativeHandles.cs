using BNXUxiDsFLWwAPvGXDs6;

namespace Views.Display
{
	public partial class QuaternaryItemView
	{
		/// <summary>
		/// Takes the kernel's list of items (gcroots) and the handle of the object that owns it.
		/// </summary>
		internal unsafe QuaternaryItemView(NativeHandleStruct* itemsHandle, NativeHandleStruct* ownerHandle)
		{
			this.itemsHandle = itemsHandle;
			this.ownerHandle = ownerHandle;
		}

		private unsafe dqxdnEhpXYR56pGauQU4.HandleTargetType37[] ReadItems() => ReadHandleTargets(this.itemsHandle);

		/// <summary>
		/// Hands both handles back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandles()
		{
			ReleaseHandle(ref this.itemsHandle);
			ReleaseHandle(ref this.ownerHandle);
		}
	}
}
