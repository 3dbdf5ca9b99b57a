#!/bin/bash
# Stands in for the back office's servers: an SFTP server (Debian openssh-server, 127.0.0.1:2222,
# password user, chroot holding /SFTP/...) and a plain HTTP server (127.0.0.1:8080) serving
# /appdata/settings.dat, with seed files written by seed.py for today and this machine's DeviceID.
# Usage (as root): server.sh start|stop|reseed|status
# Needs: apt-get install -y openssh-server python3 (python3-cryptography, or the openssl CLI).
set -euo pipefail

STATE=${TORDAFEN_BACKOFFICE_DIR:-/srv/tordafen-backoffice}
HOST=127.0.0.1
SFTP_PORT=${TORDAFEN_SFTP_PORT:-2222}
HTTP_PORT=${TORDAFEN_HTTP_PORT:-8080}
SFTP_USER=tordafen
SFTP_PASSWORD=Ketel-Onderhoud-24
HERE=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
PY=/usr/bin/python3; [ -x "$PY" ] || PY=python3
CHROOT=$STATE/chroot
SFTP=$CHROOT/SFTP
HTTP=$STATE/http
SSHD_PID=$STATE/run/sshd.pid
HTTP_PID=$STATE/run/http.pid

alive() { # pidfile, text expected in that process's command line
    local pid; pid=$(cat "$1" 2>/dev/null) && [ -n "$pid" ] && grep -qa "$2" "/proc/$pid/cmdline" 2>/dev/null
}

setup() {
    [ "$(id -u)" = 0 ] || { echo "server.sh must run as root" >&2; exit 1; }
    install -d -m 755 -o root -g root "$STATE" "$STATE/etc" "$STATE/run" "$STATE/log" "$CHROOT" "$SFTP" "$HTTP"
    id "$SFTP_USER" >/dev/null 2>&1 || useradd --system --no-create-home --home-dir /SFTP --shell /usr/sbin/nologin "$SFTP_USER"
    echo "$SFTP_USER:$SFTP_PASSWORD" | chpasswd
    for d in devices Download Download/xsd Upload Upload/LogFiles; do
        install -d -m 755 -o "$SFTP_USER" -g "$SFTP_USER" "$SFTP/$d"
    done
    for t in ed25519 rsa; do
        [ -f "$STATE/etc/ssh_host_${t}_key" ] || ssh-keygen -q -t $t -N '' -f "$STATE/etc/ssh_host_${t}_key"
    done
    cat > "$STATE/etc/sshd_config" <<EOF
# Stands in for the back office's SFTP server (written by stubs/server/server.sh).
Port $SFTP_PORT
ListenAddress $HOST
HostKey $STATE/etc/ssh_host_ed25519_key
HostKey $STATE/etc/ssh_host_rsa_key
PidFile $SSHD_PID
AllowUsers $SFTP_USER
PermitRootLogin no
PasswordAuthentication yes
KbdInteractiveAuthentication no
PubkeyAuthentication no
UsePAM no
Subsystem sftp internal-sftp
ForceCommand internal-sftp
ChrootDirectory $CHROOT
AllowTcpForwarding no
X11Forwarding no
PermitTTY no
EOF
    install -d -m 755 /run/sshd
}

seed() {
    echo "Seeding (DeviceID ${ANDROID_ID:-$(head -c 16 /etc/machine-id)}):"
    find "$SFTP/Download" "$SFTP/Upload" "$SFTP/devices" -mindepth 1 -type f -delete
    "$PY" "$HERE/seed.py" "$SFTP" "$HTTP" "$HOST" "$SFTP_PORT" "$SFTP_USER" "$SFTP_PASSWORD"
    chown -R "$SFTP_USER:$SFTP_USER" "$SFTP/devices" "$SFTP/Download" "$SFTP/Upload"
}

start() {
    setup
    # Seeds when nothing is seeded yet, or only for another day (the app never deletes the day's WO.xml).
    [ -f "$HTTP/appdata/settings.dat" ] && [ -f "$SFTP/Download/MC01_$(date +%Y%m%d)_WO.xml" ] || seed
    if alive "$SSHD_PID" sshd; then echo "sshd already running"; else
        /usr/sbin/sshd -t -f "$STATE/etc/sshd_config"
        /usr/sbin/sshd -f "$STATE/etc/sshd_config" -E "$STATE/log/sshd.log"
        sleep 0.5; echo "sshd started"
    fi
    if alive "$HTTP_PID" http.server; then echo "HTTP server already running"; else
        setsid nohup "$PY" -m http.server "$HTTP_PORT" --bind "$HOST" --directory "$HTTP" \
            >"$STATE/log/http.log" 2>&1 </dev/null &
        echo $! > "$HTTP_PID"; sleep 0.5; echo "HTTP server started"
    fi
    status
}

stop() {
    for p in "$SSHD_PID:sshd" "$HTTP_PID:http.server"; do
        if alive "${p%%:*}" "${p##*:}"; then kill "$(cat "${p%%:*}")"; echo "stopped ${p##*:}"; fi
        rm -f "${p%%:*}"
    done
}

status() {
    alive "$SSHD_PID" sshd && echo "sshd: running (pid $(cat "$SSHD_PID"))" || echo "sshd: stopped"
    alive "$HTTP_PID" http.server && echo "HTTP: running (pid $(cat "$HTTP_PID"))" || echo "HTTP: stopped"
    cat <<EOF
SFTP:  sftp -P $SFTP_PORT $SFTP_USER@$HOST   password: $SFTP_PASSWORD
       folders /SFTP/devices /SFTP/Download /SFTP/Download/xsd /SFTP/Upload /SFTP/Upload/LogFiles
       (on disk: $SFTP)
HTTP:  http://$HOST:$HTTP_PORT/appdata/settings.dat   (Preferences key ServerConfigURL)
State: $STATE
EOF
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    reseed) setup; seed ;;
    status) status ;;
    *) echo "usage: $0 start|stop|reseed|status" >&2; exit 2 ;;
esac
