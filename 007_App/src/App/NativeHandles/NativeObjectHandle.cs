/*
 * Owns a pointer to a NativeHandleStruct and releases it through ReleaseHandle when disposed;
 * Dispose then suppresses finalization for this instance.
 */
using System;

namespace App.NativeHandles
{
    internal partial class NativeObjectHandle : System.IDisposable
    {
        #region privates
        private void ReleaseOnDispose()
        {
            this.ReleaseHandle();
        }

        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            // Both branches call ReleaseHandle, so the handle is released whether disposal is
            // explicit or not; only the early return differs.
            if (disposing)
            {
                this.ReleaseHandle();
                return;
            }

            this.ReleaseHandle();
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
        private unsafe NativeHandleStruct* handle;
        #endregion data
    }
}
