#!/usr/bin/env bash
# Starts a directory server for the tests on 127.0.0.1:PORT, and over SSL on 127.0.0.1:SSL_PORT
# with the certificate DIR/cert.pem, with its files in DIR and the data of directory.ldif.
# Stop it with: kill $(cat DIR/slapd.pid)
set -euo pipefail
dir=$1 port=$2 ssl_port=$3
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$dir/ldap"
openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 \
	-keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
attributetype ( 1.2.840.113556.1.4.221 NAME 'sAMAccountName' EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
pidfile $dir/slapd.pid
TLSCertificateFile $dir/cert.pem
TLSCertificateKeyFile $dir/key.pem
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix "dc=dorvinor,dc=test"
directory $dir/ldap
CONF
slapadd -q -f "$dir/slapd.conf" -l "$here/directory.ldif"
slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/ ldaps://127.0.0.1:$ssl_port/"
for i in $(seq 50); do
	LDAPTLS_CACERT=$dir/cert.pem ldapsearch -x -H "ldaps://127.0.0.1:$ssl_port/" -b dc=dorvinor,dc=test -s base \
		>/dev/null 2>&1 && exit 0
	sleep 0.1
done
echo "slapd did not start" >&2
exit 1
