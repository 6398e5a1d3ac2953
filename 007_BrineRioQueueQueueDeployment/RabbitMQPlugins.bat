#!/bin/sh
# Run by QueueDeployment's Configure: enables the management plugin, whose HTTP API lists the
# workers' connections. $1: RabbitMQ's sbin path.
"$1/rabbitmq-plugins" enable rabbitmq_management
