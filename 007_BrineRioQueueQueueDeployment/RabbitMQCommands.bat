#!/bin/sh
# Run by QueueDeployment's Configure: resets the RabbitMQ node (all queues and settings go) and adds
# the queue user "talberen" with full rights on "/" and the monitoring tag, which the management
# API needs to list the workers' connections. $1: RabbitMQ's sbin path, $2: the user's password.
"$1/rabbitmqctl" stop_app
"$1/rabbitmqctl" reset
"$1/rabbitmqctl" start_app
"$1/rabbitmqctl" add_user talberen "$2"
"$1/rabbitmqctl" set_user_tags talberen monitoring
"$1/rabbitmqctl" set_permissions -p / talberen ".*" ".*" ".*"
