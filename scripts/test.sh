#!/usr/bin/env bash
# Builds the site, starts it on a freshly loaded database with an SMTP server on 127.0.0.1:2525 (mail in .run/mail/new),
# runs the xunit tests in tests/ over HTTP, and stops everything.
set -uo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh --reset-db || exit 1
rm -rf .run/mail
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox .run/mail > .run/smtp.log 2>&1 &
smtp=$!
dotnet test tests/Torrinia.Tests.csproj -nologo
resultado=$?
kill $smtp 2>/dev/null
bash scripts/stop.sh
exit $resultado
