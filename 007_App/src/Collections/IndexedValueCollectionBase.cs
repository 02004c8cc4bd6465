using System;
using System.Collections;
using System.Collections.Generic;

namespace oZHNwghss1unq4ojf7Ig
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

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)this.values).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	}
}
