namespace msclr.interop
{
    internal partial class NativeStringBuffer
    {
        /// <summary>
        /// Frees the copy that Marshal.StringToHGlobalUni made; a second call finds nothing to free.
        /// </summary>
        private void FreeNativeString()
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(this.nativeString);
            this.nativeString = System.IntPtr.Zero;
        }
    }
}
