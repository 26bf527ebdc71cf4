#!/bin/bash
# Builds everything, then runs all the tests under Mono inside Xvfb.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build AutoTest.slnx -v q -nologo
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
DB=$(mktemp -d)
trap 'kill $UPLOAD 2>/dev/null; bash tests/servers.sh stop "$DB" || true; rm -rf "$DB"' EXIT
python3 stubs/UploadErrorService.py 18765 "$DB/uploads.txt" & UPLOAD=$!
bash tests/servers.sh start "$DB"
export AUTOTEST_UPLOADS="$DB/uploads.txt"
export AUTOTEST_MYSQL="Server=127.0.0.1;Port=13306;Database=autotest;Uid=autotest;Pwd=autotest;SslMode=None"
export AUTOTEST_ODBC="Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=15432;Database=autotest;Uid=postgres;Pwd=;"
RUNNER=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a env LD_PRELOAD="$PWD/stubs/ptyserial.so" mono "$RUNNER" tests/bin/Debug/Tests.dll -parallel none "$@"
