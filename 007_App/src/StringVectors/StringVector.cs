/*
 * Exposes native string values as a string collection: FillFromAvs takes the array from
 * ReadAllValues and passes it to the base AssignValues. Both disposal paths release the native
 * handles, and the public Dispose then suppresses finalization.
 */
using System;
using Collections;
using g0t3XwDeP7exh051BXbn;
using System.Reflection;
using Avs.Bridge;
using EvsCore.Scripting;
using BNXUxiDsFLWwAPvGXDs6;

namespace StringVectors
{
	[DefaultMember("Item")]
	public partial class StringVector : IndexedValueCollectionBase<string>, IDisposable
	{
		private unsafe NativeStringArray* nativeValues;

		private unsafe NativeHandleStruct* nativeHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		public override void FillFromAvs()
		{
			string[] value = this.ReadAllValues();
			base.AssignValues(value);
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
