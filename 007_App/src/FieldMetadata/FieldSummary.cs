/*
 * Holds summary values for one field as plain get/set properties with no validation, alongside two
 * native handles. Both disposal paths call ReleaseNativeHandles, and the public Dispose then
 * suppresses finalization.
 */
using System;
using System.Reflection;
using Avs.Bridge;
using BNXUxiDsFLWwAPvGXDs6;
using EvsCore.Scripting;

namespace FieldMetadata
{
	[DefaultMember("Item")]
	public partial class FieldSummary : FieldSummaryBase<double>, IDisposable
	{
		private double minimum;

		private double maximum;

		private string name;

		private string units;

		private int vectorLength;

		private int id;

		private int nullFlag;

		private double nullValue;

		private int state;

		private unsafe NativeHandleStruct* nativeHandle;

		private unsafe NativeHandleStruct* secondaryHandle;

		private void ReleaseManagedResources()
		{
			this.ReleaseNativeHandles();
		}

		/// <summary>
		/// Minimum and Maximum are stored independently; nothing here keeps Minimum at or below
		/// Maximum.
		/// </summary>
		public double Minimum
		{
			get
			{
				return this.minimum;
			}
			set
			{
				this.minimum = value;
			}
		}

		public double Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				this.maximum = value;
			}
		}

		/// <summary>
		/// Name and Units store whatever reference is given, including null.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Units
		{
			get
			{
				return this.units;
			}
			set
			{
				this.units = value;
			}
		}

		/// <summary>
		/// VectorLength accepts any int, including zero or negative values.
		/// </summary>
		public int VectorLength
		{
			get
			{
				return this.vectorLength;
			}
			set
			{
				this.vectorLength = value;
			}
		}

		public int Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		/// <summary>
		/// NullFlag and NullValue are separate fields, so setting one leaves the other unchanged.
		/// </summary>
		public int NullFlag
		{
			get
			{
				return this.nullFlag;
			}
			set
			{
				this.nullFlag = value;
			}
		}

		public double NullValue
		{
			get
			{
				return this.nullValue;
			}
			set
			{
				this.nullValue = value;
			}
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
