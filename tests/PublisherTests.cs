using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using RabbitMQ.Client;
using Welsavel.Monitoring.Abstractions;
using Xunit;

namespace Welsavel.Monitoring.HealthCheck.Tests;

/// <summary>The publisher against the RabbitMQ broker that stubs/servers.sh starts on port 5673.</summary>
public class PublisherTests
{
    static Dictionary<string, string?> Configuration(string applicationId) => new()
    {
        ["Monitoring:ApplicationId"] = applicationId,
        ["Monitoring:Publisher:HostName"] = "127.0.0.1",
        ["Monitoring:Publisher:Port"] = "5673",
        ["Monitoring:Publisher:UserName"] = "guest",
        ["Monitoring:Publisher:Password"] = "guest",
        ["Monitoring:HealthCheck:Period"] = "1",
        ["Monitoring:HealthCheck:Directory:temp:Path"] = Path.GetTempPath(),
    };

    [Fact]
    public async Task ReportReachesQueueFromConfiguration()
    {
        var applicationId = Guid.NewGuid().ToString();
        using var connection = new ConnectionFactory { Uri = new Uri("amqp://guest:guest@127.0.0.1:5673/") }.CreateConnection();
        using var channel = connection.CreateModel();
        channel.QueueDeclare("healthcheck", durable: true, exclusive: false, autoDelete: false);
        channel.QueuePurge("healthcheck");
        await using var app = TestApp.Build(o => o.ReadFromConfig = true, Configuration(applicationId),
            services => services.Configure<HealthCheckPublisherOptions>(p => p.Delay = TimeSpan.Zero));
        await app.StartAsync();

        JsonElement? report = null;
        for (var tries = 0; report is null && tries < 300; tries++)
        {
            var message = channel.BasicGet("healthcheck", autoAck: true);
            if (message is null)
                await Task.Delay(100);
            else
                report = JsonDocument.Parse(Encoding.UTF8.GetString(message.Body.Span)).RootElement;
        }

        Assert.NotNull(report);
        Assert.Equal(applicationId, report.Value.GetProperty("applicationId").GetString());
        Assert.Equal("Healthy", report.Value.GetProperty("status").GetString());
        Assert.Equal("temp", report.Value.Entry("temp").GetProperty("name").GetString());
    }

    [Fact]
    public async Task PublisherFromConfigurationAndCodeIsRegisteredOnce()
    {
        await using var app = TestApp.Build(o =>
        {
            o.ReadFromConfig = true;
            o.PublisherOptions = new RabbitMqOptions { HostName = "127.0.0.1", Port = 5673 };
        }, Configuration("app-1"));

        Assert.Single(app.Services.GetServices<IHealthCheckPublisher>());
    }
}
