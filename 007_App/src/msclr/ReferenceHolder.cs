/*
 * Wraps one IManagedResource so it can be used through op_MemberSelection and disposed together
 * with the holder; disposing the holder disposes the wrapped resource when one is held.
 */
using System;

namespace msclr
{
    internal class ReferenceHolder : System.IDisposable
    {
        #region privates
        private void DisposeReference()
        {
            // A holder built with null skips the inner Dispose. The reference is kept after
            // disposal, so a second Dispose on the holder disposes the resource again.
            if (this.HasReference())
            {
                this.reference.Dispose();
            }
            System.GC.KeepAlive(this);
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool HasReference()
        {
            return this.reference != null;
        }

        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            this.DisposeReference();
        }
        #endregion privates

        #region publics
        public ReferenceHolder(IManagedResource resource)
        {
            this.reference = resource;
        }

        /// <summary>
        /// Returns the stored reference as is, null included.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public IManagedResource op_MemberSelection()
        {
            return this.reference;
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion publics

        #region data
        private IManagedResource reference;
        #endregion data
    }
}
