// Stand-in for the native visualisation kernel's field functions that 007's FieldReader calls (the
// field made from an object pointer, its counts, coordinate units and the node and cell data's
// names, units and vector flags), compiled into App as part of the partial Module1. Strings come
// back as kernel copies that the caller frees with hmf.

internal partial class Module1
{
    /// <summary>Makes a field from the object pointer; ReleaseKernelObject ends it.</summary>
    internal static unsafe void* CreateField(void* fieldObject) => NativeKernel.Add(NativeKernel.Get<KernelField>(fieldObject));

    /// <summary>The number of coordinates.</summary>
    internal static unsafe int hlj(void* field) => NativeKernel.Get<KernelField>(field).Coordinates;

    /// <summary>The number of cells.</summary>
    internal static unsafe int GetCellCount(void* field) => NativeKernel.Get<KernelField>(field).Cells;

    /// <summary>The number of node data.</summary>
    internal static unsafe int GetNodeDataCount(void* field) => NativeKernel.Get<KernelField>(field).NodeData.Length;

    /// <summary>The number of cell data.</summary>
    internal static unsafe int GetCellDataCount(void* field) => NativeKernel.Get<KernelField>(field).CellData.Length;

    internal static unsafe sbyte* hlm(void* field) => NativeKernel.NewString(NativeKernel.Get<KernelField>(field).CoordinateUnits);

    internal static unsafe sbyte* hls(int index, void* field) => NativeKernel.NewString(NativeKernel.Get<KernelField>(field).NodeData[index].Name);

    internal static unsafe sbyte* hlu(int index, void* field) => NativeKernel.NewString(NativeKernel.Get<KernelField>(field).NodeData[index].Units);

    internal static unsafe bool hlk(int index, void* field) => NativeKernel.Get<KernelField>(field).NodeData[index].IsVector;

    internal static unsafe sbyte* hlq(int index, void* field) => NativeKernel.NewString(NativeKernel.Get<KernelField>(field).CellData[index].Name);

    internal static unsafe sbyte* hli(int index, void* field) => NativeKernel.NewString(NativeKernel.Get<KernelField>(field).CellData[index].Units);

    internal static unsafe bool hlt(int index, void* field) => NativeKernel.Get<KernelField>(field).CellData[index].IsVector;
}
