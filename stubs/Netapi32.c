/*
 * Stand-in for the Windows Netapi32.dll, over this machine's account database: only the calls
 * that NetData makes. The domain controller is this host; a user's full name is the GECOS
 * field of its passwd entry up to the first comma. The strings of USER_INFO_10 are UTF-16, as on
 * Windows, and stand in one buffer with it, which NetApiBufferFree frees.
 * Mono loads it as libNetapi32.so for DllImport("Netapi32.dll").
 */
#include <iconv.h>
#include <pwd.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define NERR_Success 0
#define ERROR_INVALID_LEVEL 124
#define NERR_UserNotFound 2221

/* name, comment, usr_comment and full_name, in that order. */
struct user_info_10 {
	char *text[4];
};

/* Converts len bytes of text from one encoding to a new NUL-terminated string in another. */
static char *convert(const char *to, const char *from, const char *text, size_t len)
{
	iconv_t cd = iconv_open(to, from);
	size_t out_len = len * 4 + 4;
	char *out = calloc(1, out_len), *in = (char *)text, *dst = out;

	iconv(cd, &in, &len, &dst, &out_len);
	iconv_close(cd);
	return out;
}

static char *to_utf16(const char *text, size_t len)
{
	return convert("UTF-16LE", "UTF-8", text, len);
}

/* The name of this host, 8-bit. */
int NetGetDCName(const uint16_t *servername, const uint16_t *domainname, char **bufptr)
{
	(void)servername; (void)domainname;
	*bufptr = calloc(1, 256);
	gethostname(*bufptr, 255);
	return NERR_Success;
}

int NetUserGetInfo(const uint16_t *servername, const uint16_t *username, int level, struct user_info_10 **bufptr)
{
	size_t len = 0, sizes[4], total = sizeof(struct user_info_10);
	char *name, *texts[4], *dst;
	struct passwd *pw;
	struct user_info_10 *info;
	int i;

	(void)servername;
	if (level != 10)
		return ERROR_INVALID_LEVEL;
	while (username[len] != 0)
		len++;
	name = convert("UTF-8", "UTF-16LE", (const char *)username, len * 2);
	pw = getpwnam(name);
	free(name);
	if (pw == NULL)
		return NERR_UserNotFound;
	texts[0] = to_utf16(pw->pw_name, strlen(pw->pw_name));
	texts[1] = to_utf16("", 0);
	texts[2] = to_utf16("", 0);
	texts[3] = to_utf16(pw->pw_gecos, strcspn(pw->pw_gecos, ","));
	for (i = 0; i < 4; i++) {
		for (sizes[i] = 0; texts[i][sizes[i]] != 0 || texts[i][sizes[i] + 1] != 0; sizes[i] += 2)
			;
		sizes[i] += 2;
		total += sizes[i];
	}
	info = malloc(total);
	dst = (char *)(info + 1);
	for (i = 0; i < 4; i++) {
		info->text[i] = memcpy(dst, texts[i], sizes[i]);
		dst += sizes[i];
		free(texts[i]);
	}
	*bufptr = info;
	return NERR_Success;
}

int NetApiBufferFree(void *buffer)
{
	free(buffer);
	return NERR_Success;
}
