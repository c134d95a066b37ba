/*
 * Turns a HealthReport into a flat model and then into JSON text. ToJson builds the model through
 * ToReportModel and serializes it with camelCase names, leaving out null properties. CastStatus
 * turns a config's failure status value into a HealthStatus.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Welsavel.Monitoring.HealthCheck.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Welsavel.Monitoring.HealthCheck.Extensions
{
    static class HealthReportExtensions
    {
        /// <summary>
        /// The application fields come from options and stay null when options is null. Each report
        /// entry becomes one dependency result, named by its key. Durations are truncated to whole
        /// milliseconds, so 12.9 ms becomes "12ms".
        /// </summary>
        internal static HealthCheckReportModel ToReportModel(this HealthReport report,ApplicationParameters? options)
        {
            return new HealthCheckReportModel
            {
                ApplicationId = options?.ApplicationId,
                Description = options?.Description,
                Status = report.Status.ToString(),
                Duration = $"{(int) report.TotalDuration.TotalMilliseconds}ms",
                Dependencies = report.Entries.Select(entry => new DependencyHealthCheckResult
                {
                    Name = entry.Key,
                    Duration = $"{(int) entry.Value.Duration.TotalMilliseconds}ms",
                    Exception = entry.Value.Exception?.ToString(),
                    Status = entry.Value.Status.ToString(),
                    Tags = entry.Value.Tags
                }).ToArray()
            };
        }
        internal static string ToJson(this HealthReport report,ApplicationParameters? options,bool formatted=false)
        {
            var model = report.ToReportModel(options);
            // Null properties are dropped, so a missing ApplicationId, Description or Exception
            // leaves no key in the output; formatted only controls indentation.
            return JsonSerializer.Serialize(model, new JsonSerializerOptions
            {
                WriteIndented = formatted,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });
        }
        /// <summary>
        /// The cast keeps the underlying numeric value, so FailureStatus's numbering decides which
        /// HealthStatus results.
        /// </summary>
        public static HealthStatus CastStatus(this ConfigBase config)
        {
            return (HealthStatus) config.FailureStatus();
        }
    }
}
