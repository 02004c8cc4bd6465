/*
 * Copies a managed string into unmanaged UTF-16 memory for native code and frees that memory when
 * disposed; the caller's char pointer stays valid only while this object has not been disposed.
 */
using System;

namespace msclr.interop
{
    internal partial class
        NativeStringBuffer : App.NativeInteropSupport.InteropInitializer, System.IDisposable
    {
        #region privates
        private void ReleaseOnDispose()
        {
            this.FreeNativeString();
        }

        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            // Both branches call FreeNativeString.
            if (disposing)
            {
                this.FreeNativeString();
                return;
            }

            this.FreeNativeString();
        }
        #endregion privates

        #region publics
        public unsafe NativeStringBuffer(
            char** destination,
            string text)
        {
            // StringToHGlobalUni allocates the copy with a terminating null character; for a null
            // text it returns IntPtr.Zero, which then becomes a null char pointer.
            this.nativeString = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(text);

            *destination = (char*)this.nativeString;
            System.GC.KeepAlive(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion publics

        #region data
        private System.IntPtr nativeString;
        #endregion data
    }
}
