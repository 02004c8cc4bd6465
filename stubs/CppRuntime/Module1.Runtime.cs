// Stand-in for the C/C++ runtime that 007's Module1 calls (operator new/delete, marshal_as to
// managed strings and the other CRT functions), compiled into App as part of the partial Module1.
// Memory comes from NativeMemory.
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>operator new: size bytes of native memory.</summary>
    internal static unsafe void* @new(ulong size) => NativeMemory.Alloc((nuint)size);

    /// <summary>The sized operator delete: frees what @new gave.</summary>
    internal static unsafe void delete(void* block, ulong size) => NativeMemory.Free(block);

    /// <summary>marshal_as: a native ANSI string as a managed one; null stays null.</summary>
    internal static unsafe string ToManaged(sbyte* text) => Marshal.PtrToStringAnsi((System.IntPtr)text);
}
