using System;

namespace FieldMetadata
{
	/// <summary>
	/// FieldSummary's base: only its Dispose is used.
	/// </summary>
	public abstract class FieldSummaryBase<T> : IDisposable
	{
		public abstract void Dispose();
	}
}
