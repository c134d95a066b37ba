namespace Welsavel.Monitoring.HealthCheck.Abstractions
{
    public class HealthCheckReportModel
    {
        public string? ApplicationId { get; set; }
        public string? Description { get; set; }
        public string? Status { get; set; }
        public string? Duration { get; set; }
        public DependencyHealthCheckResult[]? Dependencies { get; set; }
    }
}
