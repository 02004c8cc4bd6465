/*
 * Mirrors a native pointer array as a collection of IntPtr values. FillFromAvs reads all entries
 * through ReadAllValues, wrapping each raw pointer from hsr in an IntPtr. SetSingleValueToAvs
 * unwraps the value with ToPointer, stores it with hss and then calls hlb. Disposal releases the
 * native handles on both paths.
 */
using System;
using Collections;
using QtUDA6Dskif83SbmpmxN;
using System.Reflection;
using Avs.Bridge;
using BNXUxiDsFLWwAPvGXDs6;
using EvsCore.Scripting;

namespace IntPtrVectors
{
	[DefaultMember("Item")]
	public partial class IntPtrVector : IndexedValueCollectionBase<IntPtr>, IDisposable
	{
		private unsafe NativePointerArray* nativeValues;

		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		public override void FillFromAvs()
		{
			IntPtr[] value = this.ReadAllValues();
			base.AssignValues(value);
		}

		protected override unsafe void SetSingleValueToAvs(int index, IntPtr value)
		{
			Module1.hss(this.nativeValues, index, value.ToPointer());
			Module1.hlb(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe IntPtr[] ReadAllValues()
		{
			Module1.hst(this.nativeValues);
			int count = Module1.hsp(this.nativeValues);
			checked
			{
				IntPtr[] array = new IntPtr[count];
				int lastIndex = count - 1;
				int index = 0;
				// A count of 0 skips the loop and yields an empty array; a count of 4 reads
				// indices 0 through 3.
				if (index <= lastIndex)
				{
					do
					{
						array[index] = new IntPtr(Module1.hsr(this.nativeValues, index));
						index++;
					}
					while (index != lastIndex + 1);
				}
				GC.KeepAlive(this);
				return array;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseManagedResources();
			}
			else
			{
				this.ReleaseNativeHandles();
			}
		}

		public sealed override void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
