/*
 * Stand-in for the handset's coredll and cellcore libraries (built into libcoredll.so and
 * libcellcore.so): the OEM info and TAPI line calls that DeviceProfile makes. The values come
 * from DEVICE_MODEL, DEVICE_MANUFACTURER, DEVICE_REVISION, DEVICE_SERIAL, DEVICE_SUBSCRIBER and
 * DEVICE_PHONE; a variable set to "" leaves that item out of the reply.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SPI_GETOEMINFO 258

static const char *setting(const char *name, const char *plain)
{
    const char *v = getenv(name);
    return v ? v : plain;
}

/* Writes s as UTF-16LE ending in a NUL at dest; returns the bytes it takes (0 for ""). */
static int put_text(uint8_t *dest, const char *s)
{
    int n = (int)strlen(s);
    if (n == 0)
        return 0;
    if (dest)
    {
        for (int i = 0; i < n; i++)
        {
            dest[2 * i] = (uint8_t)s[i];
            dest[2 * i + 1] = 0;
        }
        dest[2 * n] = dest[2 * n + 1] = 0;
    }
    return 2 * (n + 1);
}

static void put_int(uint8_t *dest, int v) { memcpy(dest, &v, 4); }
static int get_int(const uint8_t *src) { int v; memcpy(&v, src, 4); return v; }

/* Fills a TAPI variable-size reply: the fixed part, then each text with its size/offset pair
 * from byte 12 on. A buffer too small for the texts gets only dwNeededSize. */
static int fill_reply(uint8_t *buf, int fixed, int pairAt, const char **texts, int count)
{
    int total = get_int(buf), needed = fixed;
    for (int i = 0; i < count; i++)
        needed += put_text(NULL, texts[i]);
    put_int(buf + 4, needed);
    if (total < needed)
    {
        put_int(buf + 8, 12);
        return 0;
    }
    memset(buf + 12, 0, fixed - 12);
    int at = fixed;
    for (int i = 0; i < count; i++)
    {
        int size = put_text(buf + at, texts[i]);
        if (size > 0)
        {
            put_int(buf + pairAt + 8 * i, size);
            put_int(buf + pairAt + 8 * i + 4, at);
        }
        at += size;
    }
    put_int(buf + 8, needed);
    return 0;
}

int SystemParametersInfo(int uiAction, int uiParam, uint8_t *pvParam, int fWinIni)
{
    if (uiAction != SPI_GETOEMINFO || pvParam == NULL)
        return 0;
    const char *model = setting("DEVICE_MODEL", "OTP-PHONE");
    if (put_text(NULL, model) > uiParam)
        return 0;
    memset(pvParam, 0, uiParam);
    put_text(pvParam, model);
    return 1;
}

int lineInitializeEx(void **hLineApp, void *hInstance, void *callback, const char *appName,
                     int *numDevs, int *apiVersion, void *params)
{
    *hLineApp = (void *)1;
    *numDevs = 1;
    return 0;
}

int lineNegotiateAPIVersion(void *hLineApp, int deviceId, int low, int high, int *apiVersion,
                            void *extensionId)
{
    *apiVersion = high;
    memset(extensionId, 0, 4 * sizeof(void *));
    return 0;
}

int lineOpen(void *hLineApp, int deviceId, void **hLine, int apiVersion, int extVersion,
             void *callbackInstance, int privileges, int mediaModes, void *callParams)
{
    *hLine = (void *)2;
    return 0;
}

int lineGetGeneralInfo(void *hLine, uint8_t *info)
{
    const char *texts[] = {
        setting("DEVICE_MANUFACTURER", "OTP Phone Co."),
        setting("DEVICE_MODEL", "OTP-PHONE"),
        setting("DEVICE_REVISION", "1.0"),
        setting("DEVICE_SERIAL", "350000000000001"),
        setting("DEVICE_SUBSCRIBER", "450000000000001"),
    };
    return fill_reply(info, 52, 12, texts, 5);
}

int lineGetAddressCaps(void *hLineApp, int deviceId, int addressId, int apiVersion,
                       int extVersion, uint8_t *caps)
{
    const char *texts[] = { setting("DEVICE_PHONE", "+821012345678") };
    return fill_reply(caps, 24, 16, texts, 1);
}

int lineClose(void *hLine) { return 0; }

int lineShutdown(void *hLineApp) { return 0; }
