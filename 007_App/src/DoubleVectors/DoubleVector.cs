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
			Module1.hsm(this.nativeValues, index, (float)value);
			Module1.hla(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe double[] ReadAllValues()
		{
			// hsn runs before the count is read.
			Module1.hsn(this.nativeValues);
			int num = Module1.hsj(this.nativeValues);
			checked
			{
				// A count of 0 yields an empty array. A negative count throws.
				double[] array = new double[num - 1 + 1];
				int num2 = 0;
				int num3 = num - 1;
				int num4 = num2;
				if (num4 <= num3)
				{
					do
					{
						array[num4] = Module1.hsl(this.nativeValues, num4);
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
