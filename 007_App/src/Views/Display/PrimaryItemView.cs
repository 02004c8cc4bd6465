/*
 * Collection view of HandleType16 items kept behind two native handle pointers. FillFromAvs takes
 * the array from ReadItems and passes it to the base AssignValues. Single-item writes are ignored
 * by the empty SetSingleValueToAvs override.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Collections;

namespace Views.Display
{
	[DefaultMember("Item")]
	public partial class PrimaryItemView : IndexedValueCollectionBase<HandleNamespace16.HandleType16>, IDisposable
	{
		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* itemsHandle;

		private unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* ownerHandle;

		public override void FillFromAvs()
		{
			HandleNamespace16.HandleType16[] items = ReadItems();
			base.AssignValues(items);
		}

		protected override void SetSingleValueToAvs(int index, HandleNamespace16.HandleType16 value)
		{
		}

		private void DisposeManaged()
		{
			ReleaseNativeHandles();
		}

		/// <summary>
		/// Either branch releases the native handles; disposing just routes through DisposeManaged.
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
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
