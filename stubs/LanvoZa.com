#!/usr/bin/env bash
# Stand-in for LanvoZa.com, the Windows console launcher of LanvoZa.exe, which this machine lacks.
# It starts `mono LanvoZa.exe <its arguments>` with the kernel32 stand-in (kernel32.c, built here
# with cc when needed) preloaded, makes the program's named pipes <pid>cout, <pid>cerr and
# <pid>cin before the program opens them, copies cout to its stdout, cerr to its stderr and its
# stdin to cin, and exits with the program's exit code.
# Usage: stubs/LanvoZa.com /s:127.0.0.1 /d:Houses /u:sa /p:<password> /c
set -u
here=$(cd "$(dirname "$0")" && pwd)
program=$here/../src/bin/Debug/net48/LanvoZa.exe
library=$here/kernel32.so
if [ ! -f "$library" ] || [ "$here/kernel32.c" -nt "$library" ]; then
    cc -shared -fPIC -O2 -o "$library" "$here/kernel32.c" || exit 1
fi
export LANVOZA_PIPE_DIR=${LANVOZA_PIPE_DIR:-${TMPDIR:-/tmp}}

# The program names its pipes after its process id: the subshell makes them under its own id,
# then becomes mono, which keeps that id.
(
    pipes=$LANVOZA_PIPE_DIR/$BASHPID
    mkfifo "${pipes}cout" "${pipes}cerr" "${pipes}cin" || exit 1
    LD_PRELOAD=$library exec mono "$program" "$@"
) &
pid=$!
pipes=$LANVOZA_PIPE_DIR/$pid
trap 'rm -f "${pipes}cout" "${pipes}cerr" "${pipes}cin"' EXIT
until [ -p "${pipes}cin" ] || ! kill -0 $pid 2>/dev/null; do
    sleep 0.05
done

# Under Mono the program's writers start with a UTF-8 byte order mark, which Windows would not write.
sed -u '1s/^\xef\xbb\xbf//' "${pipes}cout" &
out=$!
sed -u '1s/^\xef\xbb\xbf//' "${pipes}cerr" >&2 &
err=$!
cat <&0 >"${pipes}cin" &
in=$!

wait $pid
code=$?
# A program that ended before opening its pipes leaves their readers waiting for a writer.
: <>"${pipes}cout"
: <>"${pipes}cerr"
wait $out $err
kill $in 2>/dev/null
exit $code
