// Stand-in for the native visualisation kernel's array functions that 007's vectors and views call
// (sync, count, get, set and commit per element kind; the gcroot lists; releasing an object; freeing
// a kernel string), compiled into App as part of the partial Module1. Over the objects in KernelObjects.cs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;
using g0t3XwDeP7exh051BXbn;
using iU2l4xDe3jrmMGDTMR5S;
using QtUDA6Dskif83SbmpmxN;
using w0kbNeDsfTqVxHfd8S5m;

internal partial class Module1
{
    /// <summary>Sync: the working copy takes the stored values.</summary>
    internal static unsafe void hsn(NativeDoubleArray* array) => Sync<double>(array);

    internal static unsafe int hsj(NativeDoubleArray* array) => NativeKernel.Get<ValueArray<double>>(array).Working.Count;

    internal static unsafe double hsl(NativeDoubleArray* array, int index) => NativeKernel.Get<ValueArray<double>>(array).Working[index];

    internal static unsafe void hsm(NativeDoubleArray* array, int index, double value) => NativeKernel.Get<ValueArray<double>>(array).Working[index] = value;

    /// <summary>Commit: the working copy is stored. The kernel stand-in has no listeners to notify.</summary>
    internal static unsafe void hla(NativeDoubleArray* array, bool notify) => Commit<double>(array);

    internal static unsafe void hsz(NativeIntArray* array) => Sync<int>(array);

    internal static unsafe int hsv(NativeIntArray* array) => NativeKernel.Get<ValueArray<int>>(array).Working.Count;

    internal static unsafe int hsx(NativeIntArray* array, int index) => NativeKernel.Get<ValueArray<int>>(array).Working[index];

    internal static unsafe void hsy(NativeIntArray* array, int index, int value) => NativeKernel.Get<ValueArray<int>>(array).Working[index] = value;

    internal static unsafe void hlc(NativeIntArray* array, bool notify) => Commit<int>(array);

    internal static unsafe void hst(NativePointerArray* array) => Sync<IntPtr>(array);

    internal static unsafe int hsp(NativePointerArray* array) => NativeKernel.Get<ValueArray<IntPtr>>(array).Working.Count;

    internal static unsafe void* hsr(NativePointerArray* array, int index) => NativeKernel.Get<ValueArray<IntPtr>>(array).Working[index].ToPointer();

    internal static unsafe void hss(NativePointerArray* array, int index, void* value) => NativeKernel.Get<ValueArray<IntPtr>>(array).Working[index] = (IntPtr)value;

    internal static unsafe void hlb(NativePointerArray* array, bool notify) => Commit<IntPtr>(array);

    internal static unsafe void SyncStrings(NativeStringArray* array) => Sync<string>(array);

    internal static unsafe int GetStringCount(NativeStringArray* array) => NativeKernel.Get<ValueArray<string>>(array).Working.Count;

    /// <summary>A copy of the string, which the caller frees with hmf.</summary>
    internal static unsafe sbyte* GetStringAt(NativeStringArray* array, int index) =>
        NativeKernel.NewString(NativeKernel.Get<ValueArray<string>>(array).Working[index]);

    /// <summary>How many managed objects the list holds.</summary>
    internal static unsafe int GetObjectCount(NativeHandleStruct* list) => NativeKernel.Get<ObjectList>(list).Handles.Length;

    /// <summary>The GC handle of the object at index.</summary>
    internal static unsafe nint GetObjectAt(NativeHandleStruct* list, int index) => NativeKernel.Get<ObjectList>(list).Handles[index];

    /// <summary>Hands an object back to the kernel (null does nothing).</summary>
    internal static unsafe void ReleaseKernelObject(void* kernelObject) => NativeKernel.Release(kernelObject);

    /// <summary>Frees a string the kernel handed out.</summary>
    internal static unsafe void hmf(void* text) => Marshal.FreeHGlobal((IntPtr)text);

    private static unsafe void Sync<T>(void* array)
    {
        ValueArray<T> values = NativeKernel.Get<ValueArray<T>>(array);
        values.Working = new List<T>(values.Stored);
    }

    private static unsafe void Commit<T>(void* array)
    {
        ValueArray<T> values = NativeKernel.Get<ValueArray<T>>(array);
        values.Stored = new List<T>(values.Working);
    }
}
