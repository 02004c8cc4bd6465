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

        private unsafe EvsValues.Values.InputFileValue[] ReadValuesFromAvs() => ReadHandleTargets(this.nativeValues);

        /// <summary>
        /// Hands both handles back to the kernel; a second call finds nothing to release.
        /// </summary>
        private unsafe void ReleaseNativeValues()
        {
            ReleaseHandle(ref this.nativeValues);
            ReleaseHandle(ref this.nativeInstance);
        }
    }
}
