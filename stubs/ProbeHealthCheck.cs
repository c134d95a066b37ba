// Stand-in shared by the checks in stubs/, which replace packages that are not served
// (AspNetCore.HealthChecks.Network, .System and a RabbitMQ check on RabbitMQ.Client 6): each
// check's options run a probe against the real server; the check reports Healthy, or the
// registration's failure status with the probe's message and exception.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace HealthChecks.Network
{
    public abstract class ProbeOptions
    {
        internal abstract Task ProbeAsync(CancellationToken cancellationToken);
    }

    sealed class ProbeHealthCheck(ProbeOptions options) : IHealthCheck
    {
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                await options.ProbeAsync(cancellationToken);
                return HealthCheckResult.Healthy();
            }
            catch (Exception ex)
            {
                return new HealthCheckResult(context.Registration.FailureStatus, ex.Message, ex);
            }
        }
    }

    static class ProbeRegistration
    {
        internal static IHealthChecksBuilder AddProbe(this IHealthChecksBuilder builder, ProbeOptions options, string name, HealthStatus? failureStatus, IEnumerable<string>? tags)
        {
            return builder.Add(new HealthCheckRegistration(name, _ => new ProbeHealthCheck(options), failureStatus, tags));
        }

        internal static IHealthChecksBuilder AddProbe<T>(this IHealthChecksBuilder builder, Action<T> setup, string name, HealthStatus? failureStatus, IEnumerable<string>? tags) where T : ProbeOptions, new()
        {
            var options = new T();
            setup(options);
            return builder.AddProbe(options, name, failureStatus, tags);
        }
    }
}
