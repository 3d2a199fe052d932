/*
 * Stand-in for the Windows wldap32.dll, over OpenLDAP's libldap: only the calls that
 * LdapConnection makes. Most of them take and return the same LDAP* and LDAPMessage* pointers,
 * with the same arguments, in libldap, which this library links: Mono finds those there. Here are
 * the ones that Windows has of its own or that behave otherwise there: ldap_sslinit (the host may
 * carry ":port", which then wins over the port argument, as on Windows), LdapGetLastError, and
 * ldap_first_entry and ldap_unbind, which set that last error and take a NULL handle as Windows
 * does. Mono loads it as libwldap32.so for DllImport("wldap32.dll").
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
/* libldap's ldap_first_entry is reached through dlsym: ours is exported under its name. */
#define ldap_first_entry libldap_first_entry
#include <ldap.h>
#undef ldap_first_entry

static __thread unsigned int s_last_error;

static unsigned int result(int rc)
{
	s_last_error = (unsigned int)rc;
	return (unsigned int)rc;
}

unsigned int LdapGetLastError(void)
{
	return s_last_error;
}

LDAP *ldap_sslinit(const char *host, unsigned int port, int secure)
{
	char uri[512];
	LDAP *ld = NULL;

	if (strchr(host, ':') != NULL)
		snprintf(uri, sizeof uri, "%s://%s", secure ? "ldaps" : "ldap", host);
	else
		snprintf(uri, sizeof uri, "%s://%s:%u", secure ? "ldaps" : "ldap", host, port);
	result(ldap_initialize(&ld, uri));
	return ld;
}

LDAPMessage *ldap_first_entry(LDAP *ld, LDAPMessage *res)
{
	LDAPMessage *(*first_entry)(LDAP *, LDAPMessage *) = dlsym(RTLD_NEXT, "ldap_first_entry");
	LDAPMessage *entry = first_entry(ld, res);

	result(entry == NULL ? LDAP_NO_RESULTS_RETURNED : LDAP_SUCCESS);
	return entry;
}

unsigned int ldap_unbind(LDAP *ld)
{
	if (ld == NULL)
		return result(LDAP_PARAM_ERROR);
	return result(ldap_unbind_ext_s(ld, NULL, NULL));
}
