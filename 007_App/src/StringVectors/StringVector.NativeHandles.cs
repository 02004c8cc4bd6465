using System;
using BNXUxiDsFLWwAPvGXDs6;
using g0t3XwDeP7exh051BXbn;

namespace StringVectors
{
	public partial class StringVector
	{
		/// <summary>
		/// Takes the kernel's array and the handle of the object holding it; FillFromAvs reads them.
		/// </summary>
		internal unsafe StringVector(NativeStringArray* nativeValues, NativeHandleStruct* nativeHandle)
		{
			this.nativeValues = nativeValues;
			this.nativeHandle = nativeHandle;
		}

		/// <summary>
		/// Read like DoubleVector.ReadAllValues: the sync runs before the count is read. Each string
		/// is a kernel copy, freed once it is copied into a managed string.
		/// </summary>
		private unsafe string[] ReadAllValues()
		{
			Module1.SyncStrings(this.nativeValues);
			int count = Module1.GetStringCount(this.nativeValues);
			string[] array = new string[count];
			for (int index = 0; index < count; index++)
			{
				sbyte* text = Module1.GetStringAt(this.nativeValues, index);
				array[index] = Module1.ToManaged(text);
				Module1.hmf(text);
			}
			GC.KeepAlive(this);
			return array;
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
