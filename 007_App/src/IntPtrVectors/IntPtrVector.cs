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
			NativePointerArray* source = this.nativeValues;
			void* value2 = value.ToPointer();
			// The pointer value is passed through as is, and nothing here takes ownership of what
			// it points to.
			Module1.hss(source, index, value2);
			Module1.hlb(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe IntPtr[] ReadAllValues()
		{
			// hst runs before the count is read.
			Module1.hst(this.nativeValues);
			int num = Module1.hsp(this.nativeValues);
			checked
			{
				// A count of 0 yields an empty array. A negative count throws.
				IntPtr[] array = new IntPtr[num - 1 + 1];
				int num2 = 0;
				int num3 = num - 1;
				int num4 = num2;
				if (num4 <= num3)
				{
					do
					{
						NativePointerArray* source = this.nativeValues;
						// Each entry is a raw native address copied into the array. The array
						// holds no claim on the memory it points to.
						IntPtr intPtr = new IntPtr(Module1.hsr(source, num4));
						ref IntPtr ptr = ref array[num4];
						ptr = intPtr;
						num4++;
					}
					while (num4 != num3 + 1);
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
