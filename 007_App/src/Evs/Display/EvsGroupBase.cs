using System;

namespace K1bxRQhs7qkAuLXa0eHo
{
	/// <summary>
	/// EvsGroup's base: only its Dispose is used.
	/// </summary>
	public abstract class v0KspMhs85Q6emrCxcQO : IDisposable
	{
		public abstract void Dispose();
	}
}
