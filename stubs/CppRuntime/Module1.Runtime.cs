// Stand-in for the C/C++ runtime that 007's Module1 calls (operator new/delete, the allocator and
// std containers' clean-up and copy helpers, gcroot release, marshal_as to managed strings and
// MultiByteToWideChar), compiled into App as part of the partial Module1. Memory comes from
// NativeMemory; a container is laid out as three pointers (first, last, end of storage), a list
// as its head node and a node's links first, and a gcroot holds its GC handle at offset 0.
using System;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    /// <summary>operator new: size bytes of native memory.</summary>
    internal static unsafe void* @new(ulong size) => NativeMemory.Alloc((nuint)size);

    /// <summary>The sized operator delete: frees what @new gave.</summary>
    internal static unsafe void delete(void* block, ulong size) => NativeMemory.Free(block);

    /// <summary>free.</summary>
    internal static unsafe void NativeFree(nuint block) => NativeMemory.Free((void*)block);

    /// <summary>delete of a single object.</summary>
    internal static unsafe void DeleteCn(nuint block) => NativeMemory.Free((void*)block);

    /// <summary>The allocator's path for blocks of 4096 bytes or more: 32-byte aligned.</summary>
    internal static unsafe void* AllocateAligned(ulong size) => NativeMemory.AlignedAlloc((nuint)size, 32);

    internal static void ThrowLengthError() => throw new InvalidOperationException("The requested length is too long.");

    /// <summary>Storage as the allocator gives it: blocks of 4096 bytes or more aligned.</summary>
    internal static unsafe void* Allocate(ulong size) => size >= 4096 ? AllocateAligned(size) : @new(size);

    /// <summary>Frees storage on the same size split as Allocate.</summary>
    private static unsafe void Deallocate(void* block, ulong size)
    {
        if (size >= 4096)
        {
            NativeMemory.AlignedFree(block);
        }
        else
        {
            NativeMemory.Free(block);
        }
    }

    /// <summary>A container's _Tidy: frees its storage and empties it.</summary>
    private static unsafe void TidyContainer(void* container)
    {
        byte** pointers = (byte**)container;
        if (pointers[0] != null)
        {
            Deallocate(pointers[0], (ulong)(pointers[2] - pointers[0]));
        }
        pointers[0] = pointers[1] = pointers[2] = null;
    }

    internal static unsafe void TidyAm(std.StdBlockAm* container) => TidyContainer(container);

    internal static unsafe void TidyAn(std.StdBlockAn* container) => TidyContainer(container);

    internal static unsafe void TidyBd(std.StdBlockBd* container) => TidyContainer(container);

    internal static unsafe void TidyBw(std.StdBlockBw* container) => TidyContainer(container);

    internal static unsafe void TidyDu(std.NativeBlock* container) => TidyContainer(container);

    internal static unsafe void TidyEb(std.StdBlockEb* container) => TidyContainer(container);

    internal static unsafe void TidyEq(std.StdBlockEq* container) => TidyContainer(container);

    /// <summary>Frees a list's nodes after its head and links the head to itself.</summary>
    internal static unsafe void FreeNodesCe(std.StdBlockCe* list, nint head)
    {
        if (head == 0)
        {
            return;
        }
        nint* headLinks = (nint*)head;
        nint node = headLinks[0];
        headLinks[0] = headLinks[1] = head;
        while (node != head)
        {
            nint next = ((nint*)node)[0];
            NativeMemory.Free((void*)node);
            node = next;
        }
    }

    /// <summary>Frees a list's head node.</summary>
    internal static unsafe void FreeHeadCe(std.StdBlockCe* list, nint head)
    {
        NativeMemory.Free((void*)head);
        *(nint*)list = 0;
    }

    /// <summary>Copies [first, last) to destination and returns the end of the copy.</summary>
    private static unsafe byte* CopyRange(byte* first, byte* last, byte* destination)
    {
        long count = last - first;
        Buffer.MemoryCopy(first, destination, count, count);
        return destination + count;
    }

    internal static unsafe std.StdBlockAl* CopyRangeAlCore(std.StdBlockAl* first, std.StdBlockAl* last, std.StdBlockAl* destination) =>
        (std.StdBlockAl*)CopyRange((byte*)first, (byte*)last, (byte*)destination);

    internal static unsafe double* CopyRangeDoubleCore(double* first, double* last, double* destination) =>
        (double*)CopyRange((byte*)first, (byte*)last, (byte*)destination);

    internal static unsafe byte* CopyBytesCore(byte* first, byte* last, byte* destination) => CopyRange(first, last, destination);

    /// <summary>A gcroot's destructor: frees its GC handle, leaving the object to the collector.</summary>
    private static unsafe void FreeGcRoot(void* root)
    {
        if (*(nint*)root != 0)
        {
            GCHandle.FromIntPtr(*(nint*)root).Free();
            *(nint*)root = 0;
        }
    }

    internal static unsafe void ReleaseNativeSlot(std.NativeSlot* slot) => FreeGcRoot(slot);

    internal static unsafe void ReleaseConnection(Layout16Extra.Block16Extra* node) => FreeGcRoot(node);

    internal static unsafe void ReleaseNodeDe(NativeNodeDe* node) => FreeGcRoot(node);

    internal static unsafe void ReleaseOptionsBuffer(OptionsBuffer* options) => FreeGcRoot(options);

    internal static unsafe void ReleasePolHandleCore(PolHandleCore* handle) => FreeGcRoot(handle);

    internal static unsafe void ReleaseTnpHandleCore(TnpHandleCore* handle) => FreeGcRoot(handle);

    /// <summary>An auto_gcroot's destructor: disposes the object it owns, then frees the handle.</summary>
    internal static unsafe void ReleaseEa(msclr.AutoGcRootEa* root)
    {
        if (*(nint*)root != 0)
        {
            (GCHandle.FromIntPtr(*(nint*)root).Target as IDisposable)?.Dispose();
        }
        FreeGcRoot(root);
    }

    /// <summary>marshal_as: a native ANSI string as a managed one; null stays null.</summary>
    internal static unsafe string ToManaged(sbyte* text) => Marshal.PtrToStringAnsi((IntPtr)text);

    /// <summary>marshal_as: a native string as a managed one.</summary>
    internal static unsafe string ToManaged(NativeString* text) =>
        text->Length == 0 ? string.Empty : Marshal.PtrToStringAnsi((IntPtr)text->Text, (int)text->Length);

    internal static unsafe bool IsEmpty(NativeString* text) => text->Length == 0;

    /// <summary>The native string's destructor: frees its characters.</summary>
    internal static unsafe void CloseStreamHandle(NativeString* text)
    {
        NativeMemory.Free(text->Text);
        text->Text = null;
        text->Length = 0;
    }

    /// <summary>
    /// Converts count bytes of the thread's code page to UTF-16; with no output buffer it returns
    /// the length needed. 0 means failure (the output is too small).
    /// </summary>
    internal static unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* text, int count, char* output, int outputSize)
    {
        int length = Encoding.Default.GetCharCount((byte*)text, count);
        if (output == null)
        {
            return length;
        }
        return length > outputSize ? 0 : Encoding.Default.GetChars((byte*)text, count, output, outputSize);
    }

    /// <summary>A native string holding a copy of value, as the kernel hands one over; its
    /// destructor (CloseStreamHandle) frees the copy.</summary>
    internal static unsafe NativeString NewNativeString(string value)
    {
        byte[] bytes = Encoding.Default.GetBytes(value);
        sbyte* text = (sbyte*)NativeMemory.Alloc((nuint)bytes.Length + 1);
        Marshal.Copy(bytes, 0, (IntPtr)text, bytes.Length);
        text[bytes.Length] = 0;
        return new NativeString { Text = text, Length = bytes.Length };
    }
}

/// <summary>
/// A native string (std::string): its characters and their count.
/// </summary>
internal unsafe struct NativeString
{
    public sbyte* Text;
    public long Length;
}
