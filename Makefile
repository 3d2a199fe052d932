# Builds the library, the panel, the stand-ins and the tests; runs the tests; starts the panel.
# Mono finds the native stand-ins for the Windows DLLs on LD_LIBRARY_PATH.
export MONO_IOMAP := all
export LD_LIBRARY_PATH := $(CURDIR)/stubs/lib
NUGET := $(shell dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
XUNIT := $(NUGET)xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
PANEL := 003_SMDesktopStatus/src/bin/Debug/net48/SMDesktopStatus.exe
AGENT := stubs/agent/bin/SMAgent.exe

build: stubs/lib/libuser32.so
	dotnet build -nologo -v q tests/Dorvinor.Tests.csproj
	dotnet build -nologo -v q -o stubs/agent/bin stubs/agent/SMAgent.csproj

stubs/lib/libuser32.so: stubs/user32.c
	mkdir -p stubs/lib
	gcc -Wall -shared -fPIC -o $@ $< -lX11

# Both registry hives and the DPAPI keys live in a new temporary folder for each run.
test: build
	T=$$(mktemp -d) && HOME=$$T MONO_REGISTRY_PATH=$$T/hklm \
		xvfb-run -a mono $(XUNIT) tests/bin/Debug/net48/Dorvinor.Tests.dll -noshadow

# The agent stand-in with OWNER as the session owner, and the panel, on the current display.
start: build
	$(AGENT) $(OWNER) & AGENT_PID=$$!; mono $(PANEL); kill $$AGENT_PID

.PHONY: build test start
