/*
 * Mirrors a native double array as a collection of doubles. FillFromAvs copies every element
 * through ReadAllValues into the base class. SetSingleValueToAvs writes a single element with hsm
 * and then calls hla. Either disposal path releases the native handles.
 */
using System;
using Collections;
using iU2l4xDe3jrmMGDTMR5S;
using BNXUxiDsFLWwAPvGXDs6;
using System.Reflection;
using Avs.Bridge;
using EvsCore.Scripting;

namespace DoubleVectors
{
	[DefaultMember("Item")]
	public partial class DoubleVector : IndexedValueCollectionBase<double>, IDisposable
	{
		private unsafe NativeDoubleArray* nativeValues;

		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		public override void FillFromAvs()
		{
			double[] value = this.ReadAllValues();
			base.AssignValues(value);
		}

		protected override unsafe void SetSingleValueToAvs(int index, double value)
		{
			Module1.hsm(this.nativeValues, index, value);
			Module1.hla(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe double[] ReadAllValues()
		{
			// hsn runs before the count is read, so hsj sees the array only after that call.
			Module1.hsn(this.nativeValues);
			int count = Module1.hsj(this.nativeValues);
			checked
			{
				double[] array = new double[count];
				int lastIndex = count - 1;
				int index = 0;
				// A count of 0 makes lastIndex -1 and skips the loop; a count of 2 reads indices 0
				// and 1 with hsl.
				if (index <= lastIndex)
				{
					do
					{
						array[index] = Module1.hsl(this.nativeValues, index);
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
