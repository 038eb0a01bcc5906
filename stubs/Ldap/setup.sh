#!/usr/bin/env bash
# LDAP server for the LDAP login tests: Debian's slapd, installed without prompts, its own
# database (dc=mfa,dc=test) and config under $LDAP_DATA, listening on 127.0.0.1:$LDAP_PORT,
# with one user uid=ldapuser,ou=people,dc=mfa,dc=test (password $LDAP_USER_PASSWORD).
#   stubs/Ldap/setup.sh        install, configure, start
#   stubs/Ldap/setup.sh stop   stop the server started here
set -euo pipefail
PORT=${LDAP_PORT:-3389}
DATA=${LDAP_DATA:-/tmp/ldap-standin}
ADMIN_PW=${LDAP_ADMIN_PASSWORD:-Admin#Pass1}
USER_PW=${LDAP_USER_PASSWORD:-User#Pass1}
SUFFIX=dc=mfa,dc=test

if [ "${1:-}" = stop ]; then
  [ -f "$DATA/slapd.pid" ] && kill "$(cat "$DATA/slapd.pid")" || true
  exit 0
fi

if ! command -v slapd >/dev/null; then
  echo "slapd slapd/domain string mfa.test" | debconf-set-selections
  echo "slapd shared/organization string MfaTest" | debconf-set-selections
  echo "slapd slapd/password1 password $ADMIN_PW" | debconf-set-selections
  echo "slapd slapd/password2 password $ADMIN_PW" | debconf-set-selections
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq slapd ldap-utils > /dev/null
fi

rm -rf "$DATA"; mkdir -p "$DATA/db"
cat > "$DATA/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
pidfile $DATA/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix "$SUFFIX"
rootdn "cn=admin,$SUFFIX"
rootpw $(slappasswd -s "$ADMIN_PW")
directory $DATA/db
CONF
slapd -f "$DATA/slapd.conf" -h "ldap://127.0.0.1:$PORT/"
for i in $(seq 50); do ldapsearch -x -H "ldap://127.0.0.1:$PORT" -b "" -s base >/dev/null 2>&1 && break; sleep 0.1; done

ldapadd -x -H "ldap://127.0.0.1:$PORT" -D "cn=admin,$SUFFIX" -w "$ADMIN_PW" > /dev/null <<LDIF
dn: $SUFFIX
objectClass: dcObject
objectClass: organization
dc: mfa
o: MfaTest

dn: ou=people,$SUFFIX
objectClass: organizationalUnit
ou: people

dn: uid=ldapuser,ou=people,$SUFFIX
objectClass: inetOrgPerson
uid: ldapuser
cn: Ldap User
sn: User
userPassword: $(slappasswd -s "$USER_PW")
LDIF
echo "slapd on ldap://127.0.0.1:$PORT, user uid=ldapuser,ou=people,$SUFFIX"
