namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class FtpConfig : ConfigBase
    {
        public string? Host { get; set; }
        public string? Port { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public bool IsSecureFtp { get; set; }
    }
}
