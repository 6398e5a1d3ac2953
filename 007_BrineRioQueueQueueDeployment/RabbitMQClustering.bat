#!/bin/sh
# Run by QueueDeployment's Configure for "Join Existing Cluster": joins this node to the cluster of
# the given node. $1: RabbitMQ's sbin path, $2: the existing node's host name (or full node name).
node=$(echo "$2" | tr '[:upper:]' '[:lower:]')
case "$node" in *@*) ;; *) node="rabbit@$node" ;; esac
"$1/rabbitmqctl" stop_app
"$1/rabbitmqctl" join_cluster "$node"
"$1/rabbitmqctl" start_app
