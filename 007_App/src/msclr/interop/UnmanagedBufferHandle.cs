/*
 * Owns an sbyte buffer in unmanaged memory that is handed to NativeModule.FreeMemory when the
 * object is disposed; the public Dispose also suppresses finalization. Deriving from
 * InteropInitializer runs its static constructor before the first instance exists.
 */
using System;

namespace msclr.interop
{
    internal class UnmanagedBufferHandle : App.NativeInteropSupport.InteropInitializer, System.IDisposable
    {
        #region privates

        private unsafe void ReleaseBuffer()
        {
            NativeModule.FreeMemory(this.buffer);
            System.GC.KeepAlive(this);
        }

        private unsafe void ReleaseBufferOnFinalize()
        {
            NativeModule.FreeMemory(this.buffer);
            System.GC.KeepAlive(this);
        }

        protected virtual unsafe void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            // Both paths free the same buffer; the explicit path clears the buffer pointer afterwards.
            if (disposing)
            {
                NativeModule.FreeMemory(this.buffer);
                // Nulling the pointer means anything reading buffer afterwards sees null rather
                // than the address of freed memory.
                this.buffer = null;
                System.GC.KeepAlive(this);
                return;
            }

            this.ReleaseBufferOnFinalize();
        }
        #endregion privates

        #region publics
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion publics

        #region data
        private unsafe sbyte* buffer;
        #endregion data
    }
}
