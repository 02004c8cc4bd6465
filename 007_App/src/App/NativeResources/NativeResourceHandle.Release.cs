namespace App.NativeResources
{
    internal partial class NativeResourceHandle
    {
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
