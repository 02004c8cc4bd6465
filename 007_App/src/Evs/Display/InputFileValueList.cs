/*
 * Holds InputFileValue entries: FillFromAvs reads the current values into an array and hands the
 * whole array to the base collection's AssignValues, and disposal releases the native values
 * through ReleaseNativeValues.
 */
using System;
using BNXUxiDsFLWwAPvGXDs6;
using Collections;

namespace Evs.Display
{
    [System.Reflection.DefaultMember("Item")]
    public partial class InputFileValueList : IndexedValueCollectionBase
        <EvsValues.Values.InputFileValue>, System.IDisposable
    {
        #region privates
        private void ReleaseOnDispose()
        {
            this.ReleaseNativeValues();
        }

        public override void FillFromAvs()
        {
            EvsValues.Values.InputFileValue[] values = this.ReadValuesFromAvs();
            base.AssignValues(values);
        }

        protected override void SetSingleValueToAvs(int index, EvsValues.Values.InputFileValue value)
        {
        }

        /// <summary>
        /// Both branches release the native values; the explicit path goes through
        /// ReleaseOnDispose, which makes the same call.
        /// </summary>
        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            if (disposing)
            {
                this.ReleaseOnDispose();
                return;
            }

            this.ReleaseNativeValues();
        }
        #endregion privates

        #region publics
        /// <summary>
        /// Sealed override of the base Dispose, so subclasses customise cleanup through
        /// Dispose(bool) instead.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion publics

        #region data
        private unsafe NativeHandleStruct* nativeValues;

        private unsafe NativeHandleStruct* nativeInstance;
        #endregion data
    }
}
