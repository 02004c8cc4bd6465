using System;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;

namespace Views.Display
{
	public partial class TertiaryItemView
	{
		/// <summary>
		/// Takes the kernel's list of items (gcroots) and the handle of the object that owns it.
		/// </summary>
		internal unsafe TertiaryItemView(NativeHandleStruct* firstNativeHandle, NativeHandleStruct* secondNativeHandle)
		{
			this.firstNativeHandle = firstNativeHandle;
			this.secondNativeHandle = secondNativeHandle;
		}

		private unsafe HandleNamespace09.HandleType09[] ReadItems()
		{
			int count = Module1.GetObjectCount(this.firstNativeHandle);
			HandleNamespace09.HandleType09[] items = new HandleNamespace09.HandleType09[count];
			for (int index = 0; index < count; index++)
			{
				items[index] = (HandleNamespace09.HandleType09)GCHandle.FromIntPtr(Module1.GetObjectAt(this.firstNativeHandle, index)).Target;
			}
			GC.KeepAlive(this);
			return items;
		}

		/// <summary>
		/// Hands both handles back to the kernel; a second call finds nothing to release.
		/// </summary>
		private unsafe void ReleaseNativeHandles()
		{
			Module1.ReleaseKernelObject(this.firstNativeHandle);
			this.firstNativeHandle = null;
			Module1.ReleaseKernelObject(this.secondNativeHandle);
			this.secondNativeHandle = null;
		}
	}
}
