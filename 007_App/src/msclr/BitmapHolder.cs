/*
 * Owns one System.Drawing.Bitmap and disposes it when it is replaced or when the holder is
 * disposed. GetBitmap and op_MemberSelection return the held bitmap while the holder keeps
 * ownership.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace msclr
{
	internal class BitmapHolder: IDisposable
	{
		private System.Drawing.Bitmap bitmap;

		public BitmapHolder(System.Drawing.Bitmap value)
		{
			bitmap = value;
		}

		public System.Drawing.Bitmap GetBitmap()
		{
			return bitmap;
		}

		[SpecialName]
		public System.Drawing.Bitmap op_MemberSelection()
		{
			return bitmap;
		}

		public void SetBitmap(System.Drawing.Bitmap value)
		{
			// Setting the same bitmap again does nothing, so it is not disposed while still held.
			// A different value disposes the old bitmap first.
			if (bitmap != value)
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
				bitmap = value;
			}
		}

		private void DisposeBitmap()
		{
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool HasBitmap()
		{
			return bitmap != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeBitmap();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
