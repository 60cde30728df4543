/*
 * Stand-in for the winmm.dll output devices that 031_UserProfile's WavDevsList lists (the options'
 * multichannel output): these machines have no sound device, so it gives two stand-in output
 * devices.
 *  - waveOutGetNumDevs: the number of output devices, 2.
 *  - waveOutGetDevCaps: a device's capabilities in WAVEOUTCAPS as WavDevsList declares it (its
 *    CharSet.Auto is 8-bit, UTF-8, under Mono), its name in szProductName; an unknown device id
 *    is MMSYSERR_BADDEVICEID, a smaller struct MMSYSERR_INVALPARAM.
 * UserProfile.dll.config maps winmm.dll here for Mono.
 */
#include <stdint.h>
#include <string.h>

typedef struct
{
    unsigned short wManufacturerID;
    unsigned short wProductID;
    unsigned int vDriverVersion;
    char szProductName[32];
    unsigned int dwFormats;
    unsigned short wChannels;
    unsigned short wReserved1;
    unsigned int dwSupport;
} WAVEOUTCAPS;

static const char *const names[] = { "Выход-заглушка 1", "Выход-заглушка 2" };

int waveOutGetNumDevs(void)
{
    return 2;
}

unsigned int waveOutGetDevCaps(uintptr_t device, WAVEOUTCAPS *caps, unsigned int size)
{
    if (device >= 2)
        return 2; /* MMSYSERR_BADDEVICEID */
    if (size < sizeof(WAVEOUTCAPS))
        return 11; /* MMSYSERR_INVALPARAM */
    memset(caps, 0, sizeof(WAVEOUTCAPS));
    strncpy(caps->szProductName, names[device], sizeof caps->szProductName - 1);
    caps->wChannels = 2;
    return 0;
}
