// Stand-in for the native visualisation kernel's objects that it hands to 007's wrappers and to
// Module1: value arrays, lists of managed objects (gcroots), fields, groups of named numbers,
// objects whose managed value the presentation reads, and plain object handles, with the native
// structs 007 points at. Compiled into App. Each object is kept in managed storage, keyed by the
// native pointer handed out for it; the host (or a test) creates one here as the kernel would, and
// what a wrapper reads back is what was stored.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The kernel's live objects, keyed by the pointer each was handed out under.
/// </summary>
internal static class NativeKernel
{
    private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();

    /// <summary>Hands out a new native pointer for the object.</summary>
    internal static unsafe void* Add(object state)
    {
        void* pointer = NativeMemory.Alloc(1);
        lock (objects)
        {
            objects.Add((IntPtr)pointer, state);
        }
        return pointer;
    }

    /// <summary>The object behind a live pointer; a released or unknown pointer is refused.</summary>
    internal static unsafe T Get<T>(void* pointer) where T : class
    {
        lock (objects)
        {
            if (objects.TryGetValue((IntPtr)pointer, out object state))
            {
                return (T)state;
            }
        }
        throw new InvalidOperationException("No live kernel object at this pointer.");
    }

    internal static unsafe bool IsLive(void* pointer)
    {
        lock (objects)
        {
            return objects.ContainsKey((IntPtr)pointer);
        }
    }

    /// <summary>Ends the object and frees its pointer. Null does nothing, as with delete; a second
    /// release of the same pointer is refused.</summary>
    internal static unsafe void Release(void* pointer)
    {
        if (pointer == null)
        {
            return;
        }
        object state;
        lock (objects)
        {
            if (!objects.Remove((IntPtr)pointer, out state))
            {
                throw new InvalidOperationException("The kernel object at this pointer was already released.");
            }
        }
        (state as IDisposable)?.Dispose();
        NativeMemory.Free(pointer);
    }

    /// <summary>A value array as the kernel holds it: TNative is the element struct 007 points at.</summary>
    internal static unsafe TNative* CreateArray<TNative, TValue>(params TValue[] values) where TNative : unmanaged =>
        (TNative*)Add(new ValueArray<TValue>(values));

    /// <summary>What the kernel holds in the array (its committed values).</summary>
    internal static unsafe TValue[] StoredValues<TValue>(void* array) => Get<ValueArray<TValue>>(array).Stored.ToArray();

    /// <summary>A list of managed objects the kernel holds through gcroots.</summary>
    internal static unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* CreateObjectList(params object[] items) =>
        (BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct*)Add(new ObjectList(items));

    /// <summary>A kernel object that a wrapper only holds and releases (a group, an owner).</summary>
    internal static unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* CreateObject() =>
        (BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct*)Add(new object());

    /// <summary>The object a field is made from: its counts, coordinate units and data.</summary>
    internal static unsafe void* CreateFieldObject(int coordinates, int cells, string coordinateUnits, FieldDatum[] nodeData, FieldDatum[] cellData) =>
        Add(new KernelField(coordinates, cells, coordinateUnits, nodeData, cellData));

    /// <summary>A group of named number entries.</summary>
    internal static unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* CreateGroup(Dictionary<string, double> entries) =>
        (BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct*)Add(entries);

    /// <summary>A kernel object (a datamap, an opacity function) whose managed value the
    /// presentation reads through a GC handle.</summary>
    internal static unsafe BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct* CreateManagedValue(object value) =>
        (BNXUxiDsFLWwAPvGXDs6.NativeHandleStruct*)Add(new ManagedValue(value));

    /// <summary>A string the kernel hands out; hmf frees it.</summary>
    internal static unsafe sbyte* NewString(string value) => (sbyte*)Marshal.StringToHGlobalAnsi(value);
}

/// <summary>
/// A kernel value array: the values stored, and the working copy that sync fills, get and set use,
/// and commit stores.
/// </summary>
internal sealed class ValueArray<T>
{
    internal ValueArray(T[] values)
    {
        Stored = new List<T>(values);
    }

    internal List<T> Stored;

    internal List<T> Working = new List<T>();
}

/// <summary>
/// Managed objects held by the kernel through GC handles; releasing the list frees the handles.
/// </summary>
internal sealed class ObjectList : IDisposable
{
    internal ObjectList(object[] items)
    {
        Handles = Array.ConvertAll(items, item => GCHandle.ToIntPtr(GCHandle.Alloc(item)));
    }

    internal IntPtr[] Handles;

    public void Dispose()
    {
        foreach (IntPtr handle in Handles)
        {
            GCHandle.FromIntPtr(handle).Free();
        }
    }
}

/// <summary>
/// A kernel object's managed value, and the native block holding it behind a GC handle at offset 8;
/// ending the object frees both.
/// </summary>
internal sealed unsafe class ManagedValue : IDisposable
{
    private readonly object value;
    private byte* block;

    internal ManagedValue(object value)
    {
        this.value = value;
    }

    internal byte* GetBlock()
    {
        if (block == null)
        {
            block = (byte*)NativeMemory.AllocZeroed(16);
            *(nint*)(block + 8) = GCHandle.ToIntPtr(GCHandle.Alloc(value));
        }
        return block;
    }

    public void Dispose()
    {
        if (block != null)
        {
            GCHandle.FromIntPtr(*(nint*)(block + 8)).Free();
            NativeMemory.Free(block);
            block = null;
        }
    }
}

/// <summary>A node or cell datum of a field.</summary>
internal sealed record FieldDatum(string Name, string Units, bool IsVector);

internal sealed record KernelField(int Coordinates, int Cells, string CoordinateUnits, FieldDatum[] NodeData, FieldDatum[] CellData);

namespace BNXUxiDsFLWwAPvGXDs6
{
    /// <summary>A handle to a kernel object.</summary>
    internal struct NativeHandleStruct
    {
    }
}

namespace iU2l4xDe3jrmMGDTMR5S
{
    /// <summary>A kernel array of doubles.</summary>
    internal struct NativeDoubleArray
    {
    }
}

namespace w0kbNeDsfTqVxHfd8S5m
{
    /// <summary>A kernel array of ints (flags are stored as ints too).</summary>
    internal struct NativeIntArray
    {
    }
}

namespace QtUDA6Dskif83SbmpmxN
{
    /// <summary>A kernel array of pointers.</summary>
    internal struct NativePointerArray
    {
    }
}

namespace g0t3XwDeP7exh051BXbn
{
    /// <summary>A kernel array of strings.</summary>
    internal struct NativeStringArray
    {
    }
}

/// <summary>A kernel colour: 8-bit alpha, red, green and blue.</summary>
internal struct EvsColor
{
    public byte Alpha;
    public byte Red;
    public byte Green;
    public byte Blue;
}
