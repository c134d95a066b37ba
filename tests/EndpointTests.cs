using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Welsavel.Monitoring.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;
using Xunit;

namespace Welsavel.Monitoring.HealthCheck.Tests;

public class EndpointTests
{
    [Fact]
    public async Task HealthCheckServesCamelCaseReport()
    {
        await using var app = TestApp.Build(o =>
        {
            o.ApplicationId = "app-1";
            o.Description = "Test application";
            o.Configurations.Add("temp", new DirectoryConfig { Path = Path.GetTempPath(), Tags = "disk, local" });
            o.Configurations.Add("missing", new DirectoryConfig { Path = "/no/such/folder", Failure = "Degraded" });
        });
        await app.StartAsync();
        var client = app.GetTestClient();

        var response = await client.GetAsync("/health-check");
        var json = await response.Content.ReadAsStringAsync();
        var report = System.Text.Json.JsonDocument.Parse(json).RootElement;

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(new[] { "applicationId", "description", "status", "duration", "dependencies" }, report.EnumerateObject().Select(p => p.Name));
        Assert.Equal("app-1", report.GetProperty("applicationId").GetString());
        Assert.Equal("Degraded", report.GetProperty("status").GetString());
        Assert.Matches(@"^\d+ms$", report.GetProperty("duration").GetString());
        var temp = report.Entry("temp");
        Assert.Equal(new[] { "name", "duration", "status", "tags" }, temp.EnumerateObject().Select(p => p.Name));
        Assert.Equal(new[] { "disk", "local" }, temp.GetProperty("tags").EnumerateArray().Select(t => t.GetString()));
        Assert.Equal("Healthy", temp.GetProperty("status").GetString());
        Assert.Contains("/no/such/folder", report.Entry("missing").GetProperty("exception").GetString());
        Assert.DoesNotContain('\n', json);

        Assert.Contains("\n  \"applicationId\"", await client.GetStringAsync("/health-check?formatted"));
    }

    [Fact]
    public async Task HealthCheckAnswers503WhenUnhealthy()
    {
        await using var app = TestApp.Build(o => o.Configurations.Add("missing", new DirectoryConfig { Path = "/no/such/folder" }));
        await app.StartAsync();

        var response = await app.GetTestClient().GetAsync("/health-check");

        Assert.Equal(HttpStatusCode.ServiceUnavailable, response.StatusCode);
        Assert.DoesNotContain("applicationId", await response.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData(null, "/is-alive")]
    [InlineData(null, "/IS-ALIVE/sub/path")]
    [InlineData("/ping", "/ping")]
    public async Task IsAliveAnswersWithoutRunningChecks(string? endpoint, string path)
    {
        var runs = 0;
        await using var app = TestApp.Build(o => { }, services: s => s.AddHealthChecks().AddCheck("counted", () =>
        {
            runs++;
            return HealthCheckResult.Healthy();
        }), isAlivePath: endpoint);
        await app.StartAsync();

        var response = await app.GetTestClient().GetAsync(path);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Empty(await response.Content.ReadAsStringAsync());
        Assert.Equal(0, runs);
    }

    [Theory]
    [InlineData(false, "shop.example")]
    [InlineData(false, null)]
    [InlineData(true, "shop.example")]
    [InlineData(true, null)]
    public async Task ApplicationIdentityPrefersDomainName(bool fromConfiguration, string? domainName)
    {
        var configuration = new Dictionary<string, string?>
        {
            ["Monitoring:ApplicationId"] = "app-1",
            ["Monitoring:Description"] = "Given description",
            ["Monitoring:DomainName"] = domainName,
            ["Monitoring:HealthCheck:Directory:temp:Path"] = Path.GetTempPath(),
        };

        var (_, report) = await TestApp.ReportAsync(o =>
        {
            o.ReadFromConfig = fromConfiguration;
            if (!fromConfiguration)
                (o.ApplicationId, o.Description, o.DomainName) = ("app-1", "Given description", domainName);
        }, configuration);

        Assert.Equal(domainName is null ? "app-1" : ApplicationIdUtility.Build(domainName), report.GetProperty("applicationId").GetString());
        Assert.Equal(domainName is null ? "Given description" : $"{domainName} application", report.GetProperty("description").GetString());
    }

    [Fact]
    public async Task ReadingConfigurationKeepsItReloading()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "appsettings.json");
        File.WriteAllText(file, """{ "Value": "before" }""");
        var builder = WebApplication.CreateBuilder();
        builder.Configuration.AddJsonFile(file, optional: false, reloadOnChange: true);
        builder.Services.SetupWelsavelHealthChecks(o => o.ReadFromConfig = true);
        await using var app = builder.Build();

        File.WriteAllText(file, """{ "Value": "after" }""");
        for (var i = 0; i < 50 && app.Configuration["Value"] != "after"; i++)
            await Task.Delay(100);

        Assert.Equal("after", app.Configuration["Value"]);
    }
}
