/*
 * Stands for a fixed-size native block that managed code handles only through pointers; Assign and
 * Destroy forward to NativeModule's AssignBlock and DestroyBlock.
 */
namespace std
{
    /// <summary>
    /// Size = 24 fixes the layout at 24 bytes, more than the single 8-byte long field, so the
    /// remaining bytes are opaque to managed code.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeBlock
    {
        #region subtypes
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
        [System.Runtime.CompilerServices.NativeCppClass]
        internal struct _Reallocation_guard2
        {
            private long storage;
        }
        #endregion subtypes

        #region operators
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Assign(NativeBlock* target, NativeBlock* source)
        {
            NativeBlock* ptr = target;
            // Only the target is checked; a null target skips the call.
            if (ptr != null)
            {
                NativeModule.AssignBlock(ptr, source);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destroy(NativeBlock* block)
        {
            NativeModule.DestroyBlock(block);
        }
        #endregion operators

        #region data
        private long storage;
        #endregion data
    }
}
