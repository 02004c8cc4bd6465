namespace App.NativeHandles
{
    internal partial class NativeObjectHandle
    {
        /// <summary>
        /// Takes the handle of a kernel object.
        /// </summary>
        internal unsafe NativeObjectHandle(NativeHandleStruct* handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Hands the object back to the kernel; a second call finds nothing to release.
        /// </summary>
        private unsafe void ReleaseHandle()
        {
            Module1.ReleaseKernelObject(this.handle);
            this.handle = null;
        }
    }
}
