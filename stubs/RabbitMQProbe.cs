// Stand-in for the check of AspNetCore.HealthChecks.Rabbitmq, whose served version needs
// RabbitMQ.Client 7: opens a connection with RabbitMQ.Client 6.
using System;
using System.Threading;
using System.Threading.Tasks;
using HealthChecks.Network;
using RabbitMQ.Client;

namespace HealthChecks.RabbitMQ
{
    sealed class RabbitMQProbe(string connectionString) : ProbeOptions
    {
        internal override Task ProbeAsync(CancellationToken cancellationToken)
        {
            using var connection = new ConnectionFactory { Uri = new Uri(connectionString) }.CreateConnection();
            return Task.CompletedTask;
        }
    }
}
