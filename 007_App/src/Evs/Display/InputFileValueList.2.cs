using System;
using System.Runtime.InteropServices;
using BNXUxiDsFLWwAPvGXDs6;

namespace Evs.Display
{
    public partial class InputFileValueList
    {
        /// <summary>
        /// Takes the kernel's list of values (gcroots) and the handle of the instance that owns it.
        /// </summary>
        internal unsafe InputFileValueList(NativeHandleStruct* nativeValues, NativeHandleStruct* nativeInstance)
        {
            this.nativeValues = nativeValues;
            this.nativeInstance = nativeInstance;
        }

        private unsafe EvsValues.Values.InputFileValue[] ReadValuesFromAvs()
        {
            int count = Module1.GetObjectCount(this.nativeValues);
            EvsValues.Values.InputFileValue[] values = new EvsValues.Values.InputFileValue[count];
            for (int index = 0; index < count; index++)
            {
                values[index] = (EvsValues.Values.InputFileValue)GCHandle.FromIntPtr(Module1.GetObjectAt(this.nativeValues, index)).Target;
            }
            GC.KeepAlive(this);
            return values;
        }

        /// <summary>
        /// Hands both handles back to the kernel; a second call finds nothing to release.
        /// </summary>
        private unsafe void ReleaseNativeValues()
        {
            Module1.ReleaseKernelObject(this.nativeValues);
            this.nativeValues = null;
            Module1.ReleaseKernelObject(this.nativeInstance);
            this.nativeInstance = null;
        }
    }
}
