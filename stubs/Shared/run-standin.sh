# Shared by the stand-ins' run.sh (for tests and tries; not part of the product), sourced after they set
#   name (the project), here (its folder), port, data (pid file, log, certificate) and, optionally, a function
#   launch_env that prints extra VAR=value settings for the process.
# usage: run.sh start | stop | status | trust
#   start  builds it, starts it in the background, waits until the port accepts, writes $data/standin.pid
#   trust  makes the system (update-ca-certificates) and Mono (cert-sync) trust $data/standin.crt (run after start; as
#          root; otherwise only the user's Mono store is updated)
pidfile="$data/standin.pid"; log="$data/standin.log"; crt="$data/standin.crt"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    if running; then echo "$name already running (pid $(cat "$pidfile"))"; exit 0; fi
    mkdir -p "$data"
    dotnet build "$here/$name.csproj" -c Release -nologo -v q -o "$here/bin/out" >/dev/null
    env $(declare -F launch_env >/dev/null && launch_env) nohup dotnet "$here/bin/out/$name.dll" >"$log" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 1 150); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then echo "$name on 127.0.0.1:$port (pid $(cat "$pidfile"), log $log)"; exit 0; fi
      running || { cat "$log" >&2; exit 1; }
      sleep 0.2
    done
    echo "$name did not open port $port" >&2; cat "$log" >&2; exit 1 ;;
  stop)
    if running; then kill "$(cat "$pidfile")"; fi
    rm -f "$pidfile" ;;
  status)
    if running; then echo "running (pid $(cat "$pidfile"))"; else echo "stopped"; exit 1; fi ;;
  trust)
    [ -f "$crt" ] || { echo "no $crt: start it first" >&2; exit 1; }
    if [ "$(id -u)" = 0 ]; then
      cp "$crt" "/usr/local/share/ca-certificates/${name,,}.crt"
      update-ca-certificates >/dev/null
      if command -v cert-sync >/dev/null; then cert-sync --quiet /etc/ssl/certs/ca-certificates.crt; fi
    else
      cert-sync --quiet --user "$crt"
    fi ;;
  *) echo "usage: $0 start|stop|status|trust" >&2; exit 2 ;;
esac
