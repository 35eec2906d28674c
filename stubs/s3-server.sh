#!/usr/bin/env bash
# Stand-in for the MinIO server: starts moto_server (moto, from this machine's Python), which speaks
# the S3 API, on 127.0.0.1, runs the given command with S3_ENDPOINT, S3_ACCESS_KEY and S3_SECRET_KEY
# set, stops the server and exits with the command's code. The port is S3_STUB_PORT (default 9000).
# Usage: stubs/s3-server.sh COMMAND [ARGS...]
set -euo pipefail

root=$(cd "$(dirname "$0")/.." && pwd)
port=${S3_STUB_PORT:-9000}
deps="$root/.stubs/flask-cors"

# moto_server needs flask_cors; Debian's copy is unpacked into a git-ignored folder and put on
# PYTHONPATH for moto_server alone.
if ! python3 -c "import flask_cors" 2>/dev/null && [ ! -d "$deps/usr/lib/python3/dist-packages/flask_cors" ]; then
    mkdir -p "$deps"
    (cd "$deps" && apt-get update -qq && apt-get download -qq python3-flask-cors && dpkg-deb -x python3-flask-cors_*.deb .)
fi

PYTHONPATH="$deps/usr/lib/python3/dist-packages${PYTHONPATH:+:$PYTHONPATH}" \
    moto_server -H 127.0.0.1 -p "$port" >"$root/.stubs/moto_server.log" 2>&1 &
server=$!
trap 'kill "$server" 2>/dev/null; wait "$server" 2>/dev/null || true' EXIT

for _ in $(seq 1 100); do
    if curl -s -o /dev/null "http://127.0.0.1:$port/"; then
        break
    fi
    if ! kill -0 "$server" 2>/dev/null; then
        cat "$root/.stubs/moto_server.log" >&2
        exit 1
    fi
    sleep 0.2
done

export S3_ENDPOINT="http://127.0.0.1:$port"
export S3_ACCESS_KEY="${S3_ACCESS_KEY:-minioadmin}"
export S3_SECRET_KEY="${S3_SECRET_KEY:-minioadmin}"
set +e
"$@"
code=$?
exit "$code"
