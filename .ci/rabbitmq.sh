#!/usr/bin/env bash
# Starts (start) or stops (stop) Debian's rabbitmq-server as its own process, listening on this
# machine only, with the management plugin (port 15672) that QueueManager.GetConnectionList reads.
set -euo pipefail
export ERL_EPMD_ADDRESS=127.0.0.1 RABBITMQ_NODE_IP_ADDRESS=127.0.0.1
export RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS='-kernel inet_dist_use_interface {127,0,0,1} -rabbitmq_management tcp_config [{ip,"127.0.0.1"},{port,15672}]'
case "${1:-start}" in
  start)
    rabbitmq-plugins enable --offline rabbitmq_management >/dev/null
    rabbitmq-diagnostics -q ping >/dev/null 2>&1 || rabbitmq-server -detached
    timeout 120 sh -c 'until rabbitmqctl -q await_startup >/dev/null 2>&1; do sleep 1; done' ;;
  stop) rabbitmqctl -q shutdown; epmd -kill >/dev/null ;;
esac
