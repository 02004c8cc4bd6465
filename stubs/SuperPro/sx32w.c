/* Stand-in for the SuperPro dongle driver library (sx32w.dll) that SproNative binds in
 * 002_TalteNixLicensing, built by TalteNix.Licensing.csproj as libsx32w.dll.so. It answers as a
 * machine with the driver installed and no SuperPro key attached: the packet is formatted and
 * initialised, and every search or read of a unit answers "unit not found". Only the functions that
 * the licensing code calls are here. */
#include <stdint.h>
#include <string.h>

#define SP_SUCCESS 0
#define SP_INVALID_PACKET 2
#define SP_UNIT_NOT_FOUND 3
#define SP_PACKET_TOO_SMALL 15
#define SP_INVALID_PARAMETER 16

/* The packet's first two bytes record that it was formatted and initialised. */
enum { FORMATTED = 0, INITIALIZED = 1, STATE_SIZE = 2 };

uint16_t RNBOsproFormatPacket(uint8_t *packet, uint32_t packetSize)
{
    if (packet == NULL || packetSize < STATE_SIZE)
        return SP_PACKET_TOO_SMALL;
    memset(packet, 0, packetSize);
    packet[FORMATTED] = 1;
    return SP_SUCCESS;
}

uint16_t RNBOsproInitialize(uint8_t *packet)
{
    if (packet == NULL || !packet[FORMATTED])
        return SP_INVALID_PACKET;
    packet[INITIALIZED] = 1;
    return SP_SUCCESS;
}

static int ready(const uint8_t *packet)
{
    return packet != NULL && packet[FORMATTED] && packet[INITIALIZED];
}

uint16_t RNBOsproSetContactServer(uint8_t *packet, const char *serverName)
{
    if (!ready(packet))
        return SP_INVALID_PACKET;
    return serverName == NULL ? SP_INVALID_PARAMETER : SP_SUCCESS;
}

uint16_t RNBOsproCheckTerminalService(uint8_t *packet, int32_t check)
{
    (void) check;
    return ready(packet) ? SP_SUCCESS : SP_INVALID_PACKET;
}

uint16_t RNBOsproFindFirstUnit(uint8_t *packet, uint16_t developerId)
{
    (void) developerId;
    return ready(packet) ? SP_UNIT_NOT_FOUND : SP_INVALID_PACKET;
}

uint16_t RNBOsproFindNextUnit(uint8_t *packet)
{
    return ready(packet) ? SP_UNIT_NOT_FOUND : SP_INVALID_PACKET;
}

uint16_t RNBOsproRead(uint8_t *packet, uint16_t address, uint16_t *data)
{
    (void) address;
    (void) data;
    return ready(packet) ? SP_UNIT_NOT_FOUND : SP_INVALID_PACKET;
}
