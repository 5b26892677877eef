/* Stand-in for kmdes.dll, the Windows DLL that encrypts the settings file's values (not to be had
 * here). Built by src/KmSendConfig.csproj into the output folder as kmdes.dll. encrypt: DES (ECB,
 * PKCS#5 padding) with the first 8 bytes of the key, written as upper-case hex; decrypt turns that
 * back. Empty in, empty out; text that is not such hex decrypts to empty. Returned strings are
 * malloc'ed, for Mono frees them. */
#include <openssl/des.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

static void make_key(const char *strkey, DES_key_schedule *schedule)
{
	DES_cblock key;
	memset(key, 0, sizeof key);
	if (strkey)
		strncpy((char *)key, strkey, sizeof key);
	DES_set_key_unchecked(&key, schedule);
}

char *encrypt(const char *strcode, const char *strkey)
{
	DES_key_schedule schedule;
	size_t len = strcode ? strlen(strcode) : 0, padded = (len / 8 + 1) * 8, i;
	unsigned char *buf;
	char *out;
	if (len == 0)
		return strdup("");
	buf = malloc(padded);
	memcpy(buf, strcode, len);
	memset(buf + len, (int)(padded - len), padded - len);
	make_key(strkey, &schedule);
	for (i = 0; i < padded; i += 8)
		DES_ecb_encrypt((DES_cblock *)(buf + i), (DES_cblock *)(buf + i), &schedule, DES_ENCRYPT);
	out = malloc(padded * 2 + 1);
	for (i = 0; i < padded; i++)
		sprintf(out + i * 2, "%02X", buf[i]);
	free(buf);
	return out;
}

char *decrypt(const char *strcode, const char *strkey)
{
	DES_key_schedule schedule;
	size_t len = strcode ? strlen(strcode) : 0, n = len / 2, i;
	unsigned char *buf;
	unsigned int byte, pad;
	if (len == 0 || len % 16 != 0)
		return strdup("");
	buf = malloc(n + 1);
	for (i = 0; i < n; i++) {
		if (sscanf(strcode + i * 2, "%2x", &byte) != 1) {
			free(buf);
			return strdup("");
		}
		buf[i] = (unsigned char)byte;
	}
	make_key(strkey, &schedule);
	for (i = 0; i < n; i += 8)
		DES_ecb_encrypt((DES_cblock *)(buf + i), (DES_cblock *)(buf + i), &schedule, DES_DECRYPT);
	pad = buf[n - 1];
	if (pad < 1 || pad > 8)
		pad = 0;
	buf[n - pad] = '\0';
	return (char *)buf;
}
