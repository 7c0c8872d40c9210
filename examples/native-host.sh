#!/bin/bash
# Does the browser's part for the native messaging host: frames one message (4-byte little-endian
# length, then the JSON), runs the host and prints its reply without the length.
#   examples/native-host.sh '{"command":"test"}'
message="${1:-{\"command\":\"test\"\}}"
length=$(printf %s "$message" | wc -c)
host="$(dirname "$0")/../src/AdsNativeHost/bin/Debug/net48/AdsNativeHost.exe"
{ printf "\\$(printf %03o $((length & 255)))\\$(printf %03o $((length >> 8 & 255)))\\000\\000"; printf %s "$message"; } | mono "$host" | tail -c +5
echo
