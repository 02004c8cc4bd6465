using System;

namespace cSMPyBhsATpp38pJxlRP
{
	/// <summary>
	/// FieldSummary's base: only its Dispose is used.
	/// </summary>
	public abstract class TPFWTwhsfVGpaWflxVP3<T> : IDisposable
	{
		public abstract void Dispose();
	}
}
