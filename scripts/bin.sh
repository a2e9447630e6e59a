#!/usr/bin/env bash
# Copies the built assemblies the site needs at run time into site/bin (after `dotnet build WineStore.sln`).
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p site/bin
for f in EPiServer.Business.WineStore/bin/Debug/{EPiServer.Business.WineStore,EPiServer,Mediachase.Commerce,Lucene.Net,log4net} \
         EPiServer.Business.WineStore.Payment/bin/Debug/EPiServer.Business.WineStore.Payment \
         EPiServer.Business.WineStore.UI/bin/Debug/EPiServer.Business.WineStore.UI; do
  cp -f "$f.dll" site/bin/
  [ ! -f "$f.pdb" ] || cp -f "$f.pdb" site/bin/
done
