/*
 * Stand-in for the handset's native otpcore library (built into libotpcore.so, linked with
 * libcrypto): the clock and 7-digit OTP (RFC 6238 TOTP, HMAC-SHA1, 30-second steps), the SEED
 * cipher (SEED-CBC, PKCS#7 padding, key and IV from the key bytes hashed with SHA-256), SHA-1
 * and SHA-256 through int handles, and the phone number. Texts are returned as BSTRs laid out
 * [uint32 byte count][UTF-16][0], as Marshal.PtrToStringBSTR reads them under Mono.
 */
#define OPENSSL_SUPPRESS_DEPRECATED
#include <openssl/evp.h>
#include <openssl/hmac.h>
#include <openssl/seed.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define OTP_STEP 30
#define OTP_MODULO 10000000
#define HANDLES 64
#define CBC_ENCRYPT 1
#define CBC_DECRYPT 0

/* Each thread keeps its own gap, as each program keeps its own on the handset. */
static __thread int timeGap = 0;

int GetTime(void) { return (int)time(NULL); }

void setTimeGap(int nTimeGap) { timeGap = nTimeGap; }

int GetPassword(int oidValue, const unsigned char *seedValue, int seedLen)
{
    uint64_t step = (uint64_t)((int64_t)GetTime() + timeGap) / OTP_STEP;
    unsigned char counter[8], mac[EVP_MAX_MD_SIZE];
    unsigned int macLen = 0;
    for (int i = 7; i >= 0; i--, step >>= 8)
        counter[i] = (unsigned char)(step & 0xff);
    HMAC(EVP_sha1(), seedValue, seedLen, counter, sizeof counter, mac, &macLen);
    int at = mac[macLen - 1] & 0x0f;
    uint32_t code = ((uint32_t)(mac[at] & 0x7f) << 24) | ((uint32_t)mac[at + 1] << 16)
                    | ((uint32_t)mac[at + 2] << 8) | mac[at + 3];
    return (int)(code % OTP_MODULO);
}

/* ---- SEED ---- */

int EncryptLength(int len) { return (len / 16 + 1) * 16; }

static void seed_key(const unsigned char *key, int keyLen, int iter, SEED_KEY_SCHEDULE *ks,
                     unsigned char iv[16])
{
    unsigned char hash[32];
    unsigned int n = 0;
    EVP_Digest(key, keyLen, hash, &n, EVP_sha256(), NULL);
    for (int i = 1; i < iter; i++)
        EVP_Digest(hash, sizeof hash, hash, &n, EVP_sha256(), NULL);
    SEED_set_key(hash, ks);
    memcpy(iv, hash + 16, 16);
}

int Encrypt(const unsigned char *key, int keyLen, int iter, const unsigned char *bi, int bilen,
            unsigned char *bo)
{
    SEED_KEY_SCHEDULE ks;
    unsigned char iv[16];
    int outLen = EncryptLength(bilen), pad = outLen - bilen;
    unsigned char *plain = malloc(outLen);
    memcpy(plain, bi, bilen);
    memset(plain + bilen, pad, pad);
    seed_key(key, keyLen, iter, &ks, iv);
    SEED_cbc_encrypt(plain, bo, outLen, &ks, iv, CBC_ENCRYPT);
    free(plain);
    return outLen;
}

int Decrypt(const unsigned char *key, int keyLen, int iter, const unsigned char *bi, int offset,
            int bilen, unsigned char *bo)
{
    SEED_KEY_SCHEDULE ks;
    unsigned char iv[16];
    if (bilen <= 0 || bilen % 16 != 0)
        return -1;
    seed_key(key, keyLen, iter, &ks, iv);
    SEED_cbc_encrypt(bi + offset, bo, bilen, &ks, iv, CBC_DECRYPT);
    int pad = bo[bilen - 1];
    if (pad < 1 || pad > 16)
        return -1;
    for (int i = 1; i <= pad; i++)
        if (bo[bilen - i] != pad)
            return -1;
    return bilen - pad;
}

/* The KISA pair shares the CBC pair's code. */
int Encrypt2(const unsigned char *key, int keyLen, int iter, const unsigned char *bi, int bilen,
             unsigned char *bo)
{
    return Encrypt(key, keyLen, iter, bi, bilen, bo);
}

int Decrypt2(const unsigned char *key, int keyLen, int iter, const unsigned char *bi, int offset,
             int bilen, unsigned char *bo)
{
    return Decrypt(key, keyLen, iter, bi, offset, bilen, bo);
}

/* ---- hash handles ---- */

static EVP_MD_CTX *contexts[HANDLES];
static uint16_t *texts[HANDLES];
static pthread_mutex_t handleLock = PTHREAD_MUTEX_INITIALIZER;

static int create_handle(const EVP_MD *md)
{
    int h = -1;
    pthread_mutex_lock(&handleLock);
    for (int i = 1; i < HANDLES && h < 0; i++)
        if (contexts[i] == NULL)
        {
            contexts[i] = EVP_MD_CTX_new();
            EVP_DigestInit_ex(contexts[i], md, NULL);
            h = i;
        }
    pthread_mutex_unlock(&handleLock);
    return h;
}

static void destroy_handle(int h)
{
    if (h <= 0 || h >= HANDLES)
        return;
    pthread_mutex_lock(&handleLock);
    EVP_MD_CTX_free(contexts[h]);
    free(texts[h]);
    contexts[h] = NULL;
    texts[h] = NULL;
    pthread_mutex_unlock(&handleLock);
}

/* A BSTR of the ASCII text s: a pointer to its UTF-16 text, its byte count just before it. */
static uint16_t *bstr(const char *s)
{
    uint32_t n = (uint32_t)strlen(s);
    uint16_t *block = malloc(4 + 2 * n + 2);
    uint32_t bytes = 2 * n;
    memcpy(block, &bytes, 4);
    for (uint32_t i = 0; i < n; i++)
        block[2 + i] = (uint16_t)s[i];
    block[2 + n] = 0;
    return block;
}

int CreateSHA1(void) { return create_handle(EVP_sha1()); }

void DestroySHA1(int h) { destroy_handle(h); }

void SHA1_Init(int h) { EVP_DigestInit_ex(contexts[h], EVP_sha1(), NULL); }

void SHA1_Update(int h, const unsigned char *src, int len) { EVP_DigestUpdate(contexts[h], src, len); }

void SHA1_DoFinal(int h, unsigned char *out)
{
    unsigned int n = 0;
    EVP_DigestFinal_ex(contexts[h], out, &n);
}

int SHA1_GET_DIGEST_LEN(void) { return 20; }

int CreateSHA2(void) { return create_handle(EVP_sha256()); }

void DestroySHA2(int h) { destroy_handle(h); }

/* The text stays with the handle until DestroySHA2. */
void *SHA2_DigestToHexString(int h, const unsigned char *src, int len)
{
    unsigned char hash[32];
    char hex[65];
    unsigned int n = 0;
    EVP_DigestInit_ex(contexts[h], EVP_sha256(), NULL);
    EVP_DigestUpdate(contexts[h], src, len);
    EVP_DigestFinal_ex(contexts[h], hash, &n);
    for (int i = 0; i < 32; i++)
        sprintf(hex + 2 * i, "%02x", hash[i]);
    free(texts[h]);
    texts[h] = bstr(hex);
    return texts[h] + 2;
}

void *GetPhoneNumber(void)
{
    const char *phone = getenv("DEVICE_PHONE");
    return bstr(phone ? phone : "+821012345678") + 2;
}
