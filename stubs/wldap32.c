/*
 * Stand-in for the Windows wldap32.dll, over OpenLDAP's libldap: only the calls that
 * LdapConnection makes. WinLdap passes connection and message handles as 32-bit numbers, so the
 * LDAP* and LDAPMessage* pointers are kept in a table here and handed out as their index + 1.
 * The host may carry ":port", which then wins over the port argument, as on Windows.
 * Mono loads it as libwldap32.so for DllImport("wldap32.dll").
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
/* Two of the Windows names are libldap's too, with other arguments: ours are exported under
 * them, and libldap's are reached through dlsym. */
#define ldap_set_option libldap_set_option
#define ldap_first_entry libldap_first_entry
#include <ldap.h>
#undef ldap_set_option
#undef ldap_first_entry

#define MAX_HANDLES 256

/* A handle is a connection (owner 0) or a message or entry of the connection `owner`. */
static struct {
	void *ptr;
	unsigned int owner;
	int is_message;
} s_handles[MAX_HANDLES];

static __thread unsigned int s_last_error;

static unsigned int put(void *ptr, unsigned int owner, int is_message)
{
	unsigned int i;

	for (i = 0; i < MAX_HANDLES; i++) {
		if (s_handles[i].ptr == NULL) {
			s_handles[i].ptr = ptr;
			s_handles[i].owner = owner;
			s_handles[i].is_message = is_message;
			return i + 1;
		}
	}
	return 0;
}

static void *get(unsigned int handle)
{
	return (handle == 0 || handle > MAX_HANDLES) ? NULL : s_handles[handle - 1].ptr;
}

static unsigned int result(int rc)
{
	s_last_error = (unsigned int)rc;
	return (unsigned int)rc;
}

unsigned int LdapGetLastError(void)
{
	return s_last_error;
}

unsigned int ldap_sslinit(const char *host, unsigned int port, int secure)
{
	char uri[512];
	LDAP *ld = NULL;
	unsigned int handle;

	if (strchr(host, ':') != NULL)
		snprintf(uri, sizeof uri, "%s://%s", secure ? "ldaps" : "ldap", host);
	else
		snprintf(uri, sizeof uri, "%s://%s:%u", secure ? "ldaps" : "ldap", host, port);
	if (result(ldap_initialize(&ld, uri)) != LDAP_SUCCESS)
		return 0;
	handle = put(ld, 0, 0);
	if (handle == 0) {
		ldap_unbind_ext_s(ld, NULL, NULL);
		result(LDAP_NO_MEMORY);
	}
	return handle;
}

/* Windows takes a pointer to the value; the options used here take an int, as in OpenLDAP. */
unsigned int ldap_set_option(unsigned int ld, unsigned int option, void *invalue)
{
	int (*set_option)(LDAP *, int, const void *) = dlsym(RTLD_NEXT, "ldap_set_option");

	return result(set_option((LDAP *)get(ld), (int)option, invalue));
}

unsigned int ldap_simple_bind_s(unsigned int ld, const char *dn, const char *password)
{
	struct berval cred;

	cred.bv_val = (char *)(password != NULL ? password : "");
	cred.bv_len = strlen(cred.bv_val);
	return result(ldap_sasl_bind_s((LDAP *)get(ld), dn, LDAP_SASL_SIMPLE, &cred, NULL, NULL, NULL));
}

unsigned int ldap_search_s(unsigned int ld, const char *base, unsigned int scope, const char *filter,
	char **attrs, unsigned int attrsonly, unsigned int *res)
{
	LDAPMessage *msg = NULL;
	int rc = ldap_search_ext_s((LDAP *)get(ld), base, (int)scope, filter, attrs, (int)attrsonly,
		NULL, NULL, NULL, LDAP_NO_LIMIT, &msg);

	*res = 0;
	if (msg != NULL) {
		*res = put(msg, ld, 1);
		if (*res == 0)
			ldap_msgfree(msg);
	}
	return result(rc);
}

unsigned int ldap_first_entry(unsigned int ld, unsigned int res)
{
	LDAPMessage *(*first_entry)(LDAP *, LDAPMessage *) = dlsym(RTLD_NEXT, "ldap_first_entry");
	LDAPMessage *entry = first_entry((LDAP *)get(ld), (LDAPMessage *)get(res));

	result(entry == NULL ? LDAP_NO_RESULTS_RETURNED : LDAP_SUCCESS);
	return entry == NULL ? 0 : put(entry, ld, 0);
}

/* A NULL-terminated array of NUL-terminated copies of the values; ldap_value_free frees it. */
char **ldap_get_values(unsigned int ld, unsigned int entry, const char *attr)
{
	struct berval **values = ldap_get_values_len((LDAP *)get(ld), (LDAPMessage *)get(entry), attr);
	int count, i;
	char **copies;

	if (values == NULL)
		return NULL;
	count = ldap_count_values_len(values);
	copies = calloc(count + 1, sizeof(char *));
	for (i = 0; copies != NULL && i < count; i++) {
		copies[i] = malloc(values[i]->bv_len + 1);
		memcpy(copies[i], values[i]->bv_val, values[i]->bv_len);
		copies[i][values[i]->bv_len] = '\0';
	}
	ldap_value_free_len(values);
	return copies;
}

unsigned int ldap_value_free(char **values)
{
	int i;

	for (i = 0; values != NULL && values[i] != NULL; i++)
		free(values[i]);
	free(values);
	return LDAP_SUCCESS;
}

/* Frees the connection with the messages and entries that it handed out. */
unsigned int ldap_unbind(unsigned int ld)
{
	LDAP *conn = (LDAP *)get(ld);
	unsigned int i;

	if (conn == NULL)
		return result(LDAP_PARAM_ERROR);
	for (i = 0; i < MAX_HANDLES; i++) {
		if (s_handles[i].ptr != NULL && s_handles[i].owner == ld) {
			if (s_handles[i].is_message)
				ldap_msgfree(s_handles[i].ptr);
			s_handles[i].ptr = NULL;
		}
	}
	s_handles[ld - 1].ptr = NULL;
	return result(ldap_unbind_ext_s(conn, NULL, NULL));
}
