#!/usr/bin/env bash
# Installs what runs the add-in here (Mono, mimetex, ImageMagick) and puts the equation converters
# where OnClick looks for them: CommonProgramFiles is empty under Mono, so with MONO_IOMAP=all its
# "\OneNoteMathAddIne\" folder is /OneNoteMathAddIne/. Run as root; safe to run twice.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mimetex imagemagick
mkdir -p /OneNoteMathAddIne
ln -sfn /usr/bin/mimetex /OneNoteMathAddIne/mimetex.exe
install -m 755 "$here/stubs/gif2png" /OneNoteMathAddIne/gif2png.exe
