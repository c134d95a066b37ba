using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Welsavel.Monitoring.HealthCheck.Abstractions;

namespace Welsavel.Monitoring.HealthCheck.Tests;

/// <summary>An app in a test host, joined as the README shows: setup, UseIsAlive, UseWelsavelHealthCheck.</summary>
static class TestApp
{
    public static WebApplication Build(Action<HealthChecksBuilder> setup, Dictionary<string, string?>? configuration = null, Action<IServiceCollection>? services = null, string? isAlivePath = null)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Configuration.AddInMemoryCollection(configuration ?? new());
        services?.Invoke(builder.Services);
        builder.Services.SetupWelsavelHealthChecks(setup);
        var app = builder.Build();
        app.UseIsAlive(isAlivePath!);
        app.UseWelsavelHealthCheck();
        return app;
    }

    public static async Task<(int Status, JsonElement Report)> ReportAsync(Action<HealthChecksBuilder> setup, Dictionary<string, string?>? configuration = null)
    {
        await using var app = Build(setup, configuration);
        await app.StartAsync();
        var response = await app.GetTestClient().GetAsync("/health-check");
        return ((int)response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement);
    }

    public static JsonElement Entry(this JsonElement report, string name)
    {
        return report.GetProperty("dependencies").EnumerateArray().Single(d => d.GetProperty("name").GetString() == name);
    }
}
