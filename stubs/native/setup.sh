#!/bin/bash
# Installs the stand-ins the tests need; run as root, idempotent.
# The only macOS stand-ins are these two paths: the CoreFoundation framework binary (built
# from CoreFoundation.c) and /usr/lib/libSystem.B.dylib (a symlink to glibc's libc.so.6).
set -e
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"

cf=/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation
if [ ! -f "$cf" ] || [ "$here/CoreFoundation.c" -nt "$cf" ]; then
    mkdir -p "$(dirname "$cf")"
    cc -shared -fPIC -O2 -o "$cf" "$here/CoreFoundation.c"
    echo "built $cf"
fi

libc="/lib/$(gcc -print-multiarch 2>/dev/null)/libc.so.6"
[ -f "$libc" ] || libc="$(ldconfig -p | awk '$1 == "libc.so.6" { print $NF; exit }')"
if [ "$(readlink /usr/lib/libSystem.B.dylib)" != "$libc" ]; then
    ln -sfn "$libc" /usr/lib/libSystem.B.dylib
    echo "linked /usr/lib/libSystem.B.dylib -> $libc"
fi

if ! locale -a 2>/dev/null | grep -qix 'de_DE\.utf-\?8'; then
    if [ ! -f /usr/share/i18n/locales/de_DE ]; then
        apt-get update -qq && apt-get install -y -qq locales >/dev/null
        echo "installed package locales"
    fi
    localedef -i de_DE -f UTF-8 de_DE.UTF-8
    echo "generated locale de_DE.UTF-8"
fi
