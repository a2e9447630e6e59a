#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono; fails when a test fails.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
dotnet build WineStore.sln -nologo -v q
bash scripts/bin.sh
# The tests host site/ in-process (SiteHost), so their assembly is loaded from site/bin too. They share the site's
# data, so they run one at a time.
cp -f tests/bin/Debug/{Tests,xunit.assert,xunit.abstractions,xunit.core}.dll site/bin/
runner="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472)/xunit.console.exe"
mono "$runner" tests/bin/Debug/Tests.dll -noshadow -parallel none -xml tests/bin/Debug/results.xml
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/bin/Debug/results.xml").getroot().find("assembly")
print("%s passed, %s failed, %s skipped" % (a.get("passed"), int(a.get("failed")) + int(a.get("errors")), a.get("skipped")))
PY
