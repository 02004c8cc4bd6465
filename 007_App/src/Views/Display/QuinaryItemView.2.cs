using System;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;

namespace Views.Display
{
	public partial class QuinaryItemView
	{
		/// <summary>
		/// Takes the kernel's list of items (gcroots) and the handle of the object that owns it.
		/// </summary>
		internal unsafe QuinaryItemView(NativeHandleStruct* firstNativeHandle, NativeHandleStruct* secondNativeHandle)
		{
			this.firstNativeHandle = firstNativeHandle;
			this.secondNativeHandle = secondNativeHandle;
		}

		private unsafe N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35[] ReadItems()
		{
			int count = Module1.GetObjectCount(this.firstNativeHandle);
			N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35[] items = new N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35[count];
			for (int index = 0; index < count; index++)
			{
				items[index] = (N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35)GCHandle.FromIntPtr(Module1.GetObjectAt(this.firstNativeHandle, index)).Target;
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
