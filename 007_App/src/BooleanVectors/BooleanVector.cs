/*
 * Mirrors a native integer array as a bool collection. FillFromAvs reads every element through
 * ReadAllValues and hands the array to the base class. SetSingleValueToAvs writes one element back
 * as 1 or 0 and then calls hlc. Both disposal paths end in ReleaseNativeHandles.
 */
using System;
using Collections;
using w0kbNeDsfTqVxHfd8S5m;
using System.Reflection;
using Avs.Bridge;
using BNXUxiDsFLWwAPvGXDs6;
using EvsCore.Scripting;

namespace BooleanVectors
{
	[DefaultMember("Item")]
	public partial class BooleanVector : IndexedValueCollectionBase<bool>, IDisposable
	{
		private unsafe NativeIntArray* nativeValues;

		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		public override void FillFromAvs()
		{
			bool[] value = this.ReadAllValues();
			base.AssignValues(value);
		}

		protected override unsafe void SetSingleValueToAvs(int index, bool value)
		{
			Module1.hsy(this.nativeValues, index, value ? 1 : 0);
			Module1.hlc(this.nativeValues, false);
			GC.KeepAlive(this);
		}

		private unsafe bool[] ReadAllValues()
		{
			Module1.hsz(this.nativeValues);
			int count = Module1.hsv(this.nativeValues);
			checked
			{
				bool[] array = new bool[count];
				int lastIndex = count - 1;
				int index = 0;
				// For a count of 0, lastIndex is -1 and the loop is skipped, giving an empty
				// array; for a count of 3 it fills indices 0, 1 and 2.
				if (index <= lastIndex)
				{
					do
					{
						// Any nonzero element, such as 2, becomes true.
						array[index] = (Module1.hsx(this.nativeValues, index) != 0);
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
