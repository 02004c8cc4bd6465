/*
 * Mirrors a native integer array as an int collection, using the same Module1 calls as the bool
 * vector but storing values unchanged. FillFromAvs loads all elements through ReadAllValues.
 * SetSingleValueToAvs writes one element with hsy and then calls hlc. Disposal releases the native
 * handles on both paths.
 */
using System;
using Collections;
using w0kbNeDsfTqVxHfd8S5m;
using System.Reflection;
using Avs.Bridge;
using BNXUxiDsFLWwAPvGXDs6;
using EvsCore.Scripting;

namespace Int32Vectors
{
	[DefaultMember("Item")]
	public partial class Int32Vector : IndexedValueCollectionBase<int>, IDisposable
	{
		private unsafe NativeIntArray* nativeValues;

		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		public override void FillFromAvs()
		{
			int[] value = this.ReadAllValues();
			base.AssignValues(value);
		}

		protected override unsafe void SetSingleValueToAvs(int index, int value)
		{
			Module1.hsy(this.nativeValues, index, value);
			Module1.hlc(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe int[] ReadAllValues()
		{
			// hsz is called before hsv reads the count, matching the order used in the other
			// vector readers.
			Module1.hsz(this.nativeValues);
			int count = Module1.hsv(this.nativeValues);
			checked
			{
				int[] array = new int[count];
				int lastIndex = count - 1;
				int index = 0;
				// With a count of 0 the loop body never runs and an empty array is returned.
				if (index <= lastIndex)
				{
					do
					{
						array[index] = Module1.hsx(this.nativeValues, index);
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
