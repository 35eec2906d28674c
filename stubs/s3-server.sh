#!/usr/bin/env bash
# Stand-in for the MinIO server: starts moto_server (moto, from this machine's Python), which speaks
# the S3 API, on 127.0.0.1 at port S3_STUB_PORT (default 9000) and a second one at the next port, runs
# the given command with S3_ENDPOINT, S3_SECOND_ENDPOINT, S3_ACCESS_KEY and S3_SECRET_KEY set, stops
# the servers and exits with the command's code.
# Usage: stubs/s3-server.sh COMMAND [ARGS...]
set -euo pipefail

root=$(cd "$(dirname "$0")/.." && pwd)
port=${S3_STUB_PORT:-9000}
deps="$root/.stubs/flask-cors"
mkdir -p "$deps"

# moto_server needs flask_cors; Debian's copy is unpacked into a git-ignored folder and put on
# PYTHONPATH for moto_server alone.
if ! python3 -c "import flask_cors" 2>/dev/null && [ ! -d "$deps/usr/lib/python3/dist-packages/flask_cors" ]; then
    (cd "$deps" && apt-get update -qq && apt-get download -qq python3-flask-cors && dpkg-deb -x python3-flask-cors_*.deb .)
fi

servers=()
trap 'kill "${servers[@]}" 2>/dev/null; wait 2>/dev/null || true' EXIT
# Two servers: the second one stands for another storage, for copies across servers.
for p in "$port" $((port + 1)); do
    PYTHONPATH="$deps/usr/lib/python3/dist-packages${PYTHONPATH:+:$PYTHONPATH}" \
        moto_server -H 127.0.0.1 -p "$p" >"$root/.stubs/moto_server-$p.log" 2>&1 &
    servers+=($!)
    for _ in $(seq 1 100); do
        if curl -s -o /dev/null "http://127.0.0.1:$p/"; then
            break
        fi
        if ! kill -0 "$!" 2>/dev/null; then
            cat "$root/.stubs/moto_server-$p.log" >&2
            exit 1
        fi
        sleep 0.2
    done
done

export S3_ENDPOINT="http://127.0.0.1:$port"
export S3_SECOND_ENDPOINT="http://127.0.0.1:$((port + 1))"
export S3_ACCESS_KEY="${S3_ACCESS_KEY:-minioadmin}"
export S3_SECRET_KEY="${S3_SECRET_KEY:-minioadmin}"
"$@"
