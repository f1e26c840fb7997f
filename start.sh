#!/bin/bash
# Builds the program and starts it under Mono, with the stand-ins of the licence server
# (stubs/LicenseServer, port 7790) and of the WeChat servers (stubs/WeixinServer, port 7780) on
# loopback. Needs a display: on a machine without one, run it as  xvfb-run -a ./start.sh
set -e
cd "$(dirname "$0")"
for project in Articles.csproj stubs/LicenseServer stubs/WeixinServer; do
    dotnet build "$project" -v q -nologo
done
mono stubs/LicenseServer/bin/Debug/net48/LicenseServer.exe 7790 &
licence=$!
mono stubs/WeixinServer/bin/Debug/net48/WeixinServer.exe 7780 &
weixin=$!
trap 'kill $licence $weixin' EXIT
# The settings file (its name is made of hidden strings) points the crawl at the WeChat stand-in.
settings=bin/Debug/net48/Data/SettingsBlankXmlExtension
if [ ! -f "$settings" ]; then
    mkdir -p "$(dirname "$settings")"
    printf '<?xml version="1.0"?>\n<Settings>\n  <WeixinServerUrl>http://127.0.0.1:7780</WeixinServerUrl>\n</Settings>\n' > "$settings"
fi
MONO_IOMAP=all mono bin/Debug/net48/Articles.exe
