using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;

namespace Collections
{
	/// <summary>
	/// A native value array seen as a .NET collection. FillFromAvs reads the native values and hands
	/// them over through AssignValues; setting an item stores it and writes it through
	/// SetSingleValueToAvs, which does nothing unless a subclass writes it back.
	/// </summary>
	public abstract class IndexedValueCollectionBase<T> : IReadOnlyList<T>, IDisposable
	{
		private T[] values = Array.Empty<T>();

		public T this[int index]
		{
			get
			{
				return this.values[index];
			}
			set
			{
				this.values[index] = value;
				this.SetSingleValueToAvs(index, value);
			}
		}

		public int Count => this.values.Length;

		protected void AssignValues(T[] newValues)
		{
			this.values = newValues;
		}

		public virtual void FillFromAvs()
		{
		}

		protected virtual void SetSingleValueToAvs(int index, T value)
		{
		}

		public abstract void Dispose();

		/// <summary>
		/// The managed objects that the kernel's list holds as GC handles, in order.
		/// </summary>
		private protected static unsafe T[] ReadHandleTargets(NativeHandleStruct* list)
		{
			T[] items = new T[Module1.GetObjectCount(list)];
			for (int index = 0; index < items.Length; index++)
			{
				items[index] = (T)GCHandle.FromIntPtr(Module1.GetObjectAt(list, index)).Target;
			}
			return items;
		}

		/// <summary>
		/// Hands the handle back to the kernel; a second call finds nothing to release.
		/// </summary>
		private protected static unsafe void ReleaseHandle(ref NativeHandleStruct* handle)
		{
			Module1.ReleaseKernelObject(handle);
			handle = null;
		}

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)this.values).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	}
}
