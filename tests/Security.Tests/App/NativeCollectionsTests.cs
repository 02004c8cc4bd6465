using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Avs.Bridge;
using BNXUxiDsFLWwAPvGXDs6;
using BooleanVectors;
using DoubleVectors;
using Evs.Display;
using FieldMetadata;
using g0t3XwDeP7exh051BXbn;
using Int32Vectors;
using IntPtrVectors;
using iU2l4xDe3jrmMGDTMR5S;
using QtUDA6Dskif83SbmpmxN;
using StringVectors;
using Views.Display;
using w0kbNeDsfTqVxHfd8S5m;
using Xunit;

namespace Security.Tests.App
{
    public unsafe class NativeCollectionsTests
    {
        [Fact]
        public void VectorsReadTheKernelArrayWriteOneValueBackAndReleaseIt()
        {
            var doubles = NativeKernel.CreateArray<NativeDoubleArray, double>(1.5, -2, 8);
            var owner = NativeKernel.CreateObject();
            var doubleVector = new DoubleVector(doubles, owner);
            doubleVector.FillFromAvs();
            Assert.Equal(new[] { 1.5, -2, 8 }, doubleVector);
            doubleVector[1] = 0.1;
            Assert.Equal(new[] { 1.5, 0.1, 8 }, NativeKernel.StoredValues<double>(doubles));
            doubleVector.Dispose();
            doubleVector.Dispose();
            Assert.False(NativeKernel.IsLive(doubles) || NativeKernel.IsLive(owner));

            var ints = NativeKernel.CreateArray<NativeIntArray, int>(4, 0, -7);
            using (var vector = new Int32Vector(ints, NativeKernel.CreateObject()))
            {
                vector.FillFromAvs();
                Assert.Equal(new[] { 4, 0, -7 }, vector);
                vector[2] = 9;
                Assert.Equal(new[] { 4, 0, 9 }, NativeKernel.StoredValues<int>(ints));
            }

            // Any nonzero flag reads as true; a flag is written as 1 or 0.
            var flags = NativeKernel.CreateArray<NativeIntArray, int>(0, 2, 1);
            using (var vector = new BooleanVector(flags, NativeKernel.CreateObject()))
            {
                vector.FillFromAvs();
                Assert.Equal(new[] { false, true, true }, vector);
                vector[0] = true;
                vector[2] = false;
                Assert.Equal(new[] { 1, 2, 0 }, NativeKernel.StoredValues<int>(flags));
            }

            var pointers = NativeKernel.CreateArray<NativePointerArray, IntPtr>(10, 20);
            using (var vector = new IntPtrVector(pointers, NativeKernel.CreateObject()))
            {
                vector.FillFromAvs();
                Assert.Equal(new IntPtr[] { 10, 20 }, vector);
                vector[0] = 30;
                Assert.Equal(new IntPtr[] { 30, 20 }, NativeKernel.StoredValues<IntPtr>(pointers));
            }
            Assert.False(NativeKernel.IsLive(ints) || NativeKernel.IsLive(flags) || NativeKernel.IsLive(pointers));
        }

        [Fact]
        public void StringVectorItemViewsAndInputFilesReadTheKernelAndWriteNothingBack()
        {
            var strings = NativeKernel.CreateArray<NativeStringArray, string>("alpha", "beta");
            using (var vector = new StringVector(strings, NativeKernel.CreateObject()))
            {
                vector.FillFromAvs();
                Assert.Equal(new[] { "alpha", "beta" }, vector);
                vector[0] = "gamma";
                Assert.Equal(new[] { "alpha", "beta" }, NativeKernel.StoredValues<string>(strings));
            }

            var files = new[] { new EvsValues.Values.InputFileValue(), new EvsValues.Values.InputFileValue() };
            var fileList = NativeKernel.CreateObjectList(files);
            var instance = NativeKernel.CreateObject();
            using (var list = new InputFileValueList(fileList, instance))
            {
                list.FillFromAvs();
                Assert.Equal(files, list);
            }
            Assert.False(NativeKernel.IsLive(fileList) || NativeKernel.IsLive(instance));

            var viewTypes = typeof(PrimaryItemView).Assembly.GetTypes().Where(type => type.Namespace == "Views.Display" && type.Name.EndsWith("ItemView")).ToList();
            Assert.Equal(8, viewTypes.Count);
            foreach (Type viewType in viewTypes)
            {
                Type itemType = viewType.BaseType.GetGenericArguments()[0];
                object[] items = { Activator.CreateInstance(itemType), Activator.CreateInstance(itemType) };
                var itemList = NativeKernel.CreateObjectList(items);
                var itemOwner = NativeKernel.CreateObject();
                object[] handles = { Pointer.Box(itemList, typeof(NativeHandleStruct*)), Pointer.Box(itemOwner, typeof(NativeHandleStruct*)) };
                var view = (IDisposable)viewType.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single().Invoke(handles);
                viewType.GetMethod("FillFromAvs").Invoke(view, null);
                Assert.Equal(items, ((IEnumerable)view).Cast<object>());
                viewType.GetProperty("Item").SetValue(view, items[1], new object[] { 0 });
                viewType.GetMethod("FillFromAvs").Invoke(view, null);
                Assert.Same(items[0], ((IEnumerable)view).Cast<object>().First());
                view.Dispose();
                view.Dispose();
                Assert.False(NativeKernel.IsLive(itemList) || NativeKernel.IsLive(itemOwner), viewType.Name);
            }
        }

        [Fact]
        public void FieldReaderReadsCountsUnitsAndEachDatumWithinItsOwnCount()
        {
            void* fieldObject = NativeKernel.CreateFieldObject(12, 5, "m",
                new[] { new FieldDatum("Temperature", "K", false), new FieldDatum("Velocity", "m/s", true) },
                new[] { new FieldDatum("Material", "", false) });
            var reader = new FieldReader(fieldObject);
            Assert.Equal((12, 5, 2, 1), (reader.NumberOfCoordinates, reader.NumberOfCells, reader.NumberOfNodeData, reader.NumberOfCellData));
            Assert.Equal("m", reader.GetCoordinateUnits());
            IFieldReader.FieldDataInfo velocity = reader.GetNodeData(1);
            Assert.Equal(("Velocity", "m/s", true), (velocity.Name, velocity.Units, velocity.IsVector));
            IFieldReader.FieldDataInfo material = reader.GetCellData(0);
            Assert.Equal(("Material", "", false), (material.Name, material.Units, material.IsVector));

            // Node data is bounded by the node count (2), cell data by the cell count (1).
            Assert.Null(reader.GetNodeData(2));
            Assert.Null(reader.GetNodeData(-1));
            Assert.Null(reader.GetCellData(1));

            IntPtr field = reader.nativeField_;
            reader.Dispose();
            reader.Dispose();
            Assert.False(NativeKernel.IsLive(field.ToPointer()));
            Assert.True(NativeKernel.IsLive(fieldObject));
            NativeKernel.Release(fieldObject);
        }

        [Fact]
        public void FieldSummaryAndGroupReleaseTheirHandlesOnce()
        {
            var handle = NativeKernel.CreateObject();
            var secondary = NativeKernel.CreateObject();
            var summary = new FieldSummary(handle, secondary);
            summary.Dispose();
            summary.Dispose();
            Assert.False(NativeKernel.IsLive(handle) || NativeKernel.IsLive(secondary));

            var groupHandle = NativeKernel.CreateObject();
            var group = new EvsGroup(groupHandle);
            group.Dispose();
            group.Dispose();
            Assert.False(NativeKernel.IsLive(groupHandle));
        }

        [Fact]
        public void AnEmptyArrayReadsEmptyAndAnOutOfRangeIndexNeverReachesTheKernel()
        {
            var empty = NativeKernel.CreateArray<NativeDoubleArray, double>();
            var values = NativeKernel.CreateArray<NativeIntArray, int>(3);
            using var emptyVector = new DoubleVector(empty, NativeKernel.CreateObject());
            using var vector = new Int32Vector(values, NativeKernel.CreateObject());
            emptyVector.FillFromAvs();
            vector.FillFromAvs();
            Assert.Empty(emptyVector);
            Assert.Throws<IndexOutOfRangeException>(() => emptyVector[0] = 1);
            Assert.Throws<IndexOutOfRangeException>(() => vector[1] = 4);
            Assert.Throws<IndexOutOfRangeException>(() => vector[-1] = 4);
            Assert.Empty(NativeKernel.StoredValues<double>(empty));
            Assert.Equal(new[] { 3 }, NativeKernel.StoredValues<int>(values));
        }
    }
}
