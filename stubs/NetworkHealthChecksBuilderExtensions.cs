// Stand-in for the registrations of AspNetCore.HealthChecks.Network and .System, which are not
// served: only the members that the library calls.
using System;
using System.Collections.Generic;
using HealthChecks.Network;
using HealthChecks.System;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class NetworkHealthChecksBuilderExtensions
    {
        public static IHealthChecksBuilder AddFtpHealthCheck(this IHealthChecksBuilder builder, Action<FtpHealthCheckOptions> setup, string name = "ftp", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(setup, name, failureStatus, tags);

        public static IHealthChecksBuilder AddSftpHealthCheck(this IHealthChecksBuilder builder, Action<SftpHealthCheckOptions> setup, string name = "sftp", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(setup, name, failureStatus, tags);

        public static IHealthChecksBuilder AddSmtpHealthCheck(this IHealthChecksBuilder builder, Action<SmtpHealthCheckOptions> setup, string name = "smtp", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(setup, name, failureStatus, tags);

        public static IHealthChecksBuilder AddSslHealthCheck(this IHealthChecksBuilder builder, Action<SslHealthCheckOptions> setup, string name = "ssl", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(setup, name, failureStatus, tags);

        public static IHealthChecksBuilder AddFolder(this IHealthChecksBuilder builder, Action<FolderHealthCheckOptions> setup, string name = "folder", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(setup, name, failureStatus, tags);

        public static IHealthChecksBuilder AddRabbitMQ(this IHealthChecksBuilder builder, string rabbitConnectionString, string name = "rabbitmq", HealthStatus? failureStatus = default, IEnumerable<string>? tags = default)
            => builder.AddProbe(new HealthChecks.RabbitMQ.RabbitMQProbe(rabbitConnectionString), name, failureStatus, tags);
    }
}
