using System.Collections.Generic;

namespace Welsavel.Monitoring.HealthCheck.Abstractions
{
    public class DependencyHealthCheckResult
    {
        public string? Name { get; set; }
        public string? Duration { get; set; }
        public string? Status { get; set; }
        public IEnumerable<string>? Tags { get; set; }
        public string? Exception { get; set; }
    }
}
