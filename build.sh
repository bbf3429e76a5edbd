#!/usr/bin/env bash
# Builds the three programs, the installed layout build/AL-MARS/, its payload ZIP and the installer
# build/al-mars-loader.exe. "bash build.sh test" then runs the tests under Mono.
# CHANNEL, VERSION and RELEASE_DATE choose the release that the installer carries.
set -euo pipefail
cd "$(dirname "$0")"
CHANNEL=${CHANNEL:-beta}
VERSION=${VERSION:-1.1.12}
RELEASE_DATE=${RELEASE_DATE:-2026-12-02}
OUT=${OUT:-build}
BUILD="dotnet build -nologo -v q -c Release"

rm -rf "$OUT/AL-MARS" "$OUT/gen"
mkdir -p "$OUT/AL-MARS/DOSBOX" "$OUT/AL-MARS/DOSBOX074" "$OUT/AL-MARS/BROWSER" "$OUT/AL-MARS/LICENSES" "$OUT/gen" "$OUT/npm"
# The stand-in for Sierra's 1.01 updater, embedded in PLAY-AL-MARS.exe (by every build of it here).
python3 stubs/sierra101/make-update.py "$OUT/gen/SIERRA101.EXE"
export SierraUpdate="$PWD/$OUT/gen/SIERRA101.EXE"
$BUILD 001_App/PLAY-AL-MARS.csproj -o "$OUT/bin/app"
$BUILD 002_part/AL-MARS-LINK.csproj -o "$OUT/bin/link"
$BUILD stubs/dosbox/DOSBOX-X.csproj -o "$OUT/bin/dosbox"
# The kernel32 stand-in (GetShortPathName) for LD_PRELOAD under Mono; not part of AL-MARS/.
gcc -shared -fPIC -o "$OUT/kernel32.so" stubs/kernel32/kernel32.c

# The installed layout: file names exactly as the code spells them.
cp "$OUT/bin/app/PLAY-AL-MARS.exe" "$OUT/AL-MARS/PLAY-AL-MARS.exe"
cp "$OUT/bin/link/AL-MARS-LINK.exe" "$OUT/AL-MARS/AL-MARS-LINK.EXE"
cp "$OUT/bin/dosbox/DOSBOX-X.exe" "$OUT/AL-MARS/DOSBOX/DOSBOX-X.EXE"
cp "$OUT/bin/dosbox/DOSBOX-X.exe" "$OUT/AL-MARS/DOSBOX074/DOSBOX.EXE"
cp -r layout/. "$OUT/AL-MARS/"
# The js-dos runtime (npm package emulators): its loader, DOSBox and libzip builds.
[ -f "$OUT/npm/node_modules/emulators/package.json" ] || npm install --silent --no-save --no-package-lock --prefix "$OUT/npm" emulators@8.4.2
for file in emulators.js wdosbox.js wdosbox.wasm wlibzip.js wlibzip.wasm; do cp "$OUT/npm/node_modules/emulators/dist/$file" "$OUT/AL-MARS/BROWSER/$file"; done
printf '{"Channel":"%s","Version":"%s","ReleaseDate":"%s"}' "$CHANNEL" "$VERSION" "$RELEASE_DATE" > "$OUT/AL-MARS/AL-MARS-VERSION.JSON"

# The stand-in editions of the game (stubs/game/FORMATS.md), for the tests and for trying the launcher.
python3 stubs/game/make-editions.py "$OUT/editions"

# The installer's payload: every entry under AL-MARS/, in a fixed order and with fixed times.
rm -f "$OUT/al-mars-payload.zip"
(cd "$OUT" && find AL-MARS | sort | TZ=UTC xargs touch -h -d 2026-01-01T00:00:00 && find AL-MARS | sort | zip -q -X -D -@ al-mars-payload.zip)
SHA=$(sha256sum "$OUT/al-mars-payload.zip" | cut -d' ' -f1)
sed -e "/^\/\/ VERSION-BEGIN/,/^\/\/ VERSION-END/{s/PayloadSha256 = \"[^\"]*\"/PayloadSha256 = \"$SHA\"/;s/Channel = \"[^\"]*\"/Channel = \"$CHANNEL\"/;s/Version = \"[^\"]*\"/Version = \"$VERSION\"/;s/ReleaseDate = \"[^\"]*\"/ReleaseDate = \"$RELEASE_DATE\"/}" 003_part/src/installer.cs > "$OUT/gen/installer.cs"
$BUILD 003_part/al-mars-loader.csproj -o "$OUT/bin/loader" -p:InstallerSource="$PWD/$OUT/gen/installer.cs" -p:Payload="$PWD/$OUT/al-mars-payload.zip"
cp "$OUT/bin/loader/al-mars-loader.exe" "$OUT/al-mars-loader.exe"
echo "Built $OUT/AL-MARS and $OUT/al-mars-loader.exe ($CHANNEL $VERSION, payload $SHA)"

[ "${1:-}" = test ] || exit 0
# A stable installer for the channel tests, sharing the js-dos download.
mkdir -p "$OUT/stable" && ln -sfn ../npm "$OUT/stable/npm"
CHANNEL=stable VERSION=1.1.10 RELEASE_DATE=2026-10-01 OUT="$OUT/stable" bash build.sh
export AL_MARS_STABLE_INSTALLER="$PWD/$OUT/stable/al-mars-loader.exe"
for project in tests/*/; do $BUILD "$project$(basename "$project").csproj" -o "$OUT/tests/$(basename "$project")"; done
RUNNER=$(find ~/.nuget/packages/xunit.runner.console -name xunit.console.exe -path '*net472*' | head -n 1)
# Windows Forms under Mono is not thread-safe, so tests run one at a time.
# The tests find the installed layout and the stand-in editions here.
export AL_MARS_LAYOUT="$PWD/$OUT/AL-MARS" AL_MARS_EDITIONS="$PWD/$OUT/editions"
status=0
for project in tests/*/; do
  name=$(basename "$project")
  timeout 1200 xvfb-run -a env LD_PRELOAD="$PWD/$OUT/kernel32.so" mono "$RUNNER" "$OUT/tests/$name/$name.dll" -noshadow -parallel none || status=1
done
exit $status
