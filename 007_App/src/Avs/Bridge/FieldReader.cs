/*
 * Wraps a native field object for read-only queries. The constructor keeps the supplied pointer
 * and a field handle made from it by CreateField. Each query passes nativeField_ to a Module1
 * function and ends with GC.KeepAlive(this), so the object stays reachable until the native call
 * has returned. Native strings are converted with ToManaged and then handed to hmf.
 */
using System;
using System.Reflection;
using EvsCore.Scripting;

namespace Avs.Bridge
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	public sealed partial class FieldReader : IFieldReader
	{
		internal IntPtr nativeOM_;

		internal IntPtr nativeField_;

		public unsafe FieldReader(void* omToEvsPointer)
		{
			// Both native pointers are captured here. nativeField_ comes from CreateField on
			// the same pointer.
			this.nativeOM_ = new IntPtr(omToEvsPointer);
			this.nativeField_ = new IntPtr(Module1.CreateField(omToEvsPointer));
			// Keeps the new object reachable until CreateField has returned and both pointers are
			// stored.
			GC.KeepAlive(this);
		}

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeField();
		}

		public unsafe int NumberOfCoordinates
		{
			get
			{
				// The count is not cached; each read calls hlj on the native field again.
				int result = Module1.hlj(this.nativeField_.ToPointer());
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe int NumberOfCells
		{
			get
			{
				int result = Module1.GetCellCount(this.nativeField_.ToPointer());
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe int NumberOfNodeData
		{
			get
			{
				int result = Module1.GetNodeDataCount(this.nativeField_.ToPointer());
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe int NumberOfCellData
		{
			get
			{
				int result = Module1.GetCellDataCount(this.nativeField_.ToPointer());
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string GetCoordinateUnits()
		{
			sbyte* unitsText = Module1.hlm(this.nativeField_.ToPointer());
			// The managed string is made before unitsText goes to hmf, and every native string in
			// this class follows this convert-then-hmf order.
			string result = Module1.ToManaged(unitsText);
			Module1.hmf(unitsText);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe IFieldReader.FieldDataInfo GetNodeData(int index)
		{
			checked
			{
				IFieldReader.FieldDataInfo result;
				// Valid indices run from 0 to count - 1, and the count is read again on each call.
				// For a count of 3, indices 3 and -1 both return null without calling the name,
				// units or vector getters.
				if (index < Module1.GetNodeDataCount(this.nativeField_.ToPointer()) && index >= 0)
				{
					sbyte* nameText = Module1.hls(index, this.nativeField_.ToPointer());
					string name = Module1.ToManaged(nameText);
					Module1.hmf(nameText);
					sbyte* unitsText = Module1.hlu(index, this.nativeField_.ToPointer());
					bool vectorData;
					string units = Module1.ToManaged(unitsText);
					Module1.hmf(unitsText);
					vectorData = Module1.hlk(index, this.nativeField_.ToPointer());
					IFieldReader.FieldDataInfo fieldDataInfo = new IFieldReader.FieldDataInfo(name, units, vectorData);
					GC.KeepAlive(this);
					result = fieldDataInfo;
				}
				else
				{
					GC.KeepAlive(this);
					result = null;
				}
				return result;
			}
		}

		public unsafe IFieldReader.FieldDataInfo GetCellData(int index)
		{
			checked
			{
				IFieldReader.FieldDataInfo result;
				// This applies the same bounds rule as GetNodeData, checked against the cell-data
				// count; only the three native getters differ.
				if (index < Module1.GetCellDataCount(this.nativeField_.ToPointer()) && index >= 0)
				{
					sbyte* nameText = Module1.hlq(index, this.nativeField_.ToPointer());
					string name = Module1.ToManaged(nameText);
					Module1.hmf(nameText);
					sbyte* unitsText = Module1.hli(index, this.nativeField_.ToPointer());
					bool vectorData;
					string units = Module1.ToManaged(unitsText);
					Module1.hmf(unitsText);
					vectorData = Module1.hlt(index, this.nativeField_.ToPointer());
					IFieldReader.FieldDataInfo fieldDataInfo = new IFieldReader.FieldDataInfo(name, units, vectorData);
					GC.KeepAlive(this);
					result = fieldDataInfo;
				}
				else
				{
					GC.KeepAlive(this);
					result = null;
				}
				return result;
			}
		}

		/// <summary>
		/// Both branches release through ReleaseNativeField, so disposing and finalizing free the same resources.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseManagedResources();
			}
			else
			{
				this.ReleaseNativeField();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Called after the release so the runtime does not also finalize the object.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
