namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class DirectoryConfig : ConfigBase
    {
        public string? Path { get; set; }
    }
}
