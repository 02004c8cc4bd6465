/*
 * Collection view of HandleTargetType26 items kept behind two native handle pointers. FillFromAvs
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
	public partial class OctonaryItemView : IndexedValueCollectionBase<ta5xNyh0m0ubdPq0om2Q.HandleTargetType26>, IDisposable
	{
		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* itemsHandle;

		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* ownerHandle;

		public override void FillFromAvs()
		{
			ta5xNyh0m0ubdPq0om2Q.HandleTargetType26[] items = ReadItems();
			base.AssignValues(items);
		}

		protected override void SetSingleValueToAvs(int index, ta5xNyh0m0ubdPq0om2Q.HandleTargetType26 value)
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
