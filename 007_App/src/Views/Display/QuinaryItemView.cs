/*
 * Collection view of HandleTargetType35 items kept behind two native handle pointers. FillFromAvs
 * takes the array from ReadItems and passes it to the base AssignValues. Single-item writes are
 * ignored by the empty SetSingleValueToAvs override.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Collections;

namespace Views.Display
{
	[DefaultMember("Item")]
	public partial class QuinaryItemView : IndexedValueCollectionBase<N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35>, IDisposable
	{
		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* itemsHandle;

		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* ownerHandle;

		public override void FillFromAvs()
		{
			N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35[] items = ReadItems();
			base.AssignValues(items);
		}

		protected override void SetSingleValueToAvs(int index, N0fL0Dh5Z3AA5QZGWdFg.HandleTargetType35 value)
		{
		}

		private void DisposeManaged()
		{
			ReleaseNativeHandles();
		}

		/// <summary>
		/// Both branches end in ReleaseNativeHandles; the disposing path merely goes through
		/// DisposeManaged first.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNativeHandles();
			}
		}

		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
