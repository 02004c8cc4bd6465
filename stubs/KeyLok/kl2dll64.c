/* Stand-in for the KeyLok dongle driver library (KL2DLL64.DLL) that KeyLokFortressNative binds in
 * 002_TalteNixLicensing, built by TalteNix.Licensing.csproj as libKL2DLL64.DLL.so. It answers as a
 * machine with no KeyLok key attached: the serial-number list is empty, and with no key a call reads
 * and writes nothing and returns 0. Only the functions that the licensing code calls are here. */
#include <stdint.h>

uint32_t KGETSNS(uint32_t *serialNumbers, uint32_t maxSerialNumbers)
{
    (void) serialNumbers;
    (void) maxSerialNumbers;
    return 0;
}

uint32_t KFUNC(int32_t arg1, int32_t arg2, int32_t arg3, int32_t arg4)
{
    (void) arg1;
    (void) arg2;
    (void) arg3;
    (void) arg4;
    return 0;
}

uint32_t KBLOCK(uint32_t task, uint32_t address, uint32_t count, uint16_t *cells)
{
    (void) task;
    (void) address;
    (void) count;
    (void) cells;
    return 0;
}
