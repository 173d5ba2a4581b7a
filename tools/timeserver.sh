#!/bin/bash
# Local time server for TrueTime: Debian's chrony serving this machine's clock on 127.0.0.1 (port 123), never setting
# the clock. Files live in .timeserver/ of the repo. Usage: tools/timeserver.sh start|stop
set -e
dir="$(cd "$(dirname "$0")/.." && pwd)/.timeserver"
case "$1" in
start)
	if ! command -v chronyd >/dev/null && [ ! -x /usr/sbin/chronyd ]; then
		apt-get update -q >/dev/null
		DEBIAN_FRONTEND=noninteractive apt-get install -y -q chrony >/dev/null
	fi
	mkdir -p "$dir"
	[ -f "$dir/chronyd.pid" ] && kill -0 "$(cat "$dir/chronyd.pid")" 2>/dev/null && exit 0
	cat > "$dir/chrony.conf" <<CONF
local stratum 8
allow 127.0.0.1
bindaddress 127.0.0.1
port 123
cmdport 0
pidfile $dir/chronyd.pid
CONF
	/usr/sbin/chronyd -x -f "$dir/chrony.conf" -l "$dir/chronyd.log"
	for i in $(seq 50); do [ -s "$dir/chronyd.pid" ] && break; sleep 0.1; done
	echo "Time server on 127.0.0.1 (pid $(cat "$dir/chronyd.pid"))";;
stop)
	[ -f "$dir/chronyd.pid" ] && kill "$(cat "$dir/chronyd.pid")" 2>/dev/null || true
	rm -f "$dir/chronyd.pid";;
*) echo "usage: $0 start|stop" >&2; exit 2;;
esac
