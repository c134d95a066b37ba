namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class SmtpConfig : ConfigBase
    {
        public string? Host { get; set; }
        public int? Port { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
    }
}
