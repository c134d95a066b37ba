using System;
using System.Collections.Generic;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public abstract class ConfigBase
    {
        /// <summary>The status a failing check reports: "Unhealthy" (when unset) or "Degraded".</summary>
        public string? Failure { get; set; }
        /// <summary>Comma-separated tags.</summary>
        public string? Tags { get; set; }

        public int FailureStatus()
        {
            return (int)Enum.Parse<HealthStatus>(Failure ?? nameof(HealthStatus.Unhealthy), ignoreCase: true);
        }

        public IEnumerable<string> Tags2Enumerable()
        {
            return Tags?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? Array.Empty<string>();
        }
    }
}
