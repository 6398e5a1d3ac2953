#!/bin/sh
# Replacement for MAKECAB.EXE (a Windows program) where Windows is not: takes the same
# "/F file.ddf" call, reads the cabinet name, its directory and the quoted file list from that
# DDF, and packs the files, without their paths, with gcab.
ddf="$2"
value() { sed -n "s/^\.Set $1=\"\{0,1\}\([^\"]*\)\"\{0,1\}\$/\1/p" "$ddf"; }
sed -n 's/^"\(.*\)"$/\1/p' "$ddf" | tr '\n' '\0' | xargs -0 gcab -c -n -z "$(value DiskDirectoryTemplate)/$(value CabinetNameTemplate)"
