#!/bin/sh
# Run by QueueDeployment's Configure as its last step: (re)starts the RabbitMQ node as a service with
# the settings in %APPDATA%/RabbitMQ/rabbitmq.config, and waits up to 60 s until it runs.
# $1: RabbitMQ's sbin path.
"$1/rabbitmqctl" shutdown
RABBITMQ_CONFIG_FILE="$APPDATA/RabbitMQ/rabbitmq.config" "$1/rabbitmq-server" -detached
n=0
until "$1/rabbitmqctl" -q await_startup 2>/dev/null; do
  n=$((n + 1)); [ $n -ge 60 ] && echo "RabbitMQ did not start." && exit 1
  sleep 1
done
echo "RabbitMQ started."
