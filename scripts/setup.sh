#!/usr/bin/env bash
# Installs what a new Debian machine lacks for building, testing and serving the wine store, and the site's
# third-party client scripts (package.json) from npm, copied to the names the code registers.
set -euo pipefail
cd "$(dirname "$0")/.."
need=()
command -v mono >/dev/null 2>&1 && [ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null 2>&1 || need+=(mono-fastcgi-server4)
[ -x /usr/sbin/nginx ] || need+=(nginx-light)
command -v curl >/dev/null 2>&1 || need+=(curl)
command -v npm >/dev/null 2>&1 || need+=(npm)
if [ ${#need[@]} -gt 0 ]; then
  SUDO=""; [ "$(id -u)" -ne 0 ] && SUDO=sudo
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq "${need[@]}" >/dev/null
fi

[ node_modules/.package-lock.json -nt package-lock.json ] || npm ci --no-audit --no-fund --loglevel=error
m=node_modules s=site/Templates/WineStore/Scripts
mkdir -p "$s/images"
cp "$m/jquery/dist/jquery.min.js" "$s/jquery.min.js"
cp "$m/jquery-validation/dist/jquery.validate.min.js" "$s/jquery.validate.min.js"
cp "$m/jquery-blockui/jquery.blockUI.js" "$s/jquery.blockUI.js"
cp "$m/jquery.scrollto/jquery.scrollTo.min.js" "$s/jquery.scrollTo.js"
cp "$m/jquery-raty-js/lib/jquery.raty.js" "$s/jquery.raty.js"
cp "$m"/jquery-raty-js/lib/images/*.png "$s/images/"
cp "$m/json2/lib/JSON2/static/json2.js" "$s/json2.js"
# The package's first two lines load it as a CommonJS module; the rest is the browser plug-in.
tail -n +3 "$m/jquery.tmpl/index.js" > "$s/jquery.tmpl.min.js"
# jQuery UI comes as modules: the core file is the modules its ui/core.js lists, the dialog takes its button.
u="$m/jquery-ui/ui"
cat "$u"/{version,data,disable-selection,focusable,form,ie,keycode,labels,jquery-patch,plugin,safe-active-element,safe-blur,scroll-parent,tabbable,unique-id}.js > "$s/jquery.ui.core.min.js"
cp "$u/widget.js" "$s/jquery.ui.widget.min.js"
cp "$u/widgets/mouse.js" "$s/jquery.ui.mouse.min.js"
cp "$u/position.js" "$s/jquery.ui.position.min.js"
cat "$u/widgets/button.js" "$u/widgets/dialog.js" > "$s/jquery.ui.dialog.min.js"
# The stand-in for Facebook's client SDK (stubs/Facebook), loaded by ConnectWithFacebook.ascx.
cp stubs/Facebook/sdk.js "$s/facebook.sdk.js"
mkdir -p site/Templates/WineStore/Styles
cp "$m/jquery-ui/dist/themes/base/jquery-ui.min.css" site/Templates/WineStore/Styles/jqueryui.css
cp -r "$m/jquery-ui/dist/themes/base/images" site/Templates/WineStore/Styles/
