#!/bin/sh
# Replacement for extrac32 (a Windows program) where Windows is not: takes the same
# "/y /e /l <directory> <cabinet>" call and unpacks every file of the cabinet there with cabextract.
exec cabextract -q -d "$4" "$5"
