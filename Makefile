# Builds the library, the panel, the stand-ins and the tests; runs the tests; starts the panel.
# Mono finds the native stand-ins for the Windows DLLs on LD_LIBRARY_PATH.
export MONO_IOMAP := all
export LD_LIBRARY_PATH := $(CURDIR)/stubs/lib
NUGET := $(shell dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
XUNIT := $(NUGET)xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
PANEL := SMDesktopStatus/bin/Debug/net48/SMDesktopStatus.exe
AGENT := stubs/agent/bin/SMAgent.exe

# The directory server of the tests listens on 127.0.0.1 at these ports, plain and over SSL.
LDAP_PORT ?= 10389
LDAPS_PORT ?= 10636
STUBS := user32 wldap32 Netapi32 advapi32
LIBS_user32 := -lX11
LIBS_wldap32 := -lldap -Wl,--version-script=stubs/wldap32.map

build: $(STUBS:%=stubs/lib/lib%.so)
	dotnet build -nologo -v q tests/Dorvinor.Tests.csproj
	dotnet build -nologo -v q -o stubs/agent/bin stubs/agent/SMAgent.csproj

stubs/lib/lib%.so: stubs/%.c $(wildcard stubs/*.map)
	mkdir -p stubs/lib
	gcc -Wall -shared -fPIC -o $@ $< $(LIBS_$*)

# Both registry hives, the DPAPI keys and the directory server live in a new temporary folder
# for each run; libldap trusts the server's certificate. The time zone is west of UTC, so that
# local and UTC times differ.
test: build
	T=$$(mktemp -d) && tests/ldap/slapd.sh $$T $(LDAP_PORT) $(LDAPS_PORT) && \
	{ HOME=$$T MONO_REGISTRY_PATH=$$T/hklm LDAP_PORT=$(LDAP_PORT) LDAPS_PORT=$(LDAPS_PORT) \
		LDAPTLS_CACERT=$$T/cert.pem TZ=Etc/GMT+12 \
		xvfb-run -a mono $(XUNIT) tests/bin/Debug/net48/Dorvinor.Tests.dll -noshadow; \
	rc=$$?; kill $$(cat $$T/slapd.pid); exit $$rc; }

# The panel, and the agent stand-in with OWNER as the session owner, on the current display. The
# agent reads new owners from the terminal; the panel ends with it.
start: build
	mono $(PANEL) & PANEL_PID=$$!; mono $(AGENT) $(OWNER); kill $$PANEL_PID

.PHONY: build test start
