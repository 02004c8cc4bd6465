using System;

namespace Evs.Display
{
	/// <summary>
	/// EvsGroup's base: only its Dispose is used.
	/// </summary>
	public abstract class EvsGroupBase : IDisposable
	{
		public abstract void Dispose();
	}
}
