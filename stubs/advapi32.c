/*
 * Stand-in for the Windows advapi32.dll: only the calls that SyncData makes. GetUserName is real:
 * the login name of this process's user. The Windows key store behind CryptAcquireContext,
 * CryptGetUserKey, CryptImportKey, CryptDecrypt, CryptDestroyKey and CryptReleaseContext can't be
 * had here: this plain stand-in keeps no keys, its calls succeed, and CryptDecrypt leaves the
 * data as it is, so a password stored UU-encoded comes back as stored. Mono loads it as
 * libadvapi32.so for DllImport("advapi32.dll").
 */
#include <pwd.h>
#include <string.h>
#include <unistd.h>

/* The size is in characters and counts the terminator, in and out. */
int GetUserName(char *buffer, unsigned int *size)
{
	struct passwd *pw = getpwuid(geteuid());
	size_t len;

	if (pw == NULL)
		return 0;
	len = strlen(pw->pw_name) + 1;
	if (*size < len) {
		*size = len;
		return 0;
	}
	memcpy(buffer, pw->pw_name, len);
	*size = len;
	return 1;
}

/* No key store: every handle is the same placeholder. */
int CryptAcquireContext(void **prov, const char *container, const char *provider, unsigned int type, unsigned int flags)
{
	(void)container; (void)provider; (void)type; (void)flags;
	*prov = (void *)1;
	return 1;
}

int CryptGetUserKey(void *prov, unsigned int keyspec, void **userkey)
{
	(void)prov; (void)keyspec;
	*userkey = (void *)1;
	return 1;
}

int CryptImportKey(void *prov, const unsigned char *data, unsigned int len, void *pubkey, unsigned int flags, void **key)
{
	(void)prov; (void)data; (void)len; (void)pubkey; (void)flags;
	*key = (void *)1;
	return 1;
}

int CryptDecrypt(void *key, void *hash, int final, unsigned int flags, unsigned char *data, unsigned int *len)
{
	(void)key; (void)hash; (void)final; (void)flags; (void)data; (void)len;
	return 1;
}

int CryptDestroyKey(void *key)
{
	(void)key;
	return 1;
}

int CryptReleaseContext(void *prov, unsigned int flags)
{
	(void)prov; (void)flags;
	return 1;
}
